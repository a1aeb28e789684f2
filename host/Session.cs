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
	const float Step = 0.02f;
	readonly TextWriter output;
	Dictionary<Component, string> texts = new Dictionary<Component, string>();
	HashSet<string> labels = new HashSet<string>();
	bool stopped;

	Session(TextWriter output) { this.output = output; }

	public static void Main(string[] args)
	{
		Run(args.Length > 0 ? args[0] : "0", Console.In, Console.Out);
	}

	public static void Run(string scene, TextReader input, TextWriter output)
	{
		Engine.Reset();
		var session = new Session(output);
		session.Load(scene);
		string line;
		while (!session.stopped && (line = input.ReadLine()) != null)
		{
			line = line.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			output.WriteLine("> " + line);
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// show and tap take a name with spaces too, such as Main Camera.
			if ((words[0] == "show" || words[0] == "tap") && words.Length > 2 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _))
				words = new[] { words[0], string.Join(" ", words.Skip(1)) };
			try { session.Command(words); }
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) { output.WriteLine("cannot read: " + line); }
			session.Report();
		}
	}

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
		Frame();
		Report();
	}

	void Frame()
	{
		Engine.Frame(Step);
		if (Engine.quitRequested)
		{
			Report();
			output.WriteLine("quit");
			stopped = true;
		}
		else if (Engine.levelRequested != null)
		{
			object level = Engine.levelRequested;
			Engine.levelRequested = null;
			Report();
			output.WriteLine("load level " + level);
			Load(level);
		}
	}

	void Report()
	{
		foreach (string l in Engine.log) output.WriteLine(l);
		Engine.log.Clear();
		foreach (Component c in Engine.SceneComponents<Component>().Where(c => c is TextMesh || c is GUIText))
		{
			string text = c is TextMesh m ? m.text : ((GUIText)c).text;
			if (texts.TryGetValue(c, out string old) ? old != text : text != "")
				output.WriteLine(c.name + ": " + Quote(text));
			texts[c] = text;
		}
		var now = new HashSet<string>(GUI.drawn.Where(d => d.kind == "label").Select(d => d.text));
		foreach (string l in now.Where(l => !labels.Contains(l))) output.WriteLine("label: " + Quote(l));
		labels = now;
	}

	static string Quote(string s) { return "\"" + s.Replace("\n", "\\n") + "\""; }
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	void Command(string[] a)
	{
		switch (a[0])
		{
			case "tap":
				Vector3? at = a.Length == 3 ? new Vector3(F(a[1]), F(a[2]), 0) : ScreenPointOf(a[1]);
				if (at == null) { output.WriteLine("nothing on screen is " + a[1]); return; }
				Engine.mouseDown = true;
				Engine.mousePosition = at.Value;
				Frame();
				break;
			case "key":
				Engine.keyDown = KeyCode.Escape;
				Frame();
				break;
			case "press":
				Engine.fingers.Add(new Touch { fingerId = Engine.fingers.Count, position = new Vector2(F(a[1]), F(a[2])), phase = TouchPhase.Began });
				Frame();
				break;
			case "release":
				var p = new Vector2(F(a[1]), F(a[2]));
				int i = Engine.fingers.FindIndex(f => Math.Abs(f.position.x - p.x) + Math.Abs(f.position.y - p.y) < 1);
				if (i < 0) { output.WriteLine("no finger at " + a[1] + " " + a[2]); return; }
				Touch t = Engine.fingers[i];
				t.phase = TouchPhase.Ended;
				Engine.fingers[i] = t;
				Frame();
				break;
			case "tilt":
				Engine.acceleration = new Vector3(F(a[1]), Engine.acceleration.y, Engine.acceleration.z);
				break;
			case "run":
				for (int n = (int)Math.Round(F(a[1]) / Step); n > 0 && !stopped; n--) Frame();
				break;
			case "push":
				GameObject body = Find(a[1]);
				if (body == null || body.GetComponent<Rigidbody>() == null) { output.WriteLine("no rigidbody " + a[1]); return; }
				body.GetComponent<Rigidbody>().velocity = new Vector3(F(a[2]), F(a[3]), F(a[4]));
				break;
			case "place":
				GameObject thing = Find(a[1]), onto = a.Length == 3 ? Find(a[2]) : null;
				if (thing == null || (a.Length == 3 && onto == null)) { output.WriteLine("nothing is " + (thing == null ? a[1] : a[2])); return; }
				thing.transform.position = onto != null ? onto.transform.position : new Vector3(F(a[2]), F(a[3]), F(a[4]));
				break;
			case "show":
				GameObject shown = Find(a[1]);
				if (shown == null) { output.WriteLine("nothing is " + a[1]); return; }
				Show(shown);
				break;
			case "gui":
				foreach (GUI.Drawn d in GUI.drawn) output.WriteLine(d.kind + " " + d.rect + " " + Quote(d.text));
				break;
			case "prefs":
				foreach (var kv in PlayerPrefs.values) output.WriteLine(kv.Key + " = " + kv.Value);
				break;
			default:
				output.WriteLine("unknown command " + a[0]);
				break;
		}
	}

	static bool Is(GameObject g, string what) { return g.name == what || g.name == what + "(Clone)" || g.tag == what; }

	static GameObject Find(string what)
	{
		return Engine.SceneObjects().Where(g => Is(g, what)).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
	}

	// The screen point where a camera shows the first active collider that is WHAT: one that the
	// camera's ray reaches first where there is one, else one that is merely on screen.
	static Vector3? ScreenPointOf(string what)
	{
		var cameras = Engine.SceneComponents<Camera>().Where(c => c.enabled).OrderBy(c => c == Camera.main ? 0 : 1).ToList();
		Vector3? seen = null;
		foreach (BoxCollider box in Engine.SceneComponents<BoxCollider>().Where(b => b.enabled && Is(b.gameObject, what)))
			foreach (Camera cam in cameras)
			{
				Vector3 s = cam.WorldToScreenPoint(box.transform.TransformPoint(box.center));
				if (s.x < 0 || s.y < 0 || s.x >= Screen.width || s.y >= Screen.height || s.z < cam.nearClipPlane || s.z > cam.farClipPlane) continue;
				Ray ray = cam.ScreenPointToRay(s);
				if (Physics.Raycast(ray, out RaycastHit hit) && hit.collider == box) return s;
				seen = seen ?? s;
			}
		return seen;
	}

	void Show(GameObject g)
	{
		Transform t = g.transform;
		output.WriteLine(g.name + " active=" + g.activeInHierarchy + " pos=" + t.position + " rot=" + t.eulerAngles + " tag=" + g.tag);
		foreach (Component c in Engine.ComponentsOf(g).Where(c => !(c is Transform)))
		{
			var values = new List<string>();
			for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
			{
				bool engine = type.Assembly == typeof(Component).Assembly;
				var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				IEnumerable<MemberInfo> members = type.GetFields(flags);
				if (engine) members = members.Concat(type.GetProperties(flags).Where(pi => pi.GetIndexParameters().Length == 0));
				foreach (MemberInfo m in members)
				{
					object v = m is FieldInfo fi ? fi.GetValue(c) : ((PropertyInfo)m).GetValue(c);
					string s = Value(v);
					if (s != null) values.Add(m.Name + "=" + s);
				}
			}
			output.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", values));
			if (c is Renderer r && r.material != null)
				output.WriteLine("  Material " + r.material.name + ": color=" + r.material.color + ", mainTextureOffset=" + r.material.mainTextureOffset + ", mainTextureScale=" + r.material.mainTextureScale);
		}
	}

	static string Value(object v)
	{
		switch (v)
		{
			case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
			case int or bool or Enum or Vector2 or Vector3 or Color: return v.ToString();
			case string s: return Quote(s);
			case Quaternion q: return q.eulerAngles.ToString();
			case UnityEngine.Object o: return o == null ? null : o is Component ? null : o.name;
			case UnityEngine.Object[] arr when !(arr is Component[]): return "[" + string.Join(" ", arr.Select(o => o == null ? "-" : o.name)) + "]";
			default: return null;
		}
	}
}
