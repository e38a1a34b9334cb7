// A small SMTP server on 127.0.0.1: it accepts every message (AUTH PLAIN/LOGIN with any credentials)
// and stores each one as <data>/mail/<seq>.eml: the envelope as X-Envelope-* lines, then the message
// exactly as sent (dot-stuffing removed).
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Outside;

public class Smtp(Store s, int port)
{
    readonly TcpListener listener = new(IPAddress.Loopback, port);

    public void Start()
    {
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); } catch (ObjectDisposedException) { return; } catch (SocketException) { return; }
                _ = Task.Run(() => { using (client) try { Session(client.GetStream()); } catch (IOException) { } });
            }
        });
    }

    public void Stop() => listener.Stop();

    static string ReadLine(Stream st)
    {
        var line = new MemoryStream();
        int b;
        while ((b = st.ReadByte()) >= 0)
        {
            line.WriteByte((byte)b);
            if (b == '\n') break;
        }
        if (line.Length == 0) return null;
        var bytes = line.ToArray();
        return Encoding.Latin1.GetString(bytes).TrimEnd('\r', '\n');
    }

    void Session(NetworkStream net)
    {
        var st = new BufferedStream(net);
        void Say(string text) { var b = Encoding.ASCII.GetBytes(text + "\r\n"); net.Write(b); }
        string from = null, user = "";
        var to = new List<string>();
        Say("220 outside ESMTP ready");
        string line;
        while ((line = ReadLine(st)) != null)
        {
            string verb = line.Split(' ', 2)[0].ToUpperInvariant();
            string arg = line.Length > verb.Length ? line[(verb.Length + 1)..] : "";
            switch (verb)
            {
                case "EHLO": Say("250-outside\r\n250-AUTH PLAIN LOGIN\r\n250-8BITMIME\r\n250 OK"); break;
                case "HELO": Say("250 outside"); break;
                case "AUTH":
                    var a = arg.Split(' ');
                    if (a[0].ToUpperInvariant() == "PLAIN")
                    {
                        string blob = a.Length > 1 ? a[1] : null;
                        if (blob == null) { Say("334 "); blob = ReadLine(st); }
                        user = Encoding.UTF8.GetString(Convert.FromBase64String(blob ?? "")).Split('\0').ElementAtOrDefault(1) ?? "";
                    }
                    else if (a[0].ToUpperInvariant() == "LOGIN")
                    {
                        string u = a.Length > 1 ? a[1] : null;
                        if (u == null) { Say("334 VXNlcm5hbWU6"); u = ReadLine(st); }
                        Say("334 UGFzc3dvcmQ6");
                        ReadLine(st);
                        user = Encoding.UTF8.GetString(Convert.FromBase64String(u ?? ""));
                    }
                    else { Say("504 unrecognized authentication type"); break; }
                    Say("235 2.7.0 authentication successful");
                    break;
                case "MAIL": from = Address(arg); to.Clear(); Say("250 OK"); break;
                case "RCPT":
                    if (from == null) { Say("503 need MAIL first"); break; }
                    to.Add(Address(arg)); Say("250 OK"); break;
                case "DATA":
                    if (from == null || to.Count == 0) { Say("503 need MAIL and RCPT first"); break; }
                    Say("354 end data with <CR><LF>.<CR><LF>");
                    var body = new MemoryStream();
                    string dl;
                    // If the connection closes before the lone "." line, the partial message is
                    // still saved. A standard SMTP server drops incomplete data.
                    while ((dl = ReadLine(st)) != null && dl != ".")
                    {
                        var bytes = Encoding.Latin1.GetBytes((dl.StartsWith('.') ? dl[1..] : dl) + "\r\n");
                        body.Write(bytes);
                    }
                    string file = Save(from, to, user, body.ToArray());
                    Say("250 OK queued as " + Path.GetFileNameWithoutExtension(file));
                    from = null; to.Clear();
                    break;
                case "RSET": from = null; to.Clear(); Say("250 OK"); break;
                case "NOOP": Say("250 OK"); break;
                case "QUIT": Say("221 bye"); return;
                default: Say("502 command not implemented"); break;
            }
        }
    }

    // "FROM:<a@b> SIZE=1" -> "a@b"
    static string Address(string arg)
    {
        string v = arg.Contains(':') ? arg[(arg.IndexOf(':') + 1)..].Trim() : arg.Trim();
        int lt = v.IndexOf('<'), gt = v.IndexOf('>');
        return lt >= 0 && gt > lt ? v[(lt + 1)..gt] : v.Split(' ')[0];
    }

    string Save(string from, List<string> to, string user, byte[] message)
    {
        lock (s)
        {
            string dir = Path.Combine(s.DataDir, "mail");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, $"{s.Next():D6}.eml");
            var head = $"X-Envelope-From: {from}\r\nX-Envelope-To: {string.Join(", ", to)}\r\nX-Auth-User: {user}\r\n";
            File.WriteAllBytes(file, Encoding.UTF8.GetBytes(head).Concat(message).ToArray());
            s.Save();
            return file;
        }
    }
}
