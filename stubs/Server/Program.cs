// Stand-in of the maker's server, run alone: `dotnet run --project stubs/Server [-- CONFIG [DATA]]`.
// Without arguments it reads Resources/RALBEDOR/config.json beside the build, else under the current
// folder (the repository root); it stops on Enter or at the end of input.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string config = args.Length > 0 ? args[0] : ServerStandIn.DefaultConfigPath;
        if (args.Length == 0 && !File.Exists(config))
        {
            config = Path.Combine("Resources", "RALBEDOR", "config.json");
        }
        string data = args.Length > 1 ? args[1] : ServerStandIn.DefaultDataPath;
        using (ServerStandIn.Start(config, data))
        {
            Console.WriteLine("[server] Enter or end of input stops it.");
            Console.ReadLine();
        }
        return 0;
    }
}
