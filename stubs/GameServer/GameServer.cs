// Stands in for the game's server: an HTTP/1.1 listener on 127.0.0.1 that hands each request to the
// route table and keeps every request received, so that tests can check what the game sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace LocalServer
{
    public sealed class ReceivedRequest
    {
        public string Method { get; internal set; }
        public string Path { get; internal set; }
        public IReadOnlyDictionary<string, string> Fields { get; internal set; }
        public int Status { get; internal set; }
        public string Response { get; internal set; }

        public string Field(string name)
        {
            string value;
            return Fields.TryGetValue(name, out value) ? value : null;
        }

        public override string ToString() { return Method + " " + Path + " -> " + Status; }
    }

    public sealed class GameServer : IDisposable
    {
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly Store store;
        readonly Dictionary<string, Func<Call, JsonObject>> routes = new Dictionary<string, Func<Call, JsonObject>>(StringComparer.Ordinal);
        readonly List<ReceivedRequest> received = new List<ReceivedRequest>();
        readonly List<TcpClient> clients = new List<TcpClient>();
        readonly object gate = new object();
        TcpListener listener;
        Thread acceptThread;

        public GameServer(string seedPath = null)
        {
            if (seedPath == null)
            {
                string data = DataFolder();
                if (data == null) throw new DirectoryNotFoundException("No data/ folder found; set GAME_DATA_ROOT");
                seedPath = Path.Combine(data, "server-seed.json");
            }
            store = new Store(JsonNode.Parse(File.ReadAllText(seedPath)).AsObject());
            UserRoutes.Add(routes);
            FriendRoutes.Add(routes);
            PostRoutes.Add(routes);
            RoomRoutes.Add(routes);
            GuildRoutes.Add(routes);
            AdRoutes.Add(routes);
        }

        public int Port { get; private set; }
        public string BaseUrl { get { return Port == 0 ? null : "http://127.0.0.1:" + Port; } }

        // The repository's data/ folder: GAME_DATA_ROOT (the folder holding data/, or data/ itself),
        // else the first folder holding data/ up from the working folder or the program's folder.
        public static string DataFolder()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_DATA_ROOT");
            if (!string.IsNullOrEmpty(setting))
            {
                string full = Path.GetFullPath(setting);
                return Directory.Exists(Path.Combine(full, "data")) ? Path.Combine(full, "data") : full;
            }
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "data"))) return Path.Combine(d.FullName, "data");
            return null;
        }

        public IReadOnlyList<ReceivedRequest> Received
        {
            get { lock (gate) return received.ToArray(); }
        }

        public int Start(int port = 0)
        {
            if (listener != null) return Port;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            acceptThread = new Thread(Accept) { IsBackground = true, Name = "GameServer" };
            acceptThread.Start();
            return Port;
        }

        public void Dispose()
        {
            TcpListener l = listener;
            if (l == null) return;
            listener = null;
            l.Stop();
            lock (gate)
            {
                foreach (TcpClient c in clients) c.Close();
                clients.Clear();
            }
            acceptThread.Join(2000);
        }

        void Accept()
        {
            TcpListener l = listener;
            while (true)
            {
                TcpClient client;
                try { client = l.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (gate) clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (BufferedStream input = new BufferedStream(client.GetStream()))
                {
                    Stream output = client.GetStream();
                    string line;
                    while ((line = ReadLine(input)) != null)
                    {
                        if (line.Length == 0) continue;
                        string[] start = line.Split(' ');
                        if (start.Length < 2) return;
                        Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        string h;
                        while ((h = ReadLine(input)) != null && h.Length > 0)
                        {
                            int colon = h.IndexOf(':');
                            if (colon > 0) headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
                        }
                        if (Header(headers, "Expect").Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                            Write(output, "HTTP/1.1 100 Continue\r\n\r\n");
                        byte[] body = Header(headers, "Transfer-Encoding").Equals("chunked", StringComparison.OrdinalIgnoreCase)
                            ? ReadChunked(input)
                            : ReadExact(input, int.TryParse(Header(headers, "Content-Length"), out int length) ? length : 0);

                        ReceivedRequest r = Handle(start[0], start[1], Header(headers, "Content-Type"), body);
                        byte[] payload = Encoding.UTF8.GetBytes(r.Response);
                        bool close = Header(headers, "Connection").Equals("close", StringComparison.OrdinalIgnoreCase)
                            || (start.Length > 2 && start[2] == "HTTP/1.0");
                        Write(output, "HTTP/1.1 " + r.Status + " " + Reason(r.Status) + "\r\n"
                            + "Content-Type: application/json; charset=utf-8\r\n"
                            + "Content-Length: " + payload.Length + "\r\n"
                            + (close ? "Connection: close\r\n" : "") + "\r\n");
                        output.Write(payload, 0, payload.Length);
                        output.Flush();
                        if (close) return;
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
            finally { lock (gate) clients.Remove(client); }
        }

        ReceivedRequest Handle(string method, string target, string contentType, byte[] body)
        {
            int q = target.IndexOf('?');
            string path = q < 0 ? target : target.Substring(0, q);
            if (path.StartsWith("http://") || path.StartsWith("https://")) path = new Uri(path).AbsolutePath;
            path = Regex.Replace(Uri.UnescapeDataString(path), "/{2,}", "/");
            if (path.Length > 1) path = path.TrimEnd('/');

            Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.Ordinal);
            if (q >= 0) ParseForm(target.Substring(q + 1), fields);
            ParseBody(contentType, body, fields);

            ReceivedRequest r = new ReceivedRequest { Method = method, Path = path, Fields = fields };
            lock (gate)
            {
                Func<Call, JsonObject> handler;
                if (!routes.TryGetValue(path, out handler))
                {
                    r.Status = 404;
                    r.Response = "{\"error\":\"not found\"}";
                }
                else
                {
                    Call call = new Call(store, r);
                    try
                    {
                        JsonObject answer = handler(call);
                        r.Status = call.Status;
                        r.Response = call.Text ?? (answer ?? new JsonObject()).ToJsonString(JsonOptions);
                    }
                    catch (Exception e)
                    {
                        r.Status = 500;
                        r.Response = new JsonObject { ["error"] = e.Message }.ToJsonString(JsonOptions);
                    }
                }
                received.Add(r);
            }
            return r;
        }

        static void ParseBody(string contentType, byte[] body, Dictionary<string, string> fields)
        {
            if (body.Length == 0) return;
            string text = Encoding.UTF8.GetString(body);
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                Match b = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?");
                if (!b.Success) return;
                foreach (string part in text.Split("--" + b.Groups[1].Value))
                {
                    int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    Match name = Regex.Match(split < 0 ? "" : part.Substring(0, split), "name=\"([^\"]*)\"");
                    if (!name.Success) continue;
                    string value = part.Substring(split + 4);
                    fields[name.Groups[1].Value] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
                }
            }
            else if (contentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase) || text.TrimStart().StartsWith("{"))
            {
                if (JsonNode.Parse(text) is JsonObject o)
                    foreach (KeyValuePair<string, JsonNode> p in o)
                        fields[p.Key] = p.Value == null ? "" : p.Value is JsonValue v && v.TryGetValue(out string s) ? s : p.Value.ToJsonString();
            }
            else ParseForm(text, fields);
        }

        static void ParseForm(string text, Dictionary<string, string> fields)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                fields[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
            }
        }

        static string Header(Dictionary<string, string> headers, string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : "";
        }

        static string ReadLine(Stream s)
        {
            StringBuilder sb = new StringBuilder();
            int c;
            while ((c = s.ReadByte()) >= 0)
            {
                if (c == '\n') return sb.ToString().TrimEnd('\r');
                sb.Append((char)c);
            }
            return sb.Length > 0 ? sb.ToString() : null;
        }

        static byte[] ReadExact(Stream s, int count)
        {
            byte[] data = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = s.Read(data, read, count - read);
                if (n <= 0) throw new IOException("Connection closed inside a request body");
                read += n;
            }
            return data;
        }

        static byte[] ReadChunked(Stream s)
        {
            MemoryStream all = new MemoryStream();
            while (true)
            {
                string size = ReadLine(s) ?? "0";
                int n = Convert.ToInt32(size.Split(';')[0].Trim(), 16);
                if (n == 0)
                {
                    while (!string.IsNullOrEmpty(ReadLine(s))) { }
                    return all.ToArray();
                }
                all.Write(ReadExact(s, n), 0, n);
                ReadLine(s);
            }
        }

        static void Write(Stream s, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            s.Write(bytes, 0, bytes.Length);
        }

        static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 400: return "Bad Request";
                case 404: return "Not Found";
                default: return "Error";
            }
        }
    }
}
