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

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public double resumeAt;
			public int frame;
		}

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
			Random.InitState(7);
			GUI.drawn.Clear();
		}

		public static void BeginBuild() { building = true; }

		// A scene the host builds gets Awake when it is complete, so that wired fields are set.
		public static void EndBuild()
		{
			building = false;
			foreach (GameObject root in SceneObjects().Where(found => found.transform.parent is null)) AwakeTree(root);
		}

		public static void MarkPrefab(GameObject gameObject) { gameObject.prefab = true; }

		// Clears every scene object, for a level load.
		public static void ClearScene()
		{
			foreach (GameObject gameObject in objects) gameObject.destroyed = true;
			objects.Clear();
			routines.Clear();
			toDestroy.Clear();
		}

		public static Component[] ComponentsOf(GameObject gameObject) { return gameObject.components.ToArray(); }

		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(found => found.inScene).ToList(); }

		public static IEnumerable<T> SceneComponents<T>() where T : Component
		{
			return SceneObjects().Where(found => found.activeInHierarchy).SelectMany(found => found.components.OfType<T>().Where(component => !component.destroyed).ToList()).ToList();
		}

		internal static void AwakeTree(GameObject gameObject)
		{
			if (building || !gameObject.inScene || !gameObject.activeInHierarchy) return;
			foreach (Component component in gameObject.components.ToList()) Awake(component);
			foreach (Transform child in gameObject.transform.children.ToList()) AwakeTree(child.gameObject);
		}

		internal static void Awake(Component component)
		{
			if (building || !(component is MonoBehaviour script) || script.awoken) return;
			script.awoken = true;
			Send(script, "Awake");
		}

		static MethodInfo Message(Type type, string name)
		{
			if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type declaring = type; found == null && declaring != typeof(MonoBehaviour); declaring = declaring.BaseType)
				found = declaring.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(method => method.Name == name);
			return messages[(type, name)] = found;
		}

		internal static void Send(MonoBehaviour script, string name, params object[] args)
		{
			MethodInfo method = Message(script.GetType(), name);
			if (method == null) return;
			try
			{
				method.Invoke(script, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException thrown) { Report(script.GetType().Name + "." + name, thrown.InnerException); }
		}

		static void Report(string where, Exception thrown)
		{
			string line = "exception in " + where + ": " + thrown.GetType().Name + ": " + thrown.Message;
			if (reported.Add(line)) log.Add(line);
		}

		internal static void Print(string message) { log.Add("print: " + message); }

		static bool IsRunning(MonoBehaviour script) { return script.enabled && !script.destroyed && script.gameObject.inScene && script.gameObject.activeInHierarchy; }

		static void SendToAll(string message)
		{
			foreach (MonoBehaviour script in SceneComponents<MonoBehaviour>())
				if (script.started && IsRunning(script)) Send(script, message);
		}

		static void StartPending()
		{
			List<MonoBehaviour> pending;
			while ((pending = SceneComponents<MonoBehaviour>().Where(script => !script.started && IsRunning(script)).ToList()).Count > 0)
				foreach (MonoBehaviour script in pending)
				{
					script.started = true;
					Send(script, "Start");
				}
		}

		internal static void SendToObject(GameObject gameObject, string message, object argument)
		{
			foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList())
				if (IsRunning(script)) Send(script, message, argument);
		}

		// One frame of so many seconds, in the engine's order.
		public static void Frame(float seconds)
		{
			frame++;
			Time.deltaTime = seconds;
			time += seconds;
			StartPending();
			// FixedUpdate runs exactly once per frame with the frame's own seconds, unlike Unity,
			// which runs it zero or more times at a fixed step. OnGUI likewise gets a single call
			// per frame here, not one per GUI event.
			SendToAll("FixedUpdate");
			Physics.Step(seconds);
			SendToAll("Update");
			RunRoutines();
			SendToAll("LateUpdate");
			GUI.drawn.Clear();
			SendToAll("OnGUI");
			EndFrame();
		}

		static void EndFrame()
		{
			mouseDown = false;
			keyDown = null;
			fingers.RemoveAll(finger => finger.phase == TouchPhase.Ended);
			for (int i = 0; i < fingers.Count; i++)
			{
				Touch finger = fingers[i];
				finger.phase = TouchPhase.Stationary;
				fingers[i] = finger;
			}
			foreach (Object thing in toDestroy.ToList())
			{
				if (thing is GameObject gameObject) DestroyTree(gameObject);
				else if (thing is Component component && !(component is Transform))
				{
					component.destroyed = true;
					component.gameObject.components.Remove(component);
				}
			}
			toDestroy.Clear();
		}

		static void DestroyTree(GameObject gameObject)
		{
			gameObject.transform.SetParentLocal(null);
			foreach (Transform part in Tree(gameObject.transform))
			{
				part.gameObject.destroyed = true;
				objects.Remove(part.gameObject);
			}
		}

		static IEnumerable<Transform> Tree(Transform top)
		{
			yield return top;
			foreach (Transform child in top.children.ToList())
				foreach (Transform below in Tree(child)) yield return below;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			var routine = new Routine { owner = owner, steps = steps, frame = frame };
			if (Step(routine)) routines.Add(routine);
			return new Coroutine();
		}

		static bool Step(Routine routine)
		{
			try
			{
				if (!routine.steps.MoveNext()) return false;
			}
			catch (Exception thrown)
			{
				Report(routine.owner.GetType().Name + " coroutine", thrown);
				return false;
			}
			routine.resumeAt = routine.steps.Current is WaitForSeconds wait ? time + wait.seconds - 1e-6 : -1;
			routine.frame = frame;
			return true;
		}

		static void RunRoutines()
		{
			foreach (Routine routine in routines.ToList())
			{
				MonoBehaviour owner = routine.owner;
				if (owner.destroyed || !owner.gameObject.inScene || !owner.gameObject.activeInHierarchy)
				{
					routines.Remove(routine);
					continue;
				}
				if (routine.resumeAt < 0 ? routine.frame >= frame : time < routine.resumeAt) continue;
				if (!Step(routine)) routines.Remove(routine);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time { get { return (float)Engine.time; } }
		/// <summary>
		/// Nothing here reads timeScale, so setting it changes neither deltaTime nor time, unlike
		/// Unity, where it scales both.
		/// </summary>
		public static float timeScale = 1;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum KeyCode { Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		/// <summary>
		/// Only button 0 can report a press; any other button always gives false, unlike Unity.
		/// </summary>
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
		/// <summary>
		/// Fixed at 1280 by 720, whereas Unity reports the real window size. With a height of 720,
		/// DisplayMetricsUtil.GetResolutionType gives large.
		/// </summary>
		public static int height = 720;
	}

	public static class Application
	{
		/// <summary>
		/// Only records the request in Engine.levelRequested; unlike Unity, which loads the level,
		/// Frame never switches scenes itself.
		/// </summary>
		public static void LoadLevel(int index) { Engine.levelRequested = index; }
		public static void LoadLevel(string name) { Engine.levelRequested = name; }
		/// <summary>
		/// Only sets a flag for the host, where Unity would close the application.
		/// </summary>
		public static void Quit() { Engine.quitRequested = true; }
	}

	// Kept in memory; the host reads them from its save file at its start and writes them back at its end.
	public static class PlayerPrefs
	{
		public static readonly SortedDictionary<string, int> values = new SortedDictionary<string, int>(StringComparer.Ordinal);
		public static int GetInt(string key) { return values.TryGetValue(key, out int value) ? value : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
	}
}
