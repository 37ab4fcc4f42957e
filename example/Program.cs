using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part. It starts the server stand-in, registers the scene builders,
/// loads scene 0 and runs the frames that the typed commands ask for (see the README).
/// `--boot initializer` boots through RALBEDORInitializer instead of the login scene.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        bool initializer = args.SkipWhile(a => a != "--boot").Skip(1).FirstOrDefault() == "initializer";
        using (ServerStandIn.Start())
        {
            Scenes.Register(initializer);
            Engine.LoadScene(0);
            string line;
            while ((line = Console.ReadLine()) != null && Commands.Run(line) && !Application.quitRequested)
            {
            }
        }
        return 0;
    }
}
