// Stand-in for the game engine's cameras, renderers, art assets, text, immediate-mode GUI,
// particles and sound (UnityEngine). Nothing is drawn or played: each keeps the state that src/
// sets and reads, and GUI keeps what was drawn in the last frame for the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A plain field here: changing it calls no OnEnable or OnDisable, as toggling enabled does in
	/// Unity.
	/// </summary>
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;

		public static Camera main
		{
			get { return Engine.SceneComponents<Camera>().FirstOrDefault(camera => camera.enabled && camera.tag == "MainCamera"); }
		}

		float Aspect { get { return (float)Screen.width / Screen.height; } }
		float HalfHeight { get { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		// Screen origin bottom left, in pixels.
		public Ray ScreenPointToRay(Vector3 point)
		{
			float across = (point.x / Screen.width * 2 - 1) * HalfHeight * Aspect, upward = (point.y / Screen.height * 2 - 1) * HalfHeight;
			Transform view = transform;
			if (orthographic) return new Ray(view.position + view.right * across + view.up * upward, view.forward);
			return new Ray(view.position, view.forward + view.right * across + view.up * upward);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 local = transform.InverseTransformDirection(point - transform.position);
			float across = local.x, upward = local.y;
			if (!orthographic)
			{
				across /= local.z;
				upward /= local.z;
			}
			return new Vector3((across / (HalfHeight * Aspect) + 1) / 2 * Screen.width, (upward / HalfHeight + 1) / 2 * Screen.height, local.z);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset = new Vector2(0, 0);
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

		/// <summary>
		/// Unlike Unity, whose material getter gives the renderer its own copy of the shared
		/// material, this returns the slot's material itself.
		/// </summary>
		public Material material
		{
			get { return slots.Length > 0 ? slots[0] : null; }
			set
			{
				if (slots.Length == 0) slots = new Material[1];
				slots[0] = value;
			}
		}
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
		static bool Pressed(Rect position)
		{
			return Engine.mouseDown && position.Contains(new Vector2(Engine.mousePosition.x, Screen.height - Engine.mousePosition.y));
		}

		/// <summary>
		/// Unity reports a click on release over the button; this stub reports it on the press.
		/// </summary>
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
		/// <summary>
		/// Empty here; Unity's Clear removes particles already emitted.
		/// </summary>
		public void Clear() { }
	}

	public class AudioSource : Behaviour
	{
		float level = 1;
		bool playing;
		public float pitch = 1;
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume { get { return level; } set { level = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// Play only sets a flag that stays set until Stop, even for a clip that does not loop;
		/// Unity turns isPlaying false when such a clip ends.
		/// </summary>
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}
