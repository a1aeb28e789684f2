// Stand-in for the game engine's cameras, renderers, art assets, text, immediate-mode GUI,
// particles and sound (UnityEngine). Nothing is drawn or played: each keeps the state that src/
// sets and reads, and GUI keeps what was drawn in the last frame for the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;

		public static Camera main
		{
			get { return Engine.SceneComponents<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}

		float Aspect { get { return (float)Screen.width / Screen.height; } }
		float HalfHeight { get { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		// Screen origin bottom left, in pixels.
		public Ray ScreenPointToRay(Vector3 p)
		{
			float sx = (p.x / Screen.width * 2 - 1) * HalfHeight * Aspect, sy = (p.y / Screen.height * 2 - 1) * HalfHeight;
			Transform t = transform;
			if (orthographic) return new Ray(t.position + t.right * sx + t.up * sy, t.forward);
			return new Ray(t.position, t.forward + t.right * sx + t.up * sy);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformDirection(p - transform.position);
			float sx = l.x, sy = l.y;
			if (!orthographic) { sx /= l.z; sy /= l.z; }
			return new Vector3((sx / (HalfHeight * Aspect) + 1) / 2 * Screen.width, (sy / HalfHeight + 1) / 2 * Screen.height, l.z);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Material(string name) { this.name = name; }
	}

	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	// One material slot: material and sharedMaterial are the same.
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] slots = new Material[1];

		public Material material { get { return slots.Length > 0 ? slots[0] : null; } set { if (slots.Length == 0) slots = new Material[1]; slots[0] = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return (Material[])slots.Clone(); } set { slots = (Material[])value.Clone(); } }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class GUISkin : Object
	{
		public Font font;
	}

	public class GUIStyle
	{
		public Font font;
	}

	public static class GUI
	{
		public class Drawn
		{
			public string kind, text;
			public Rect rect;
		}

		public static readonly List<Drawn> drawn = new List<Drawn>();
		public static GUISkin skin;

		// True in the frame in which the mouse went down inside the rect (y counted from the top).
		static bool Pressed(Rect r)
		{
			return Engine.mouseDown && r.Contains(new Vector2(Engine.mousePosition.x, Screen.height - Engine.mousePosition.y));
		}

		public static bool Button(Rect position, string text)
		{
			drawn.Add(new Drawn { kind = "button", text = text, rect = position });
			return Pressed(position);
		}

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			drawn.Add(new Drawn { kind = "button", text = image == null ? "" : image.name, rect = position });
			return Pressed(position);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			drawn.Add(new Drawn { kind = "label", text = text, rect = position });
		}
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { }
	}

	public class AudioSource : Behaviour
	{
		float vol = 1;
		bool playing;
		public float pitch = 1;
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}
