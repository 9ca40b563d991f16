// Stand-in for the maker's update server: runs UpdateServerHost until Enter is pressed.
using System;
using System.Globalization;

namespace UpdateServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: UpdateServer.exe <products.xml> [port]");
                return 1;
            }
            var port = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 8765;
            using (var host = new UpdateServerHost(args[0], port))
            {
                host.Start();
                Console.WriteLine("Update server at " + host.CheckUrl + "; Enter stops it.");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
