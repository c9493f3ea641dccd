// Stand-in for Microsoft SQL Server, for this project's tests and start script only (SQL Server cannot be
// had on these machines). It listens on 127.0.0.1, speaks TDS 7.4 without encryption to the SqlClient of
// Mono, keeps the data in a SQLite file (Microsoft.Data.Sqlite), parses T-SQL with ScriptDom, runs the
// control flow (variables, IF, WHILE, procedures, transactions) itself and hands each plain statement to
// SQLite after light rewriting. What it does not support fails with an error naming the construct.
//
//   dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll --port 14330 --db /tmp/cms.sqlite
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

static class Program
{
    static int Main(string[] args)
    {
        int port = 14330; string db = "sqlserver-standin.sqlite";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--db") db = args[i + 1];
            else { Console.Error.WriteLine("usage: SqlServer --port N --db FILE"); return 2; }
        }
        Catalog.Init(db);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, data in {Path.GetFullPath(db)}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() => new Session(client, db).Run()) { IsBackground = true }.Start();
        }
    }
}

/// <summary>One client connection: reads TDS messages and answers them.</summary>
sealed class Session
{
    readonly TcpClient client; readonly NetworkStream stream; readonly string dbPath;
    Interpreter interp; string database = "master";
    static int nextSpid = 51;
    readonly int spid = Interlocked.Increment(ref nextSpid);

    public Session(TcpClient c, string db) { client = c; stream = c.GetStream(); dbPath = db; }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, payload) = ReadMessage();
                if (payload == null) break;
                if ((status & 0x08) != 0) interp?.Reset();
                var w = new TdsWriter();
                switch (type)
                {
                    case 0x12: PreLogin(w); break;
                    case 0x10: Login(new TdsReader(payload), w); break;
                    case 0x01: { var r = new TdsReader(payload); r.SkipAllHeaders(); interp.RunBatch(r.Chars((payload.Length - r.Pos) / 2), w); break; }
                    case 0x03: { var r = new TdsReader(payload); r.SkipAllHeaders(); interp.RunRpc(r, w); break; }
                    case 0x0E: { var r = new TdsReader(payload); r.SkipAllHeaders(); interp.TransactionRequest(r, w); break; }
                    // An attention message only gets a DONE with the attention bit; each batch
                    // runs to its end before the next message is read, so nothing is cancelled,
                    // whereas SQL Server stops the request that is running.
                    case 0x06: w.Done(TdsWriter.DoneToken, 0x20, 0, 0); break;
                    default: throw new InvalidOperationException($"TDS message type 0x{type:X2} is not supported");
                }
                Send(0x04, w.Ms.ToArray());
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine($"session {spid}: {e}"); }
        finally { interp?.Dispose(); client.Close(); }
    }

    void PreLogin(TdsWriter w)
    {
        // Option table: VERSION, ENCRYPTION (not supported: no TLS at all), INSTOPT, THREADID, MARS.
        var opts = new (byte Id, byte[] Data)[]
        {
            (0, new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 0x02 }), (2, new byte[] { 0 }),
            (3, BitConverter.GetBytes(spid)), (4, new byte[] { 0 })
        };
        int offset = opts.Length * 5 + 1;
        foreach (var (id, data) in opts) { w.Byte(id); w.Byte((byte)(offset >> 8)); w.Byte((byte)offset); w.Byte(0); w.Byte((byte)data.Length); offset += data.Length; }
        w.Byte(0xFF);
        foreach (var (_, data) in opts) w.Bytes(data);
    }

    void Login(TdsReader r, TdsWriter w)
    {
        int start = r.Pos;
        // Only the database offset and length of the LOGIN7 record are read. User name and
        // password are never looked at, so any login succeeds, unlike SQL Server, which checks the
        // credentials.
        r.Pos = start + 68; int ib = r.UShort(), cch = r.UShort();
        if (cch > 0) { r.Pos = start + ib; database = r.Chars(cch); }
        interp = new Interpreter(dbPath, database, spid);
        w.EnvChange(1, database, "master");
        w.EnvChangeBytes(7, WireType.DefaultCollation, Array.Empty<byte>());
        w.EnvChange(2, "us_english", "");
        w.Sized(0xAD, x => { x.Byte(1); x.Bytes(new byte[] { 0x74, 0, 0, 4 }); x.BVarChar("Microsoft SQL Server"); x.Bytes(new byte[] { 16, 0, 0x07, 0xD0 }); });
        w.EnvChange(4, "8000", "4096");
        w.Done(TdsWriter.DoneToken, 0, 0, 0);
    }

    (byte, byte, byte[]) ReadMessage()
    {
        var ms = new MemoryStream(); byte type = 0, status = 0, first = 0xFF; var header = new byte[8];
        do
        {
            if (!ReadFull(header)) return (0, 0, null);
            type = header[0]; status = header[1];
            if (first == 0xFF) first = status;
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadFull(body)) return (0, 0, null);
            ms.Write(body);
        } while ((status & 0x01) == 0);
        return (type, first, ms.ToArray());
    }

    bool ReadFull(byte[] buf)
    {
        for (int n = 0, k; n < buf.Length; n += k)
            if ((k = stream.Read(buf, n, buf.Length - n)) == 0) return false;
        return true;
    }

    void Send(byte type, byte[] data)
    {
        const int max = 8000 - 8; int pos = 0; byte id = 1;
        do
        {
            int n = Math.Min(max, data.Length - pos);
            var packet = new byte[n + 8];
            packet[0] = type; packet[1] = (byte)(pos + n >= data.Length ? 1 : 0);
            packet[2] = (byte)((n + 8) >> 8); packet[3] = (byte)(n + 8); packet[6] = id++;
            Array.Copy(data, pos, packet, 8, n);
            stream.Write(packet);
            pos += n;
        } while (pos < data.Length);
    }
}
