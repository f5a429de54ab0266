using System;
using System.IO;

namespace Player
{
    /// <summary>
    /// The start: builds the scene and runs the commands of a file or stdin (see Commands).
    /// Usage: Player [--data DIR] [commands-file]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "playerdata", file = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else
                    file = args[i];
            }
            TextReader input = file == null ? Console.In : new StreamReader(file);
            Commands.Start(data);
            string line;
            while (!Commands.Quit && (line = input.ReadLine()) != null)
                Commands.Run(line);
            // The end of the commands closes the app, as a quit does (saves written).
            if (!Commands.Quit)
                Commands.Run("quit");
            return 0;
        }
    }
}
