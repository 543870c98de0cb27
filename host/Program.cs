// The host plays Unity's part: it registers the layout, loads the boot scene, runs frames until the main menu
// is up, then takes commands, one a line, from standard input. It holds no game logic.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Program
{
    public static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--push")
            {
                // A push notification that opened the app, as the push server would deliver it.
                Dictionary<string, object> data = args[i + 1].Split(';').Select(p => p.Split(new[] { '=' }, 2))
                    .ToDictionary(p => p[0], p => (object)p[1]);
                GoogleCloudMessageService.DeliverPush("push", data, false);
            }
        }
        Commands.Boot();
        Console.WriteLine("> scene " + UnityEngine.EngineHost.ActiveScene);
        string line;
        while (!UnityEngine.EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Commands.Execute(line))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("> " + e.Message);
            }
        }
        return 0;
    }
}
