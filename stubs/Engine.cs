// Stand-in for the game engine's player loop (UnityEngine): the frame, script messages, coroutines,
// time, input, screen, level loading and saved data. Engine is the stand-in's own handle for the
// host (host/): it builds scenes, feeds input and runs frames; src/ never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		static List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static readonly HashSet<string> reported = new HashSet<string>();
		static bool building;
		static int frame;
		internal static double time;

		public static readonly List<string> log = new List<string>();
		public static object levelRequested;
		public static bool quitRequested;

		// Input the host sets for the next frame.
		public static bool mouseDown;
		public static Vector3 mousePosition;
		public static KeyCode? keyDown;
		public static readonly List<Touch> fingers = new List<Touch>();
		public static Vector3 acceleration;

		class Routine { public MonoBehaviour owner; public IEnumerator it; public double resumeAt; public int frame; }

		public static void Reset()
		{
			ClearScene();
			reported.Clear();
			log.Clear();
			levelRequested = null;
			quitRequested = false;
			mouseDown = false;
			keyDown = null;
			fingers.Clear();
			acceleration = Vector3.zero;
			time = 0;
			Time.timeScale = 1;
			Random.InitState(7);
			GUI.drawn.Clear();
		}

		public static void BeginBuild() { building = true; }

		// A scene the host builds gets Awake when it is complete, so that wired fields are set.
		public static void EndBuild()
		{
			building = false;
			foreach (GameObject g in SceneObjects().Where(g => g.transform.parent is null)) AwakeTree(g);
		}

		public static void MarkPrefab(GameObject go) { go.prefab = true; }

		// Clears every scene object, for a level load.
		public static void ClearScene()
		{
			foreach (GameObject g in objects) g.destroyed = true;
			objects.Clear();
			routines.Clear();
			toDestroy.Clear();
		}

		public static Component[] ComponentsOf(GameObject g) { return g.components.ToArray(); }

		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => g.inScene).ToList(); }

		public static IEnumerable<T> SceneComponents<T>() where T : Component
		{
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>().Where(c => !c.destroyed).ToList()).ToList();
		}

		internal static void AwakeTree(GameObject g)
		{
			if (building || !g.inScene || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToList()) Awake(c);
			foreach (Transform t in g.transform.children.ToList()) AwakeTree(t.gameObject);
		}

		internal static void Awake(Component c)
		{
			if (building || !(c is MonoBehaviour m) || m.awoken) return;
			m.awoken = true;
			Send(m, "Awake");
		}

		static MethodInfo Message(Type type, string name)
		{
			if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
			MethodInfo mi = null;
			for (Type t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
				mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name);
			return messages[(type, name)] = mi;
		}

		internal static void Send(MonoBehaviour m, string name, params object[] args)
		{
			MethodInfo mi = Message(m.GetType(), name);
			if (mi == null) return;
			try { mi.Invoke(m, mi.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Report(m.GetType().Name + "." + name, e.InnerException); }
		}

		static void Report(string where, Exception e)
		{
			string line = "exception in " + where + ": " + e.GetType().Name + ": " + e.Message;
			if (reported.Add(line)) log.Add(line);
		}

		internal static void Print(string message) { log.Add("print: " + message); }

		static bool Live(MonoBehaviour m) { return m.enabled && !m.destroyed && m.gameObject.inScene && m.gameObject.activeInHierarchy; }

		static void Each(string message)
		{
			foreach (MonoBehaviour m in SceneComponents<MonoBehaviour>())
				if (m.started && Live(m)) Send(m, message);
		}

		static void StartPending()
		{
			List<MonoBehaviour> pending;
			while ((pending = SceneComponents<MonoBehaviour>().Where(m => !m.started && Live(m)).ToList()).Count > 0)
				foreach (MonoBehaviour m in pending)
				{
					m.started = true;
					Send(m, "Start");
				}
		}

		internal static void SendToObject(GameObject g, string message, object arg)
		{
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
				if (Live(m)) Send(m, message, arg);
		}

		// One frame of dt seconds, in the engine's order.
		public static void Frame(float dt)
		{
			frame++;
			Time.deltaTime = dt;
			time += dt;
			StartPending();
			Each("FixedUpdate");
			Physics.Step(dt);
			Each("Update");
			RunRoutines();
			Each("LateUpdate");
			GUI.drawn.Clear();
			Each("OnGUI");
			EndFrame();
		}

		static void EndFrame()
		{
			mouseDown = false;
			keyDown = null;
			fingers.RemoveAll(f => f.phase == TouchPhase.Ended);
			for (int i = 0; i < fingers.Count; i++)
			{
				Touch f = fingers[i];
				f.phase = TouchPhase.Stationary;
				fingers[i] = f;
			}
			foreach (Object o in toDestroy.ToList())
			{
				if (o is GameObject g) DestroyTree(g);
				else if (o is Component c && !(c is Transform))
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
			toDestroy.Clear();
		}

		static void DestroyTree(GameObject g)
		{
			g.transform.SetParentLocal(null);
			foreach (Transform t in Tree(g.transform)) { t.gameObject.destroyed = true; objects.Remove(t.gameObject); }
		}

		static IEnumerable<Transform> Tree(Transform t)
		{
			yield return t;
			foreach (Transform c in t.children.ToList())
				foreach (Transform d in Tree(c)) yield return d;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it)
		{
			var r = new Routine { owner = owner, it = it, frame = frame };
			if (Step(r)) routines.Add(r);
			return new Coroutine();
		}

		static bool Step(Routine r)
		{
			try
			{
				if (!r.it.MoveNext()) return false;
			}
			catch (Exception e) { Report(r.owner.GetType().Name + " coroutine", e); return false; }
			r.resumeAt = r.it.Current is WaitForSeconds w ? time + w.seconds - 1e-6 : -1;
			r.frame = frame;
			return true;
		}

		static void RunRoutines()
		{
			foreach (Routine r in routines.ToList())
			{
				if (r.owner.destroyed || !r.owner.gameObject.inScene || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
				if (r.resumeAt < 0 ? r.frame >= frame : time < r.resumeAt) continue;
				if (!Step(r)) routines.Remove(r);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time { get { return (float)Engine.time; } }
		public static float timeScale = 1;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
		public static bool GetKeyDown(KeyCode key) { return Engine.keyDown == key; }
		public static Vector3 mousePosition { get { return Engine.mousePosition; } }
		public static Touch[] touches { get { return Engine.fingers.ToArray(); } }
		public static int touchCount { get { return Engine.fingers.Count; } }
		public static Vector3 acceleration { get { return Engine.acceleration; } }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Application
	{
		public static void LoadLevel(int index) { Engine.levelRequested = index; }
		public static void LoadLevel(string name) { Engine.levelRequested = name; }
		public static void Quit() { Engine.quitRequested = true; }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		public static readonly SortedDictionary<string, int> values = new SortedDictionary<string, int>(StringComparer.Ordinal);
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
	}
}
