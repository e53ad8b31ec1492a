// Host example: does the engine's part and reads the player's commands (see Host.cs) from the file
// named by the first argument, or from standard input.
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Start();
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Host.Run(line);
            }
            PlayerPrefs.Save();
        }
    }
}
