/*
 * Takes a server URL and a token from the command line, builds one config and a console logger,
 * and hands both to each client in turn: ping, settings, menu upload, orders, then pause, resume,
 * boost and unboost, with a status read after each of the first three. The menu is uploaded only
 * when the settings answer says updates are enabled. Control calls print their status codes, while
 * ping, menu and orders print a fixed line without looking at any result. Exits with 0 after the
 * last call, or with 2 on bad usage.
 */
using Clients.EvoKitchen.Clients;
using Clients.EvoKitchen.Models;
using Clients.EvoKitchen.Models.Response;
using RestSharp;
using Serilog;
using System;

namespace Example
{
    /// <summary>
    /// Calls every job of the library once against a kitchen back end and prints each result.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With fewer than two arguments it exits with code 2 before any request is made;
            // arguments past the second are ignored.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Example <url> <token>");
                return 2;
            }
            var config = new EvoKitchenConfig { Server = args[0], Token = args[1] };
            var logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();

            new PingClient(config, logger).SendPing();
            Console.WriteLine("ping: sent");

            var settings = new SettingsClient(config, logger).GetSettings();
            Console.WriteLine($"settings: {Code(settings)}, id {settings?.Data?.Id}, update_menu_enabled {settings?.Data?.UpdateMenuEnabled}");

            // Comparing with true sends a null response, null Data or a null flag down the else
            // branch, so a failed settings read uploads no menu.
            if (settings?.Data?.UpdateMenuEnabled == true)
            {
                var nomenclature = new NomenclatureClient(config, logger);
                // The JSON arrays are passed as raw text; the counts printed below are written by
                // hand and have to be changed along with them.
                nomenclature.SendCategories(@"[{""id"": ""c1"", ""name"": ""Pizza""}, {""id"": ""c2"", ""name"": ""Drinks""}]");
                nomenclature.SendItems(@"[{""id"": ""i1"", ""category"": ""c1"", ""name"": ""Margherita""}, {""id"": ""i2"", ""category"": ""c1"", ""name"": ""Pepperoni""}, {""id"": ""i3"", ""category"": ""c2"", ""name"": ""Lemonade""}]");
                Console.WriteLine("menu: 2 categories and 3 items sent");
            }
            else
            {
                Console.WriteLine("menu: updates are disabled, nothing sent");
            }

            new OrdersClient(config, logger).SendOrders(new[] { "A-1", "A-2" });
            Console.WriteLine("orders: A-1 and A-2 sent");

            var control = new ControlClient(config, logger);
            // Reading the status after each change shows in the printout whether paused_for and
            // boosted_for moved.
            Console.WriteLine($"pause 15: {Code(control.Pause(15))}");
            Console.WriteLine($"status: {Status(control.GetStatus())}");
            Console.WriteLine($"resume: {Code(control.Resume())}");
            Console.WriteLine($"status: {Status(control.GetStatus())}");
            Console.WriteLine($"boost 10: {Code(control.Boost(10))}");
            Console.WriteLine($"status: {Status(control.GetStatus())}");
            Console.WriteLine($"unboost: {Code(control.UnBoost())}");
            // Uses the URL from the first argument, the same server the config already points at.
            Console.WriteLine($"check connection to {args[0]}: {Code(control.CheckConnection(args[0]))}");
            return 0;
        }

        /// <summary>
        /// Gives the numeric and named code, e.g. "200 OK"; a null response prints "null" instead
        /// of throwing.
        /// </summary>
        private static string Code(RestResponse response)
        {
            return response == null ? "null" : $"{(int)response.StatusCode} {response.StatusCode}";
        }

        /// <summary>
        /// Null-conditional access prints both fields empty when the response or its Data is null,
        /// e.g. "401 Unauthorized, paused_for , boosted_for ".
        /// </summary>
        private static string Status(RestResponse<StatusResponse> response)
        {
            return $"{Code(response)}, paused_for {response?.Data?.PausedFor}, boosted_for {response?.Data?.BoostedFor}";
        }
    }
}
