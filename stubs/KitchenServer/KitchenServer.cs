// A stand-in for the kitchen back end, which can't be had here: it serves the plugin API paths that
// the clients call, on a loopback prefix, and works out every answer from the requests it got.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;

namespace Stubs
{
    /// <summary>
    /// A request as the stand-in answered it; Path is relative to the listener's prefix.
    /// </summary>
    public record AnsweredRequest(string Method, string Path, int Status);

    /// <summary>
    /// Answers the clients' requests from state held in memory, which a test can read.
    /// </summary>
    public class KitchenServer : IDisposable
    {
        #region Private Fields

        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly string _basePath;
        private readonly string _token;
        private readonly string _restaurantId;
        private readonly bool _updateMenuEnabled;
        private readonly List<AnsweredRequest> _requests = new List<AnsweredRequest>();
        private readonly List<string> _orders = new List<string>();
        private string[] _categories = new string[0];
        private string[] _items = new string[0];
        private DateTime _pausedUntil;
        private DateTime _boostedUntil;
        private Task _loop;

        #endregion Private Fields

        public KitchenServer(string url, string token, string restaurantId = "restaurant-1", bool updateMenuEnabled = true)
        {
            _listener.Prefixes.Add(url);
            _basePath = new Uri(url).AbsolutePath;
            _token = token;
            _restaurantId = restaurantId;
            _updateMenuEnabled = updateMenuEnabled;
        }

        public IReadOnlyList<AnsweredRequest> Requests => Read(() => _requests.ToArray());

        /// <summary>
        /// The stored categories, each as the JSON text it was sent as.
        /// </summary>
        public IReadOnlyList<string> Categories => Read(() => _categories);

        public IReadOnlyList<string> Items => Read(() => _items);

        public IReadOnlyList<string> Orders => Read(() => _orders.ToArray());

        public void Start()
        {
            _listener.Start();
            _loop = Task.Run(Serve);
        }

        public void Dispose()
        {
            _listener.Close();
            _loop?.Wait();
        }

        private T Read<T>(Func<T> read)
        {
            lock (_lock)
            {
                return read();
            }
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || !_listener.IsListening)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var method = context.Request.HttpMethod;
            var path = context.Request.Url.AbsolutePath.Substring(_basePath.Length);
            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                body = reader.ReadToEnd();
            }
            (int Status, object Answer, string Change) result;
            lock (_lock)
            {
                result = context.Request.Headers["Authorization"] == _token
                    ? Route(method + " " + path, body)
                    : (401, Error("wrong or missing token"), "refused");
                _requests.Add(new AnsweredRequest(method, path, result.Status));
            }
            Console.WriteLine($"{method} {path} {result.Status} {result.Change}");
            var bytes = JsonSerializer.SerializeToUtf8Bytes(result.Answer);
            context.Response.StatusCode = result.Status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }

        private (int, object, string) Route(string request, string body)
        {
            switch (request)
            {
                case "PATCH api/v1/plugins/ping":
                    return (200, new { }, "pinged");
                case "GET api/v1/plugins/settings":
                    return (200, new { id = _restaurantId, update_menu_enabled = _updateMenuEnabled }, "settings read");
                case "GET api/v1/plugins/restaurant/status":
                    return (200, Status(), "status read");
                case "PATCH api/v1/plugins/restaurant/pause":
                    return Begin(ref _pausedUntil, body, "paused");
                case "PATCH api/v1/plugins/restaurant/resume":
                    _pausedUntil = default;
                    return (200, Status(), "resumed");
                case "PATCH api/v1/plugins/restaurant/boost":
                    return Begin(ref _boostedUntil, body, "boosted");
                case "PATCH api/v1/plugins/restaurant/unboost":
                    _boostedUntil = default;
                    return (200, Status(), "unboosted");
                case "PUT api/v1/plugins/menu/categories":
                    return Store(ref _categories, body, "categories");
                case "PUT api/v1/plugins/menu/items":
                    return Store(ref _items, body, "items");
                case "PATCH api/v1/plugins/orders/delivery/upsert_batch":
                    return Upsert(body);
                default:
                    return (404, Error("not found"), "nothing");
            }
        }

        private object Status()
        {
            return new { id = _restaurantId, paused_for = MinutesLeft(_pausedUntil), boosted_for = MinutesLeft(_boostedUntil) };
        }

        private (int, object, string) Begin(ref DateTime until, string body, string action)
        {
            var json = Parse(body);
            if (json?.ValueKind != JsonValueKind.Object
                || !json.Value.TryGetProperty("duration", out var duration)
                || duration.ValueKind != JsonValueKind.Number
                || !duration.TryGetInt32(out var minutes)
                || minutes <= 0)
            {
                return (400, Error("duration must be a positive number of minutes"), "nothing");
            }
            until = DateTime.UtcNow.AddMinutes(minutes);
            return (200, Status(), $"{action} for {minutes} min");
        }

        private static (int, object, string) Store(ref string[] stored, string body, string name)
        {
            var json = Parse(body);
            if (json?.ValueKind != JsonValueKind.Array)
            {
                return (400, Error("body must be a JSON array"), "nothing");
            }
            stored = json.Value.EnumerateArray().Select(element => element.GetRawText()).ToArray();
            return (200, new { count = stored.Length }, $"{stored.Length} {name} stored");
        }

        private (int, object, string) Upsert(string body)
        {
            var json = Parse(body);
            if (json?.ValueKind != JsonValueKind.Object
                || !json.Value.TryGetProperty("orders", out var orders)
                || orders.ValueKind != JsonValueKind.Array
                || orders.EnumerateArray().Any(order => order.ValueKind != JsonValueKind.String))
            {
                return (400, Error("body must be an object with an orders array of ids"), "nothing");
            }
            var received = orders.EnumerateArray().Select(order => order.GetString()).ToArray();
            var added = received.Distinct().Except(_orders).ToArray();
            _orders.AddRange(added);
            return (200, new { received = received.Length, added = added.Length, stored = _orders.Count }, $"{added.Length} orders added, {_orders.Count} stored");
        }

        private static int MinutesLeft(DateTime until)
        {
            var left = until - DateTime.UtcNow;
            return left > TimeSpan.Zero ? (int)Math.Ceiling(left.TotalMinutes) : 0;
        }

        private static JsonElement? Parse(string body)
        {
            try
            {
                using (var document = JsonDocument.Parse(body))
                {
                    return document.RootElement.Clone();
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Error(string message)
        {
            return new { error = message };
        }
    }
}
