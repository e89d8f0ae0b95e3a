// The start program: plays Unity's part for the game. It loads a scene, then reads commands from
// standard input, one a line, until its end; see the README.
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        bool touch = false;
        string scene = "underground";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--touch") touch = true;
            else if (args[i] == "--seed" && i + 1 < args.Length) Random.InitState(int.Parse(args[++i]));
            else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
            else
            {
                System.Console.Error.WriteLine("usage: Play [--seed N] [--touch] [--scene underground|samples]");
                return 2;
            }
        }
        Scenes.Register();
        var host = new Host(touch);
        Application.LoadLevel(scene);
        host.Frames(2);
        System.Console.Write(host.Screen());
        string line;
        while ((line = System.Console.ReadLine()) != null) host.Do(line);
        System.Console.Write(host.Screen());
        return 0;
    }
}
