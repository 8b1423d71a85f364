// Stands in for the game server, started on its own (net10.0 only):
//   dotnet run --project stubs/GameServer -f net10.0 -- [port]      (default port 7777; 0 = any free port)
// It listens on 127.0.0.1, keeps one user (id 1, "player", level 1, 1000 Gold) for every client that logs in,
// prints the endpoint to point the client at, and runs until Enter or end of input.
using System;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 7777;
            var user = new UserState(1, "player", 1);
            user.SetMoney("Gold", 1000, 0);
            using (var server = new Server(port))
            {
                new Router(server, user);
                Console.WriteLine("GameServer stand-in listening on " + server.Endpoint);
                Console.ReadLine();
            }
            return 0;
        }
    }
}
