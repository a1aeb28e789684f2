// Stand-in for the game engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform. Written from what src/ calls; no renderer behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object first, Object second)
		{
			bool firstDead = Dead(first), secondDead = Dead(second);
			return firstDead || secondDead ? firstDead && secondDead : ReferenceEquals(first, second);
		}
		static bool Dead(Object thing) { return thing is null || thing.destroyed || thing is Component component && component.owner is object && component.owner.destroyed; }
		public static bool operator !=(Object first, Object second) { return !(first == second); }
		public static implicit operator bool(Object thing) { return thing != null; }
		public override bool Equals(object other) { return other is Object thing ? this == thing : other is null && this == null; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the bare name; Unity's ToString adds the type in brackets after it.
		/// </summary>
		public override string ToString() { return name; }

		// Copies the whole hierarchy: components are made anew, then their public fields copied,
		// with references into the original hierarchy pointed at the copy.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned here; Unity also takes a component, clones its
			// object and returns the matching component.
			var source = (GameObject)original;
			var copies = new Dictionary<Object, Object>();
			GameObject copy = Cloner.CloneTree(source, copies);
			foreach (var pair in copies.ToList())
				if (pair.Key is Component from) Cloner.CopyFields(from, (Component)pair.Value, copies);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.AwakeTree(copy);
			return copy;
		}

		public static void Destroy(Object thing)
		{
			if (thing != null) Engine.toDestroy.Add(thing);
		}
	}

	static class Cloner
	{
		internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> copies)
		{
			var copy = new GameObject(source.name) { tag = source.tag };
			copy.activeState = source.activeState;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component component in source.components)
			{
				if (component is Transform) continue;
				var made = (Component)Activator.CreateInstance(component.GetType(), true);
				copy.Attach(made);
				copies[component] = made;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, copies);
				childCopy.transform.SetParentLocal(copy.transform);
			}
			return copy;
		}

		internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
		{
			for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
			{
				bool engine = type.Assembly == typeof(Object).Assembly;
				var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (engine ? BindingFlags.NonPublic : 0);
				foreach (FieldInfo field in type.GetFields(flags))
					if (!field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly) field.SetValue(to, CopyOf(field.GetValue(from), copies));
			}
		}

		// A reference into the copied hierarchy points at the copy; an array becomes a new array.
		static object CopyOf(object value, Dictionary<Object, Object> copies)
		{
			if (value is Object thing && copies.TryGetValue(thing, out Object copy)) return copy;
			if (value is Array array)
			{
				var made = (Array)array.Clone();
				if (array.Rank == 1)
					for (int i = 0; i < array.Length; i++) made.SetValue(CopyOf(array.GetValue(i), copies), i);
				return made;
			}
			// Other values, lists included, are shared as they are; Unity's Instantiate gives the
			// copy its own lists, with references into the hierarchy pointed at the copy.
			return value;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeState = true;
		[NonSerialized] internal bool prefab;
		[NonSerialized] readonly Transform ownTransform;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			Attach(ownTransform);
			Engine.objects.Add(this);
		}

		internal void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return activeState && (ownTransform.parent is null || ownTransform.parent.gameObject.activeInHierarchy); } }
		internal bool inScene { get { return !destroyed && !ownTransform.root.gameObject.prefab; } }

		public void SetActive(bool value)
		{
			activeState = value;
			if (value) Engine.AwakeTree(this);
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(component => type.IsInstanceOfType(component) && !component.destroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			if (inScene && activeInHierarchy) Engine.Awake(component);
			return component;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>
		/// An undefined tag gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.SceneObjects().Where(found => found.activeInHierarchy && found.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: changing it calls no OnEnable or OnDisable, as it does in Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class Coroutine { }

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public static void print(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position, worldScale = lossyScale;
				Quaternion worldRotation = rotation;
				SetParentLocal(value);
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = value is null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
		}

		internal void SetParentLocal(Transform newParent)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }

		public Transform Find(string path)
		{
			Transform found = this;
			foreach (string part in path.Split('/'))
			{
				found = found.children.FirstOrDefault(child => child.name == part);
				if (found is null) return null;
			}
			return found;
		}

		internal Vector3 lossyScale { get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }
		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position), scale = lossyScale;
			return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
		}
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		static float Divide(float value, float by) { return Math.Abs(by) < 1e-12f ? 0 : value / by; }

		void LookAt(Vector3 target, Vector3 worldUp)
		{
			Vector3 toTarget = target - position;
			if (toTarget.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(toTarget, worldUp);
		}
		public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }

		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}
}
