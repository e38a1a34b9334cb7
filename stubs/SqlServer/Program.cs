// SQL Server stand-in for this project's tests and local runs: a TDS 7.4 subset over SQLite.
// System.Data.SqlClient (Mono's included) connects to it as to SQL Server; the T-SQL it gets is
// rewritten to SQLite (Tsql.cs) and run on one SQLite file per catalog in the data folder:
// NewShopping.db (main), ShoppingOrder.db (every ShoppingOrder_<year>), WeiSite.db.
//
// Start (from the repo root):
//   dotnet run --project stubs/SqlServer -c Release -- --port 14330 --data <folder> --schema EvmeRia.DAL/Schema.sql
// On an empty data folder it first runs the schema. It listens on 127.0.0.1 only and prints
// "listening 127.0.0.1:<port>" once ready. Connection string:
//   Data Source=127.0.0.1,14330;Initial Catalog=NewShopping;User ID=sa;Password=sa;Encrypt=false
// (user and password are not checked).
using System.Net;
using System.Net.Sockets;
using SqlServerStub;

int port = 14330;
string data = "data", schema = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--port": port = int.Parse(args[i + 1]); break;
        case "--data": data = args[i + 1]; break;
        case "--schema": schema = args[i + 1]; break;
        default: Console.Error.WriteLine("usage: --port N --data FOLDER [--schema Schema.sql]"); return 2;
    }
}

Stores.Dir = Path.GetFullPath(data);
Directory.CreateDirectory(Stores.Dir);
Stores.Load();
if (Stores.Names.Count == 0)
{
    if (schema == null) { Console.Error.WriteLine("empty data folder and no --schema"); return 2; }
    try { Stores.RunSchema(schema); }
    catch
    {
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        foreach (var f in Directory.GetFiles(Stores.Dir, "*.db*")) File.Delete(f);
        throw;
    }
    Console.WriteLine($"schema {schema} -> {Stores.Dir}");
}

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"listening 127.0.0.1:{port}");
while (true)
{
    var c = listener.AcceptTcpClient();
    new Thread(new Session(c).Run) { IsBackground = true }.Start();
}
