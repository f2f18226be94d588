// Stand-in for the game's server: users in memory, answered as JSON with the game's field names.
// POST /users creates a user; GET /users/{id} answers one; GET /users answers all, most kills first;
// POST /users/{id}/kill, /gold and /name add kills, add gold and set the name. It listens on
// http://*:PORT/, and takes requests sent through it as a proxy as they are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        class User
        {
            public string _id { get; set; }
            public string name { get; set; } = "";
            public int kill { get; set; }
            public int gold { get; set; }
            public int portaiture { get; set; }
        }

        readonly Dictionary<string, User> users = new Dictionary<string, User>();
        readonly List<User> order = new List<User>();
        readonly HttpListener listener = new HttpListener();
        readonly Random random = new Random();

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            new Server().Start(port);
            Console.WriteLine("game server stand-in on port " + port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                int status = 200;
                object answer;
                try
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    lock (users) answer = Handle(context.Request.HttpMethod, context.Request.Url.AbsolutePath.Trim('/').Split('/'), body, ref status);
                }
                catch (Exception e)
                {
                    status = 400;
                    answer = new Dictionary<string, object> { { "error", 1 }, { "msg", e.Message } };
                }
                byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(answer);
                try
                {
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (ObjectDisposedException)
                {
                    // HttpListener has answered this one itself.
                }
            }
        }

        object Handle(string method, string[] path, string body, ref int status)
        {
            if (path[0] != "users")
                return NotFound("no such path", ref status);
            if (path.Length == 1 && method == "POST")
            {
                User created = new User { _id = Guid.NewGuid().ToString("N"), portaiture = random.Next(0, 8) };
                users[created._id] = created;
                order.Add(created);
                return created;
            }
            if (path.Length == 1)
                return order.OrderByDescending(u => u.kill).ToList();
            if (!users.TryGetValue(path[1], out User user))
                return NotFound("no such user", ref status);
            if (path.Length == 3 && method == "POST")
            {
                string value = JsonDocument.Parse(body).RootElement.GetProperty(path[2]).ToString();
                switch (path[2])
                {
                    case "kill": user.kill += int.Parse(value); break;
                    case "gold": user.gold += int.Parse(value); break;
                    case "name": user.name = value; break;
                    default: return NotFound("no such field", ref status);
                }
            }
            return user;
        }

        static object NotFound(string msg, ref int status)
        {
            status = 404;
            return new Dictionary<string, object> { { "error", 1 }, { "msg", msg } };
        }
    }
}
