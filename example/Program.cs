// The host: does Unity's part for the game. Builds the levels, starts at level 0 and runs the player's commands.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Host.Output = Console.WriteLine;
		Commands.frameSleep = 20;
		Levels.Register();
		Host.Start();
		Host.Frames(2);
		Console.WriteLine("Type help for the commands.");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected)
				Console.WriteLine("> " + line);
			if (!Commands.Run(line))
				break;
		}
	}
}
