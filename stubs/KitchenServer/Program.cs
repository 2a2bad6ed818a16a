// Starts the stand-in for the kitchen back end and runs it until Ctrl+C.
using System;
using System.Threading;

namespace Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: KitchenServer <url> <token> [restaurant-id] [update-menu-enabled]");
                return 2;
            }
            var restaurantId = args.Length > 2 ? args[2] : "restaurant-1";
            var updateMenuEnabled = args.Length <= 3 || bool.Parse(args[3]);
            using (var server = new KitchenServer(args[0], args[1], restaurantId, updateMenuEnabled))
            {
                var stopped = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stopped.Set();
                };
                server.Start();
                Console.WriteLine($"Kitchen back-end stand-in listening on {args[0]}; Ctrl+C stops it.");
                stopped.Wait();
            }
            return 0;
        }
    }
}
