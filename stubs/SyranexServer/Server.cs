// Stand-in for the Syranex SDK backend: a small HTTP server on 127.0.0.1 doing the backend's work for
// the calls the SDK makes (devices, a licence status that always refuses, events, localization,
// accounts, purchase receipts, wallet credits). Answers in the SDK envelope {"status","message","data"}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace SyranexServer
{
    public class Server
    {
        class Device { public bool Confirmed; public string UserName = ""; }

        class FailException : Exception
        {
            public int Code;
            public FailException(string message, int code = 200) : base(message) { Code = code; }
        }

        readonly HttpListener listener = new HttpListener();
        readonly string dataDir, localizationDir;
        readonly Dictionary<string, (string password, string name)> users = new(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> signedUp = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Device> devices = new();
        readonly Dictionary<string, int> wallets = new();

        public string BaseUrl { get; }

        public Server(int port, string dataDir, string localizationDir, IEnumerable<(string email, string password, string name)> users)
        {
            this.dataDir = dataDir;
            this.localizationDir = localizationDir;
            foreach (var u in users) this.users[u.email] = (u.password, u.name);
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
        }

        public void Start()
        {
            Directory.CreateDirectory(dataDir);
            listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            listener.Close();
        }

        // One request at a time, so the stores need no locks.
        async Task Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch { return; }
                Handle(context);
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string route = request.HttpMethod + " " + request.Url.AbsolutePath.Trim('/');
            int code = 200;
            string status = "success", message = "";
            object data = null;
            byte[] raw = null;
            try
            {
                string body = new StreamReader(request.InputStream).ReadToEnd();
                if (route.StartsWith("GET api/localization/"))
                {
                    string file = Path.Combine(localizationDir, route.Substring("GET api/localization/".Length) + ".txt");
                    if (!File.Exists(file)) throw new FailException("LanguageNotFound", 404);
                    raw = File.ReadAllBytes(file);
                }
                else
                {
                    using var json = JsonDocument.Parse(body.Length == 0 ? "{}" : body);
                    data = Route(route, request.Headers["X-Device-Token"], json.RootElement);
                }
            }
            catch (Exception e)
            {
                code = e is FailException f ? f.Code : 500;
                status = "fail";
                message = e.Message;
            }
            Console.WriteLine(route + " -> " + code + " " + status + (message.Length > 0 ? " " + message : ""));
            var response = context.Response;
            raw ??= JsonSerializer.SerializeToUtf8Bytes(new { status, message, data });
            response.StatusCode = code;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = raw.Length;
            response.OutputStream.Write(raw);
            response.Close();
        }

        object Route(string route, string deviceToken, JsonElement body)
        {
            switch (route)
            {
                case "POST api/device/register":
                    string token = Guid.NewGuid().ToString();
                    devices[token] = new Device();
                    return new { deviceToken = token, userGuid = Guid.NewGuid().ToString() };
                case "GET api/app/status":
                    // The licence server always refuses: never purchased, no trial, no premium code.
                    devices.TryGetValue(deviceToken ?? "", out var device);
                    return new
                    {
                        isPurchased = false, trialActive = false, premiumCodeActive = false, premiumCodeHoursLeft = 0,
                        isDeviceConfirmed = device?.Confirmed ?? false, trials = new { }, userName = device?.UserName ?? "",
                        discountPercent = 0, localizationVersion = 1
                    };
                case "POST api/events":
                    // The SDK's events cache holds a bare array; AppCustomEventBatch wraps it in "EventBatch".
                    var batch = body.ValueKind == JsonValueKind.Array ? body : body.GetProperty("EventBatch");
                    var events = batch.EnumerateArray().Where(e => e.ValueKind != JsonValueKind.Null).Select(e => JsonSerializer.Serialize(e)).ToList();
                    File.AppendAllLines(Path.Combine(dataDir, "events.jsonl"), events);
                    return new { received = events.Count };
                case "POST api/account/signup":
                    string email = Text(body, "email");
                    if (users.ContainsKey(email) || !signedUp.Add(email)) throw new FailException("UserExist");
                    return new { email };
                case "POST api/account/signin":
                    email = Text(body, "email");
                    if (users.TryGetValue(email, out var user) && user.password == Text(body, "password"))
                    {
                        if (devices.TryGetValue(Text(body, "deviceToken") ?? deviceToken ?? "", out device))
                        {
                            device.Confirmed = true;
                            device.UserName = user.name;
                        }
                        return new { userName = user.name };
                    }
                    throw new FailException(signedUp.Contains(email) ? "UserNotConfirmed" : "UserOrPasswordNotFound");
                case "POST api/purchase/android":
                case "POST api/purchase/ios":
                    File.AppendAllLines(Path.Combine(dataDir, "purchases.jsonl"), new[] { JsonSerializer.Serialize(new
                    {
                        store = route.EndsWith("ios") ? "ios" : "android", deviceToken, userGuid = Text(body, "userGuid"),
                        receipt = Text(body, "receipt"), at = DateTime.UtcNow
                    }) });
                    return new { recorded = true };
                case "POST api/wallet/credit":
                    string userGuid = Text(body, "userGuid");
                    wallets[userGuid] = wallets.GetValueOrDefault(userGuid) + 1;
                    return new { balance = wallets[userGuid] };
            }
            throw new FailException("NotFound", 404);
        }

        static string Text(JsonElement body, string name)
        {
            return body.TryGetProperty(name, out var value) ? value.GetString() : null;
        }
    }

    public static class Program
    {
        // SyranexServer <port> [dataDir] [localizationDir] [email:password:name ...]
        public static void Main(string[] args)
        {
            var users = args.Skip(3).Select(a => a.Split(':', 3)).Select(p => (p[0], p[1], p[2]));
            var server = new Server(int.Parse(args[0]), args.Length > 1 ? args[1] : "SyranexServerData",
                args.Length > 2 ? args[2] : Path.Combine(AppContext.BaseDirectory, "Resources", "Localization"), users);
            server.Start();
            Console.WriteLine("Syranex backend stand-in on " + server.BaseUrl);
            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
            server.Stop();
        }
    }
}
