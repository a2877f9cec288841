// The start: Unity can't run here, so this console program does the engine's part for the game.
// It starts the stand-in servers, loads the login and runs frames; each line of standard input is a command.
using System;

public static class Program
{
	public static void Main()
	{
		Commands.Boot();
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				Commands.Execute(line, Console.Out);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
	}
}
