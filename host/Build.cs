using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Helpers the scene builders share: plain objects, tapable boxes, cameras, prefabs and art, and
// Fill, which gives a script's unset object fields named child objects.
static class Build
{
	public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
	{
		var go = new GameObject(name);
		go.AddComponent<Renderer>().material = new Material(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}
	public static GameObject Obj(string name, Transform parent = null) { return Obj(name, parent, Vector3.zero); }

	public static GameObject Box(string name, string tag, Transform parent, Vector3 localPosition, Vector3 scale)
	{
		GameObject go = Obj(name, parent, localPosition);
		go.tag = tag;
		go.transform.localScale = scale;
		go.AddComponent<BoxCollider>();
		return go;
	}

	public static Camera Cam(string name, Transform parent, Vector3 localPosition, bool orthographic, float size)
	{
		GameObject go = Obj(name, parent, localPosition);
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = orthographic;
		if (orthographic) cam.orthographicSize = size;
		else cam.fieldOfView = size;
		return cam;
	}

	public static GameObject Prefab(string name)
	{
		GameObject go = Obj(name);
		Engine.MarkPrefab(go);
		return go;
	}

	public static GameObject[] Prefabs(string name, int count) { return Enumerable.Range(0, count).Select(i => Prefab(name + i)).ToArray(); }
	public static Material[] Materials(string name, int count) { return Enumerable.Range(0, count).Select(i => new Material(name + i)).ToArray(); }
	public static Font[] Fonts() { return new[] { 480, 600, 800, 1080 }.Select(h => new Font("font" + h)).ToArray(); }
	public static Transform[] Children(Transform parent, params string[] names) { return names.Select(n => Obj(n, parent).transform).ToArray(); }

	public static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

	// Each unset public Transform, GameObject or engine component field gets the object of that
	// name under the script's root, or a new child of that name under parent.
	public static void Fill(MonoBehaviour script, Transform parent = null)
	{
		parent = parent ?? script.transform;
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			bool engineComponent = typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Component).Assembly;
			if (!(engineComponent || t == typeof(GameObject)) || f.GetValue(script) as UnityEngine.Object != null) continue;
			GameObject go = Named(script.transform.root, f.Name) ?? Named(parent.root, f.Name) ?? Obj(f.Name, parent);
			if (engineComponent && t != typeof(Transform) && go.GetComponent(t) == null) go.AddComponent(t);
			f.SetValue(script, t == typeof(GameObject) ? go : (object)go.GetComponent(t));
		}
	}

	public static GameObject Named(Transform root, string name)
	{
		if (root.name == name) return root.gameObject;
		for (int i = 0; i < root.childCount; i++)
		{
			GameObject found = Named(root.GetChild(i), name);
			if (found != null) return found;
		}
		return null;
	}
}
