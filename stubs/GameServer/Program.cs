// A plain stand-in for the game's HTTP server (the one GameData.cs and SpPlayer.cs post to).
// This file is its command line; Server.cs holds the endpoints and the in-memory state.
using System;
using System.Collections.Generic;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8002;
            List<string> codes = new List<string>();
            List<string> notices = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                if (value == null || (args[i] != "--port" && args[i] != "--code" && args[i] != "--notice"))
                {
                    return Usage("unknown option or missing value: " + args[i]);
                }
                i++;
                if (args[i - 1] == "--port")
                {
                    if (!int.TryParse(value, out port) || port < 1 || port > 65535)
                    {
                        return Usage("bad port: " + value);
                    }
                }
                else if (args[i - 1] == "--code")
                {
                    codes.Add(value);
                }
                else
                {
                    notices.Add(value);
                }
            }

            Server server;
            try
            {
                server = new Server(port, codes, notices);
                server.Start();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e.Message);
                return 1;
            }
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/ (" + codes.Count + " codes, " + notices.Count + " notices)");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static int Usage(string error)
        {
            Console.Error.WriteLine("GameServer: " + error);
            Console.Error.WriteLine("usage: GameServer [--port N] [--code CODE:KEY:AMOUNT]... [--notice TEXT]...");
            Console.Error.WriteLine("  KEY is one of powers, pea_coin, golds, stars; the port defaults to 8002.");
            return 2;
        }
    }
}
