// Stand-in for the game engine's physics (UnityEngine): box colliders, raycasts, triggers, plain
// rigidbodies that move by their velocity (no gravity, no contact forces) and wheel colliders
// that find the ground with a ray. Written from what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

		internal virtual bool Cast(Ray ray, out float distance) { distance = 0; return false; }
		internal virtual bool Overlaps(Collider other) { return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		Vector3 HalfExtents
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			}
		}

		// Slab test in the box's own axes; a ray that starts inside the box does not hit it.
		internal override bool Cast(Ray ray, out float distance)
		{
			distance = 0;
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (ray.origin - WorldCenter), d = inv * ray.direction, e = HalfExtents;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (Math.Abs(o[i]) > e[i]) return false;
					continue;
				}
				float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmax < tmin || tmin < 0) return false;
			distance = tmin;
			return true;
		}

		// Separating-axis test of two oriented boxes.
		internal override bool Overlaps(Collider other)
		{
			if (!(other is BoxCollider b)) return false;
			Vector3[] ua = Axes(this), ub = Axes(b);
			Vector3 ea = HalfExtents, eb = b.HalfExtents, d = b.WorldCenter - WorldCenter;
			var tests = new List<Vector3>(ua.Concat(ub));
			foreach (Vector3 x in ua) foreach (Vector3 y in ub) tests.Add(Vector3.Cross(x, y));
			foreach (Vector3 axis in tests)
			{
				if (axis.sqrMagnitude < 1e-8f) continue;
				float ra = 0, rb = 0;
				for (int i = 0; i < 3; i++) { ra += ea[i] * Math.Abs(Vector3.Dot(ua[i], axis)); rb += eb[i] * Math.Abs(Vector3.Dot(ub[i], axis)); }
				if (Math.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
			}
			return true;
		}

		static Vector3[] Axes(BoxCollider c) { return new[] { c.transform.right, c.transform.up, c.transform.forward }; }
	}

	public struct JointSpring { public float spring; }

	public struct WheelFrictionCurve { public float stiffness; }

	public struct WheelHit { public float sidewaysSlip; }

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public JointSpring suspensionSpring = new JointSpring { spring = 100 };
		public float motorTorque, brakeTorque, steerAngle;
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1 };

		// The ground is a collider below the wheel that is not part of the wheel's own vehicle.
		public bool isGrounded
		{
			get
			{
				Transform own = transform.root;
				return Physics.RaycastAll(transform.position, -transform.up, radius + suspensionDistance).Any(h => h.transform.root != own);
			}
		}

		public float rpm
		{
			get
			{
				if (!isGrounded) return 0;
				Rigidbody body = null;
				for (Transform t = transform; t != null && body == null; t = t.parent) body = t.GetComponent<Rigidbody>();
				return body == null ? 0 : Vector3.Dot(body.velocity, transform.forward) / (2 * Mathf.PI * radius) * 60f;
			}
		}

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			return isGrounded;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 centerOfMass;
		public float mass = 1;

		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force, ForceMode.Force); }

		void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Force) velocity += force / mass * Time.deltaTime;
			else if (mode == ForceMode.Acceleration) velocity += force * Time.deltaTime;
			else if (mode == ForceMode.Impulse) velocity += force / mass;
			else velocity += force;
		}
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> Active() { return Engine.SceneComponents<Collider>().Where(c => c.enabled && !(c is WheelCollider)); }

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			var ray = new Ray(origin, direction);
			var hits = new List<RaycastHit>();
			foreach (Collider c in Active())
				if (c.Cast(ray, out float d) && d <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d });
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			RaycastHit[] all = RaycastAll(origin, direction, maxDistance);
			hit = all.FirstOrDefault();
			return all.Length > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity); }

		// Moves each body by its velocity, then tells triggers about boxes that began to overlap.
		internal static void Step(float dt)
		{
			foreach (Rigidbody b in Engine.SceneComponents<Rigidbody>()) b.transform.position += b.velocity * dt;
			List<Collider> all = Active().ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Collider t in all.Where(c => c.isTrigger))
				foreach (Collider o in all)
					if (o != t && !now.Contains((o, t)) && t.Overlaps(o))
					{
						now.Add((t, o));
						if (touching.Contains((t, o))) continue;
						Engine.SendToObject(t.gameObject, "OnTriggerEnter", o);
						Engine.SendToObject(o.gameObject, "OnTriggerEnter", t);
					}
			touching = now;
		}
	}
}
