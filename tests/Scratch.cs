using UnityEngine;
using Xunit;
public class Scratch
{
	[Fact]
	public void Run()
	{
		if (!System.IO.File.Exists("/tmp/scratch.txt")) return;
		string[] lines = System.IO.File.ReadAllLines("/tmp/scratch.txt");
		PlayerPrefs.DeleteAll();
		foreach (string kv in lines[0].Split(' ')) { var p = kv.Split('='); if (p.Length == 2) Numbers.SetInt(p[0] + "1", p[0] + "2", int.Parse(p[1])); }
		System.IO.File.WriteAllText("/tmp/scratch.out", Play.Run(lines[1], string.Join("\n", lines, 2, lines.Length - 2) + "\n"));
	}
}
