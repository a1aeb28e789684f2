/*
 * Creates and wires the objects every scene builder uses. Every object starts in Obj, which adds a
 * Renderer whose Material takes the object's name, so boxes, cameras and prefabs all carry one;
 * Box and Cam then add a tag, scale, collider or camera, and Prefab hands the object to
 * Engine.MarkPrefab. Fill reads a script's public instance fields by reflection and, through the
 * depth-first search in Named, links each empty one to a same-named object, so builders assign
 * whatever needs special setup first and call Fill last.
 */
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
		var made = new GameObject(name);
		made.AddComponent<Renderer>().material = new Material(name);
		// A null parent leaves the object at the scene root.
		if (parent != null) made.transform.parent = parent;
		// Set after parenting, so the position is relative to the parent.
		made.transform.localPosition = localPosition;
		return made;
	}
	public static GameObject Obj(string name, Transform parent = null) { return Obj(name, parent, Vector3.zero); }

	public static GameObject Box(string name, string tag, Transform parent, Vector3 localPosition, Vector3 scale)
	{
		GameObject box = Obj(name, parent, localPosition);
		box.tag = tag;
		box.transform.localScale = scale;
		box.AddComponent<BoxCollider>();
		return box;
	}

	public static Camera Cam(string name, Transform parent, Vector3 localPosition, bool orthographic, float size)
	{
		GameObject made = Obj(name, parent, localPosition);
		made.tag = "MainCamera";
		Camera camera = made.AddComponent<Camera>();
		camera.orthographic = orthographic;
		// size is the orthographic half-height when orthographic is set, otherwise the field of
		// view in degrees.
		if (orthographic) camera.orthographicSize = size;
		else camera.fieldOfView = size;
		return camera;
	}

	public static GameObject Prefab(string name)
	{
		GameObject prefab = Obj(name);
		Engine.MarkPrefab(prefab);
		return prefab;
	}

	/// <summary>
	/// Names are numbered from 0: Prefabs("map", 3) makes map0, map1 and map2, and Materials
	/// numbers its items the same way.
	/// </summary>
	public static GameObject[] Prefabs(string name, int count) { return Enumerable.Range(0, count).Select(i => Prefab(name + i)).ToArray(); }
	public static Material[] Materials(string name, int count) { return Enumerable.Range(0, count).Select(i => new Material(name + i)).ToArray(); }
	/// <summary>
	/// Always four fonts, named font480, font600, font800 and font1080 in that order.
	/// </summary>
	public static Font[] Fonts() { return new[] { 480, 600, 800, 1080 }.Select(height => new Font("font" + height)).ToArray(); }
	public static Transform[] Children(Transform parent, params string[] names) { return names.Select(name => Obj(name, parent).transform).ToArray(); }

	public static GameObject Inactive(GameObject gameObject)
	{
		gameObject.SetActive(false);
		return gameObject;
	}

	// Each unset public Transform, GameObject or engine component field gets the object of that
	// name under the script's root, or a new child of that name under parent.
	public static void Fill(MonoBehaviour script, Transform parent = null)
	{
		parent = parent ?? script.transform;
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			// Only component types from the engine's own assembly count, so fields typed with
			// other component classes are left as they are.
			bool engineComponent = typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Component).Assembly;
			// Fields of any other type, and fields that already hold an object, are skipped.
			if (!(engineComponent || type == typeof(GameObject)) || field.GetValue(script) as UnityEngine.Object != null) continue;
			// Lookup order is the script's own tree, then parent's tree, then a new child of
			// parent: a field named carCamPos with no such object anywhere gets a fresh empty
			// child called carCamPos.
			GameObject found = Named(script.transform.root, field.Name) ?? Named(parent.root, field.Name) ?? Obj(field.Name, parent);
			// Transform is never added, since every object already has one.
			if (engineComponent && type != typeof(Transform) && found.GetComponent(type) == null) found.AddComponent(type);
			// A GameObject field gets the object itself; any other field gets that object's
			// component of the field's type.
			field.SetValue(script, type == typeof(GameObject) ? found : (object)found.GetComponent(type));
		}
	}

	public static GameObject Named(Transform root, string name)
	{
		// Depth-first with the root checked first and children in order; the first match wins, and
		// null means nothing in the tree has that name.
		if (root.name == name) return root.gameObject;
		for (int i = 0; i < root.childCount; i++)
		{
			GameObject found = Named(root.GetChild(i), name);
			if (found != null) return found;
		}
		return null;
	}
}
