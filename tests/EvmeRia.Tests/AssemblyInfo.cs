using Xunit;

// The tests share one database stand-in (SQLite underneath), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
