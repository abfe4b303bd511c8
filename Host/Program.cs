// The start: does the Unity player's part. It plays the game from TitleScene, one command a line
// from standard input: "tap X Y", "press PATH", "wait S" and "show".
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            PlayerPrefs.UseFile("PlayerPrefs.json");
            Commands.Start();
            string line;
            while ((line = System.Console.ReadLine()) != null) Commands.Run(line);
        }
    }
}
