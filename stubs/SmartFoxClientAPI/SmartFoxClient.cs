// Replaces the SmartFoxServer 1.x client library (SmartFoxClient, SFSEvent): a TCP client speaking one JSON object per line.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using LitJson;
using SmartFoxClientAPI.Data;

namespace SmartFoxClientAPI
{
    public class SFSEvent
    {
        public delegate void OnConnectionDelegate(bool success, string error);
        public delegate void OnConnectionLostDelegate();
        public delegate void OnExtensionResponseDelegate(object dataObj, string type);
        public delegate void OnJoinRoomDelegate(Room room);
        public delegate void OnJoinRoomErrorDelegate(string error);
        public delegate void OnLoginDelegate(bool success, string name, string error);
        public delegate void OnLogoutDelegate();
        public delegate void OnObjectReceivedDelegate(SFSObject obj, User sender);
        public delegate void OnRoomListUpdateDelegate(Hashtable roomList);

        public static OnConnectionDelegate onConnection;
        public static OnConnectionLostDelegate onConnectionLost;
        public static OnExtensionResponseDelegate onExtensionResponse;
        public static OnJoinRoomDelegate onJoinRoom;
        public static OnJoinRoomErrorDelegate onJoinRoomError;
        public static OnLoginDelegate onLogin;
        public static OnLogoutDelegate onLogout;
        public static OnObjectReceivedDelegate onObjectReceived;
        public static OnRoomListUpdateDelegate onRoomListUpdate;
    }

    public class SmartFoxClient
    {
        public int port;
        public string defaultZone;
        public bool debug;
        public bool smartConnect;
        public bool runInQueueMode;

        readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
        readonly object gate = new object();
        readonly object sendGate = new object();
        TcpClient socket;
        volatile TcpClient live;

        /// <summary>
        /// The value is ignored and lines always end in a newline here, while the real client uses
        /// it as its raw-protocol message separator.
        /// </summary>
        public void SetRawProtocolSeparator(string value)
        {
        }

        public bool IsConnected()
        {
            return live != null;
        }

        public void Connect(string ipAdr)
        {
            Disconnect();
            TcpClient client = new TcpClient();
            int toPort = port;
            lock (gate)
            {
                socket = client;
            }
            new Thread(() => Run(client, ipAdr, toPort)) { IsBackground = true }.Start();
        }

        void Run(TcpClient client, string ip, int toPort)
        {
            StreamReader reader;
            try
            {
                client.Connect(ip, toPort);
                reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
                lock (gate)
                {
                    if (socket != client)
                    {
                        throw new IOException("disconnected");
                    }
                    live = client;
                }
            }
            catch (Exception e)
            {
                client.Close();
                if (Current(client))
                {
                    Raise(() => SFSEvent.onConnection?.Invoke(false, e.Message));
                }
                return;
            }
            Raise(() => SFSEvent.onConnection?.Invoke(true, string.Empty));
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (debug)
                    {
                        Console.WriteLine("sfs: <- " + line);
                    }
                    try
                    {
                        if (line.Trim().Length > 0)
                        {
                            Receive(JsonNode.Parse(line));
                        }
                    }
                    catch (Exception e)
                    {
                        Log(e);
                    }
                }
            }
            catch (Exception)
            {
            }
            client.Close();
            if (Current(client))
            {
                Raise(() => SFSEvent.onConnectionLost?.Invoke());
            }
        }

        bool Current(TcpClient client)
        {
            lock (gate)
            {
                if (socket != client)
                {
                    return false;
                }
                socket = live = null;
                return true;
            }
        }

        void Receive(JsonNode msg)
        {
            // Only these six commands raise events and any other is dropped, so onObjectReceived
            // never fires here, unlike the real client, which raises it when another user sends an
            // object.
            switch (msg["cmd"]?.ToString())
            {
                case "login":
                    bool ok = msg["ok"]?.GetValue<bool>() == true;
                    string name = msg["name"]?.ToString() ?? string.Empty;
                    string error = msg["error"]?.ToString() ?? string.Empty;
                    Raise(() => SFSEvent.onLogin?.Invoke(ok, name, error));
                    break;
                case "rooms":
                    Hashtable rooms = new Hashtable();
                    foreach (JsonNode r in msg["rooms"].AsArray())
                    {
                        Room room = ToRoom(r);
                        rooms[room.GetId()] = room;
                    }
                    Raise(() => SFSEvent.onRoomListUpdate?.Invoke(rooms));
                    break;
                case "joined":
                    Room joined = ToRoom(msg["room"]);
                    Raise(() => SFSEvent.onJoinRoom?.Invoke(joined));
                    break;
                case "joinError":
                    string joinError = msg["error"]?.ToString() ?? string.Empty;
                    Raise(() => SFSEvent.onJoinRoomError?.Invoke(joinError));
                    break;
                case "xt":
                    JsonData data = JsonData.From(msg["data"]);
                    // The type is always "json" here; the real client passes the format the server
                    // replied in (xml, json or str).
                    Raise(() => SFSEvent.onExtensionResponse?.Invoke(data, "json"));
                    break;
                case "logout":
                    Raise(() => SFSEvent.onLogout?.Invoke());
                    break;
            }
        }

        static Room ToRoom(JsonNode r)
        {
            int id;
            int.TryParse(r["id"]?.ToString(), out id);
            return new Room(id, r["name"]?.ToString());
        }

        void Raise(Action e)
        {
            if (runInQueueMode)
            {
                events.Enqueue(e);
                return;
            }
            try
            {
                e();
            }
            catch (Exception ex)
            {
                Log(ex);
            }
        }

        void Log(Exception e)
        {
            if (debug)
            {
                Console.WriteLine("sfs: " + e);
            }
        }

        public void ProcessEventQueue()
        {
            Action e;
            for (int n = events.Count; n > 0 && events.TryDequeue(out e); n--)
            {
                e();
            }
        }

        void Send(JsonObject msg)
        {
            TcpClient client = live;
            if (client == null)
            {
                return;
            }
            string line = msg.ToJsonString(JsonData.Options);
            if (debug)
            {
                Console.WriteLine("sfs: -> " + line);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
            try
            {
                lock (sendGate)
                {
                    client.GetStream().Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception ex)
            {
                Log(ex);
            }
        }

        public void Login(string zone, string name, string pass)
        {
            Send(new JsonObject { ["cmd"] = "login", ["zone"] = zone, ["name"] = name, ["pass"] = pass });
        }

        public void JoinRoom(object newRoom)
        {
            Room room = newRoom as Room;
            // A room name given as a string throws FormatException in this stub, while the real
            // JoinRoom also accepts a room name.
            int id = room != null ? room.GetId() : Convert.ToInt32(newRoom);
            Send(new JsonObject { ["cmd"] = "join", ["room"] = id });
        }

        public void SendXtMessage(string xtName, string cmd, ICollection paramObj, string type)
        {
            // The type argument is ignored and only dictionary params are sent, always as JSON;
            // the real client encodes params in the format it is given.
            JsonObject ps = new JsonObject();
            if (paramObj is IDictionary dict)
            {
                foreach (DictionaryEntry entry in dict)
                {
                    ps[entry.Key.ToString()] = JsonSerializer.SerializeToNode(entry.Value);
                }
            }
            Send(new JsonObject { ["cmd"] = "xt", ["xt"] = xtName, ["name"] = cmd, ["params"] = ps });
        }

        public void Logout()
        {
            Send(new JsonObject { ["cmd"] = "logout" });
        }

        public void Disconnect()
        {
            TcpClient client;
            lock (gate)
            {
                client = socket;
                socket = live = null;
            }
            client?.Close();
        }

        public void Dispose()
        {
            Disconnect();
            events.Clear();
        }
    }
}
