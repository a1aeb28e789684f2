/*
 * Runs the game as a text session. Main loads saved integers into PlayerPrefs.values, Run builds
 * the start scene and reads one command per line, and Command turns each command into engine input
 * followed by one or more calls to Frame. Frame steps the engine 0.02 seconds and handles a quit
 * or a level change, which rebuilds the scene through Load. After each command Report prints the
 * engine log, changed texts and newly drawn labels, comparing them against texts and labels;
 * stopped ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The start of the game: builds a scene, runs it frame by frame, takes the player's commands one
// a line and prints what changed for the player after each.
public class Session
{
	/// <summary>
	/// Seconds per frame, so run 1 steps 50 frames.
	/// </summary>
	const float Step = 0.02f;
	readonly TextWriter output;
	/// <summary>
	/// Last text printed for each TextMesh or GUIText; cleared on every load.
	/// </summary>
	Dictionary<Component, string> texts = new Dictionary<Component, string>();
	/// <summary>
	/// Label texts drawn at the last report.
	/// </summary>
	HashSet<string> labels = new HashSet<string>();
	/// <summary>
	/// Set on quit or on an unknown scene; the loop ends after the current command.
	/// </summary>
	bool stopped;

	Session(TextWriter output) { this.output = output; }

	// The saved values last between runs in this file in the working directory, as the device
	// keeps them: read at the start, written back when the session ends.
	const string SaveFile = "prefs.txt";

	public static void Main(string[] args)
	{
		if (File.Exists(SaveFile))
			foreach (string line in File.ReadAllLines(SaveFile))
			{
				// Each line is key = value; a line with more or fewer than one '=', or with a
				// value that is not an integer, is skipped, and the key is trimmed.
				string[] parts = line.Split('=');
				if (parts.Length == 2 && int.TryParse(parts[1], out int value)) PlayerPrefs.values[parts[0].Trim()] = value;
			}
		// Scene "0", the main menu, unless a scene key is given.
		Run(args.Length > 0 ? args[0] : "0", Console.In, Console.Out);
		// Written once Run returns, whether it ended by quit, end of input or a missing scene.
		File.WriteAllLines(SaveFile, SavedLines());
	}

	/// <summary>
	/// Uses the same key = value form that Main reads.
	/// </summary>
	static IEnumerable<string> SavedLines() { return PlayerPrefs.values.Select(saved => saved.Key + " = " + saved.Value); }

	public static void Run(string scene, TextReader input, TextWriter output)
	{
		Engine.Reset();
		var session = new Session(output);
		session.Load(scene);
		string line;
		while (!session.stopped && (line = input.ReadLine()) != null)
		{
			// Text after '#' is dropped; blank lines are neither echoed nor reported.
			line = line.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			output.WriteLine("> " + line);
			// "tap Main Camera" becomes tap and "Main Camera", while "tap 100 200" stays three
			// words because 100 reads as a number.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// show and tap take a name with spaces too, such as Main Camera.
			if ((words[0] == "show" || words[0] == "tap") && words.Length > 2 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _))
				words = new[] { words[0], string.Join(" ", words.Skip(1)) };
			// Only missing words and unreadable numbers are caught, so "press 10" prints cannot
			// read; other exceptions propagate out of Run.
			try
			{
				session.Command(words);
			}
			catch (Exception thrown) when (thrown is IndexOutOfRangeException || thrown is FormatException) { output.WriteLine("cannot read: " + line); }
			// Report runs even when the command printed an error.
			session.Report();
		}
	}

	/// <summary>
	/// Texts and labels are cleared first, so each text of the new scene prints as soon as it is
	/// not empty.
	/// </summary>
	void Load(object level)
	{
		Engine.ClearScene();
		texts.Clear();
		labels.Clear();
		Engine.BeginBuild();
		if (!Scenes.Build(level.ToString()))
		{
			output.WriteLine("no scene " + level);
			stopped = true;
			return;
		}
		Engine.EndBuild();
		// One frame and a report, so the new scene's first state shows before any command.
		Frame();
		Report();
	}

	void Frame()
	{
		Engine.Frame(Step);
		// A quit takes precedence over a level request in the same frame.
		if (Engine.quitRequested)
		{
			Report();
			output.WriteLine("quit");
			stopped = true;
		}
		else if (Engine.levelRequested != null)
		{
			object level = Engine.levelRequested;
			// Cleared before Load so the new scene's frames don't load it again.
			Engine.levelRequested = null;
			// Reported first so the old scene's output comes before the load line.
			Report();
			output.WriteLine("load level " + level);
			Load(level);
		}
	}

	void Report()
	{
		foreach (string line in Engine.log) output.WriteLine(line);
		Engine.log.Clear();
		foreach (Component component in Engine.SceneComponents<Component>().Where(found => found is TextMesh || found is GUIText))
		{
			string text = component is TextMesh mesh ? mesh.text : ((GUIText)component).text;
			// A component seen before prints when its text changes; a new one prints only if its
			// text is not empty, so "" followed by "Loading..." prints just the second.
			if (texts.TryGetValue(component, out string old) ? old != text : text != "")
				output.WriteLine(component.name + ": " + Quote(text));
			texts[component] = text;
		}
		var now = new HashSet<string>(GUI.drawn.Where(drawn => drawn.kind == "label").Select(drawn => drawn.text));
		// Prints labels not drawn at the last report, so a label that vanishes and comes back
		// prints again.
		foreach (string label in now.Where(label => !labels.Contains(label))) output.WriteLine("label: " + Quote(label));
		labels = now;
	}

	/// <summary>
	/// Line breaks become \n so each value stays on one output line.
	/// </summary>
	static string Quote(string text) { return "\"" + text.Replace("\n", "\\n") + "\""; }
	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	void Command(string[] words)
	{
		switch (words[0])
		{
			case "tap":
				// Three words tap a screen point; otherwise the name is looked up on screen.
				Vector3? at = words.Length == 3 ? new Vector3(Number(words[1]), Number(words[2]), 0) : ScreenPointOf(words[1]);
				if (at == null)
				{
					output.WriteLine("nothing on screen is " + words[1]);
					return;
				}
				Engine.mouseDown = true;
				Engine.mousePosition = at.Value;
				Frame();
				break;
			case "key":
				if (words[1] != "escape")
				{
					output.WriteLine("no key " + words[1] + ": the game reads only escape");
					return;
				}
				Engine.keyDown = KeyCode.Escape;
				Frame();
				break;
			case "press":
				Engine.fingers.Add(new Touch { position = new Vector2(Number(words[1]), Number(words[2])), phase = TouchPhase.Began });
				Frame();
				break;
			case "release":
				var position = new Vector2(Number(words[1]), Number(words[2]));
				// A finger matches when its x and y differences sum to less than 1: press 100 200
				// matches release 100.5 200.4.
				int index = Engine.fingers.FindIndex(finger => Math.Abs(finger.position.x - position.x) + Math.Abs(finger.position.y - position.y) < 1);
				if (index < 0)
				{
					output.WriteLine("no finger at " + words[1] + " " + words[2]);
					return;
				}
				Touch lifted = Engine.fingers[index];
				lifted.phase = TouchPhase.Ended;
				// The changed copy is written back to the list.
				Engine.fingers[index] = lifted;
				Frame();
				break;
			case "tilt":
				Vector3 tilt = Engine.acceleration;
				// Keeps z, and keeps y when only x is given; nothing moves until a later command
				// steps a frame.
				Engine.acceleration = new Vector3(Number(words[1]), words.Length > 2 ? Number(words[2]) : tilt.y, tilt.z);
				break;
			case "run":
				// Seconds become frames by rounding: run 0.5 is 25 frames and run 0.005 none; the
				// loop stops early once stopped is set.
				for (int frames = (int)Math.Round(Number(words[1]) / Step); frames > 0 && !stopped; frames--) Frame();
				break;
			case "push":
				GameObject body = Find(words[1]);
				if (body == null || body.GetComponent<Rigidbody>() == null)
				{
					output.WriteLine("no rigidbody " + words[1]);
					return;
				}
				// Sets the velocity only; a later frame moves the body.
				body.GetComponent<Rigidbody>().velocity = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
				break;
			case "place":
				// Three words place one object onto another; otherwise words 2 to 4 are
				// coordinates, and any that are missing give cannot read.
				GameObject thing = Find(words[1]), onto = words.Length == 3 ? Find(words[2]) : null;
				if (thing == null || (words.Length == 3 && onto == null))
				{
					output.WriteLine("nothing is " + (thing == null ? words[1] : words[2]));
					return;
				}
				thing.transform.position = onto != null ? onto.transform.position : new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
				break;
			case "show":
				GameObject shown = Find(words[1]);
				if (shown == null)
				{
					output.WriteLine("nothing is " + words[1]);
					return;
				}
				Show(shown);
				break;
			case "gui":
				foreach (GUI.Drawn drawn in GUI.drawn) output.WriteLine(drawn.kind + " " + drawn.rect + " " + Quote(drawn.text));
				break;
			case "prefs":
				foreach (string line in SavedLines()) output.WriteLine(line);
				break;
			default:
				output.WriteLine("unknown command " + words[0]);
				break;
		}
	}

	static bool IsCalled(GameObject gameObject, string what) { return gameObject.name == what || gameObject.name == what + "(Clone)" || gameObject.tag == what; }

	static GameObject Find(string what)
	{
		// Active objects come first; among equals, scene order holds.
		return Engine.SceneObjects().Where(found => IsCalled(found, what)).OrderBy(found => found.activeInHierarchy ? 0 : 1).FirstOrDefault();
	}

	// The screen point where a camera shows the first active collider that is WHAT: one that the
	// camera's ray reaches first where there is one, else one that is merely on screen.
	static Vector3? ScreenPointOf(string what)
	{
		// Enabled cameras only, with Camera.main tried first for each collider.
		var cameras = Engine.SceneComponents<Camera>().Where(camera => camera.enabled).OrderBy(camera => camera == Camera.main ? 0 : 1).ToList();
		Vector3? seen = null;
		foreach (BoxCollider box in Engine.SceneComponents<BoxCollider>().Where(found => found.enabled && IsCalled(found.gameObject, what)))
			foreach (Camera camera in cameras)
			{
				// Projects the box's centre; points off screen or outside the clip range are
				// skipped.
				Vector3 point = camera.WorldToScreenPoint(box.transform.TransformPoint(box.center));
				if (point.x < 0 || point.y < 0 || point.x >= Screen.width || point.y >= Screen.height || point.z < camera.nearClipPlane || point.z > camera.farClipPlane) continue;
				Ray ray = camera.ScreenPointToRay(point);
				// The first collider and camera pair whose ray hits that very box returns at once.
				if (Physics.Raycast(ray, out RaycastHit hit) && hit.collider == box) return point;
				seen = seen ?? point;
			}
		return seen;
	}

	/// <summary>
	/// Prints name, active state, position, rotation and tag, then each component but Transform
	/// with its readable members.
	/// </summary>
	void Show(GameObject shown)
	{
		Transform place = shown.transform;
		output.WriteLine(shown.name + " active=" + shown.activeInHierarchy + " pos=" + place.position + " rot=" + place.eulerAngles + " tag=" + shown.tag);
		foreach (Component component in Engine.ComponentsOf(shown).Where(found => !(found is Transform)))
		{
			var values = new List<string>();
			// Walks from the component's type up to, but not including, Component, so public
			// fields of base classes show too.
			for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
			{
				bool engine = type.Assembly == typeof(Component).Assembly;
				var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				IEnumerable<MemberInfo> members = type.GetFields(flags);
				// Engine types also list their properties that take no index; other types list
				// fields only.
				if (engine) members = members.Concat(type.GetProperties(flags).Where(property => property.GetIndexParameters().Length == 0));
				foreach (MemberInfo member in members)
				{
					object value = member is FieldInfo field ? field.GetValue(component) : ((PropertyInfo)member).GetValue(component);
					string text = Value(value);
					// Members that Value cannot print are left out.
					if (text != null) values.Add(member.Name + "=" + text);
				}
			}
			output.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", values));
			if (component is Renderer renderer && renderer.material != null)
			{
				Material material = renderer.material;
				output.WriteLine("  Material " + material.name + ": color=" + material.color + ", mainTextureOffset=" + material.mainTextureOffset + ", mainTextureScale=" + material.mainTextureScale);
			}
		}
	}

	/// <summary>
	/// Formats a member value, or returns null to leave it out: 0.12345 prints 0.123 and 2 prints
	/// 2, components and null objects print nothing, and object arrays list names with - for empty
	/// slots.
	/// </summary>
	static string Value(object value)
	{
		switch (value)
		{
			case float number: return number.ToString("0.###", CultureInfo.InvariantCulture);
			case int or bool or Enum or Vector2 or Vector3 or Color: return value.ToString();
			case string text: return Quote(text);
			case Quaternion rotation: return rotation.eulerAngles.ToString();
			case UnityEngine.Object thing: return thing == null ? null : thing is Component ? null : thing.name;
			case UnityEngine.Object[] things when !(things is Component[]): return "[" + string.Join(" ", things.Select(thing => thing == null ? "-" : thing.name)) + "]";
			default: return null;
		}
	}
}
