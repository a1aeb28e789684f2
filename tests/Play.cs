using System;
using System.IO;
using UnityEngine;

// Drives the host the way a player does: a scene and a session of commands, on a fresh save.
static class Play
{
	public static void NewSave() { PlayerPrefs.values.Clear(); }

	public static string Run(string scene, string session)
	{
		var output = new StringWriter();
		Session.Run(scene, new StringReader(session), output);
		return output.ToString();
	}

	// The program itself, as started from the command line in the working directory.
	public static string Program(string scene, string session)
	{
		TextReader input = Console.In;
		TextWriter output = Console.Out, printed = new StringWriter();
		Console.SetIn(new StringReader(session));
		Console.SetOut(printed);
		try
		{
			Session.Main(new[] { scene });
		}
		finally
		{
			Console.SetIn(input);
			Console.SetOut(output);
		}
		return printed.ToString();
	}
}
