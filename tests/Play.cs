using System.IO;
using UnityEngine;

// Drives the host the way a player does: a scene and a session of commands, on a fresh save.
static class Play
{
	public static void NewSave() { PlayerPrefs.DeleteAll(); }

	public static string Run(string scene, string session)
	{
		var output = new StringWriter();
		Session.Run(scene, new StringReader(session), output);
		return output.ToString();
	}
}
