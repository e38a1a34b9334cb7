using System.Data;
using System.Data.Common;
using System.Data.Linq;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// Opens the context's connection and runs its commands in one transaction until
    /// CommitAndDispose. isLock asks for serializable isolation, otherwise read committed.
    /// </summary>
    public sealed class LinqTransaction<TDatabase> where TDatabase : DataContext
    {
        private readonly TDatabase m_database;
        private readonly DbTransaction m_transaction;

        public LinqTransaction(TDatabase database, bool isLock)
        {
            this.m_database = database;
            if (database.Connection.State != ConnectionState.Open)
            {
                database.Connection.Open();
            }
            this.m_transaction = database.Connection.BeginTransaction(isLock ? IsolationLevel.Serializable : IsolationLevel.ReadCommitted);
            database.Transaction = this.m_transaction;
        }

        public void CommitAndDispose()
        {
            this.m_transaction.Commit();
            this.m_transaction.Dispose();
            this.m_database.Transaction = null;
            this.m_database.Connection.Close();
        }
    }
}
