using Clients.EvoKitchen.Models;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Stubs;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Clients.EvoKitchen.Tests
{
    /// <summary>
    /// The stand-in back end on a free loopback port, with a config and a logger for the clients.
    /// </summary>
    public sealed class Backend : IDisposable, ILogEventSink
    {
        /// <summary>
        /// The token the server is built with; a config made with any other value is answered 401
        /// by the server's Authorization check.
        /// </summary>
        public const string Token = "test-token";

        public Backend(string restaurantId = "restaurant-1", bool updateMenuEnabled = true)
        {
            Url = FreeUrl();
            Server = new KitchenServer(Url, Token, restaurantId, updateMenuEnabled);
            Server.Start();
            Logger = new LoggerConfiguration().WriteTo.Sink(this).CreateLogger();
        }

        public string Url { get; }

        public KitchenServer Server { get; }

        public ILogger Logger { get; }

        public List<LogEvent> Logged { get; } = new List<LogEvent>();

        /// <summary>
        /// Binding port 0 lets the OS choose a free port, which is read and released to build the
        /// URL; the trailing slash is required for an HttpListener prefix.
        /// </summary>
        public static string FreeUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}/";
        }

        /// <summary>
        /// The default token matches the server's, so passing another value or null builds a config
        /// the server refuses.
        /// </summary>
        public EvoKitchenConfig Config(string token = Token)
        {
            return new EvoKitchenConfig { Server = Url, Token = token };
        }

        /// <summary>
        /// Adds lock on the list itself, so events logged from several threads at once cannot
        /// corrupt it.
        /// </summary>
        public void Emit(LogEvent logEvent)
        {
            lock (Logged)
            {
                Logged.Add(logEvent);
            }
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
