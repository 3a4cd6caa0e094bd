// Stands in for the game's servers (boot/login pages, AMF gateway, SmartFox zone): answers from data files, keeps no game rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
    public class GameServer
    {
        public static Action<string> Log = Console.WriteLine;
        public int Port;
        public int SfsPort;
        public string DataDir { get; set; }

        const string Lobby = "teenpatti_lobby";
        static readonly string DefaultDir = Path.Combine(AppContext.BaseDirectory, "data");
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        TcpListener http, sfs;
        readonly List<TcpClient> clients = new List<TcpClient>();
        string guestName, guestImage;

        class Conn
        {
            public TcpClient client;
            public StreamWriter writer;
            public Dictionary<string, int> used = new Dictionary<string, int>();
            public Task chain = Task.CompletedTask;
            public CancellationTokenSource table = new CancellationTokenSource();
            public bool closed;
        }

        public static GameServer Start(int port, string dataDir = null)
        {
            GameServer s = new GameServer();
            s.DataDir = dataDir ?? DefaultDir;
            s.http = new TcpListener(IPAddress.Loopback, port);
            s.http.Start();
            s.Port = ((IPEndPoint)s.http.LocalEndpoint).Port;
            s.sfs = new TcpListener(IPAddress.Loopback, 0);
            s.sfs.Start();
            s.SfsPort = ((IPEndPoint)s.sfs.LocalEndpoint).Port;
            s.Accept(s.http, s.Http);
            s.Accept(s.sfs, s.Zone);
            return s;
        }

        public void Stop()
        {
            http.Stop();
            sfs.Stop();
            lock (clients)
            {
                foreach (TcpClient c in clients)
                {
                    c.Close();
                }
            }
        }

        async void Accept(TcpListener listener, Func<TcpClient, Task> handle)
        {
            try
            {
                while (true)
                {
                    TcpClient c = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => handle(c));
                }
            }
            catch (Exception)
            {
            }
        }

        string Read(string name)
        {
            string file = Path.Combine(DataDir, name);
            if (!File.Exists(file))
            {
                file = Path.Combine(DefaultDir, name);
            }
            return File.Exists(file) ? File.ReadAllText(file).Replace("{port}", "" + Port).Replace("{sfs_port}", "" + SfsPort) : null;
        }

        // ---- HTTP: boot and login pages, SmartFox config, AMF gateway, pictures

        async Task Http(TcpClient c)
        {
            using (c)
            {
                try
                {
                    Stream s = new BufferedStream(c.GetStream());
                    List<byte> head = new List<byte>();
                    while (head.Count < 4 || head[head.Count - 1] != '\n' || head[head.Count - 3] != '\n')
                    {
                        int b = s.ReadByte();
                        if (b < 0)
                        {
                            return;
                        }
                        head.Add((byte)b);
                    }
                    string[] lines = Encoding.UTF8.GetString(head.ToArray()).Split("\r\n");
                    string target = lines[0].Split(' ')[1];
                    if (target.StartsWith("http://"))
                    {
                        target = new Uri(target).PathAndQuery;
                    }
                    int length = 0;
                    foreach (string line in lines)
                    {
                        if (line.StartsWith("content-length:", StringComparison.OrdinalIgnoreCase))
                        {
                            length = int.Parse(line.Substring(15).Trim());
                        }
                    }
                    byte[] body = new byte[length];
                    await s.ReadExactlyAsync(body, 0, length);

                    int q = target.IndexOf('?');
                    string path = q < 0 ? target : target.Substring(0, q);
                    string query = q < 0 ? "" : target.Substring(q + 1);
                    string type;
                    byte[] answer = Answer(path, query, Encoding.UTF8.GetString(body), out type);
                    string status = answer == null ? "404 Not Found" : "200 OK";
                    answer = answer ?? new byte[0];
                    byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                    await s.WriteAsync(header);
                    await s.WriteAsync(answer);
                    await s.FlushAsync();
                }
                catch (Exception e)
                {
                    Log("server: http error " + e.Message);
                }
            }
        }

        byte[] Answer(string path, string query, string body, out string type)
        {
            string page = path.Substring(path.LastIndexOf('/') + 1);
            type = "application/json";
            string text = null;
            if (path.StartsWith("/pic/"))
            {
                Log("server: <- " + path.Substring(1));
                type = "image/png";
                return Png;
            }
            if (page == "amf")
            {
                Match m = Regex.Match(body, "\"method\"\\s*:\\s*\"([\\w.]+)\"\\s*,\\s*\"params\"\\s*:\\s*(.*)}\\s*$", RegexOptions.Singleline);
                Log("server: <- " + m.Groups[1].Value + " " + m.Groups[2].Value);
                text = m.Success ? Read("amf/" + m.Groups[1].Value + ".json") : null;
                if (text != null && guestName != null)
                {
                    JsonNode reply = JsonNode.Parse(text);
                    if (reply["user_info"] is JsonObject user)
                    {
                        user["name"] = guestName;
                        user["pic"] = guestImage;
                    }
                    text = reply.ToJsonString();
                }
                text = text ?? "{}";
            }
            else
            {
                Log("server: <- " + page + " " + query);
                if (page == "bootup.php")
                {
                    text = Read("bootup.json");
                }
                else if (page == "login.php")
                {
                    var values = HttpUtility.ParseQueryString(query);
                    guestName = values["guest_name"];
                    guestImage = values["guest_image"];
                    text = Read("login.json");
                }
                else if (page == "sfs.xml")
                {
                    type = "text/xml";
                    text = Read("sfs.xml");
                }
            }
            return text == null ? null : Encoding.UTF8.GetBytes(text);
        }

        // ---- SmartFox zone: one JSON object per line

        async Task Zone(TcpClient c)
        {
            Conn k = new Conn();
            k.client = c;
            k.writer = new StreamWriter(c.GetStream(), new UTF8Encoding(false));
            k.writer.AutoFlush = true;
            k.writer.NewLine = "\n";
            lock (clients)
            {
                clients.Add(c);
            }
            try
            {
                StreamReader reader = new StreamReader(c.GetStream());
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    try
                    {
                        Handle(k, JsonNode.Parse(line));
                    }
                    catch (Exception e)
                    {
                        Log("server: zone error " + e.Message);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                k.closed = true;
                c.Close();
                lock (clients)
                {
                    clients.Remove(c);
                }
            }
        }

        void Handle(Conn k, JsonNode msg)
        {
            string cmd = (string)msg["cmd"];
            if (cmd == "login")
            {
                Log("server: <- login " + msg["name"]);
                k.used.Clear();
                Send(k, new JsonObject { ["cmd"] = "login", ["ok"] = true, ["name"] = msg["name"]?.DeepClone() });
                Send(k, new JsonObject { ["cmd"] = "rooms", ["rooms"] = new JsonArray(LobbyRoom()) });
                Send(k, new JsonObject { ["cmd"] = "joined", ["room"] = LobbyRoom() });
            }
            else if (cmd == "join")
            {
                Log("server: <- join " + msg["room"]);
                Send(k, "" + msg["room"] == "1" ? new JsonObject { ["cmd"] = "joined", ["room"] = LobbyRoom() } : new JsonObject { ["cmd"] = "joinError", ["error"] = "no such room" });
            }
            else if (cmd == "logout")
            {
                Log("server: <- logout");
                Send(k, new JsonObject { ["cmd"] = "logout" });
            }
            else if (cmd == "xt")
            {
                Xt(k, (string)msg["name"], msg["params"] as JsonObject ?? new JsonObject());
            }
        }

        static JsonObject LobbyRoom()
        {
            return new JsonObject { ["id"] = 1, ["name"] = Lobby };
        }

        void Xt(Conn k, string cmd, JsonObject p)
        {
            Log("server: <- " + cmd + " " + p.ToJsonString());
            if (cmd == "rae13")
            {
                string uid = "" + p["uid"];
                JsonNode player = JsonNode.Parse(Read("players.json"))[uid]?.DeepClone();
                if (player != null)
                {
                    if (guestName != null && uid == (string)JsonNode.Parse(Read("login.json"))["user_id"])
                    {
                        player["name"] = guestName;
                    }
                    Send(k, new JsonObject { ["cmd"] = "xt", ["data"] = new JsonObject { ["aevt"] = "rae13", ["data"] = player } });
                }
                return;
            }
            if (cmd == "rae11")
            {
                // the table's events still pending end with it
                lock (k)
                {
                    k.table.Cancel();
                    k.table = new CancellationTokenSource();
                    k.chain = Task.CompletedTask;
                }
                Send(k, new JsonObject { ["cmd"] = "joined", ["room"] = LobbyRoom() });
            }
            List<JsonNode> steps = JsonNode.Parse(Read("table.json")).AsArray().Where(s => (string)s["on"] == cmd).ToList();
            if (steps.Count == 0)
            {
                return;
            }
            int n;
            k.used.TryGetValue(cmd, out n);
            k.used[cmd] = n + 1;
            List<JsonNode> events = steps[Math.Min(n, steps.Count - 1)]["events"].AsArray().ToList();
            lock (k)
            {
                CancellationToken table = k.table.Token;
                k.chain = k.chain.ContinueWith(t => Run(k, events, p, table)).Unwrap();
            }
        }

        async Task Run(Conn k, List<JsonNode> events, JsonObject p, CancellationToken table)
        {
            foreach (JsonNode e in events)
            {
                JsonObject ev = (JsonObject)e.DeepClone();
                double delay = ev["delay"] != null ? (double)ev["delay"] : 0;
                ev.Remove("delay");
                if (delay > 0)
                {
                    await Task.Delay(TimeSpan.FromSeconds(delay), table).ContinueWith(t => { });
                }
                if (k.closed || table.IsCancellationRequested)
                {
                    return;
                }
                if (ev["close"] != null && (bool)ev["close"])
                {
                    Log("server: -> close");
                    k.closed = true;
                    k.client.Close();
                    return;
                }
                Fill(ev, p);
                Send(k, new JsonObject { ["cmd"] = "xt", ["data"] = ev });
            }
        }

        // a string value "$name" takes the value of the request's parameter "name"
        static void Fill(JsonObject o, JsonObject p)
        {
            foreach (KeyValuePair<string, JsonNode> kv in o.ToList())
            {
                string s = kv.Value is JsonValue v && v.TryGetValue(out string text) ? text : null;
                if (s != null && s.StartsWith("$") && p[s.Substring(1)] != null)
                {
                    o[kv.Key] = p[s.Substring(1)].DeepClone();
                }
                else if (kv.Value is JsonObject child)
                {
                    Fill(child, p);
                }
            }
        }

        void Send(Conn k, JsonObject msg)
        {
            string cmd = (string)msg["cmd"];
            Log("server: -> " + (cmd == "xt" ? (string)msg["data"]["aevt"] : cmd == "joined" ? "joined " + msg["room"]["name"] : cmd));
            try
            {
                lock (k.writer)
                {
                    k.writer.WriteLine(msg.ToJsonString());
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
