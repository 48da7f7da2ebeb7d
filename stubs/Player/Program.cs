// Stand-in for the Unity player's executable: loads the first scene and reads commands from standard input.
using System;

namespace UnityStandIn
{
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var player = new ConsolePlayer();
            player.Start();
            string line;
            while (!player.Quit && (line = Console.ReadLine()) != null)
                Console.Write(player.Run(line));
            // End of input quits, as the quit command does.
            if (!player.Quit) player.Run("quit");
        }
    }
}
