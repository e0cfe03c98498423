// Starts the game at the main menu and plays the commands read from standard input.
using System;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        Console.WriteLine("Main menu. Type help for the commands.");
        string line;
        while (!UnityEngine.Engine.quit && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            Host.Do(line);
        }
    }
}
