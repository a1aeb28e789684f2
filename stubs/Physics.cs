// Stand-in for the game engine's physics (UnityEngine): box colliders, raycasts, triggers, plain
// rigidbodies that move by their velocity (no gravity, no contact forces) and wheel colliders
// that find the ground with a ray. Written from what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }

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

		internal virtual bool Cast(Ray ray, out float distance)
		{
			distance = 0;
			return false;
		}
		internal virtual bool Overlaps(Collider other) { return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;

		// A box of size 1, 1, 1 shaped by the transform's scale.
		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		Vector3 HalfExtents
		{
			get
			{
				Vector3 scale = transform.lossyScale * 0.5f;
				return new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z));
			}
		}

		// Slab test in the box's own axes; a ray that starts inside the box does not hit it.
		internal override bool Cast(Ray ray, out float distance)
		{
			distance = 0;
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			Vector3 origin = inverse * (ray.origin - WorldCenter), direction = inverse * ray.direction, half = HalfExtents;
			float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(direction[i]) < 1e-9f)
				{
					if (Math.Abs(origin[i]) > half[i]) return false;
					continue;
				}
				float near = (-half[i] - origin[i]) / direction[i], far = (half[i] - origin[i]) / direction[i];
				enter = Math.Max(enter, Math.Min(near, far));
				leave = Math.Min(leave, Math.Max(near, far));
			}
			if (leave < enter || enter < 0) return false;
			distance = enter;
			return true;
		}

		// Separating-axis test of two oriented boxes.
		internal override bool Overlaps(Collider other)
		{
			if (!(other is BoxCollider box)) return false;
			Vector3[] ownAxes = Axes(this), otherAxes = Axes(box);
			Vector3 ownHalf = HalfExtents, otherHalf = box.HalfExtents, between = box.WorldCenter - WorldCenter;
			var tests = new List<Vector3>(ownAxes.Concat(otherAxes));
			foreach (Vector3 ownAxis in ownAxes)
				foreach (Vector3 otherAxis in otherAxes) tests.Add(Vector3.Cross(ownAxis, otherAxis));
			foreach (Vector3 axis in tests)
			{
				if (axis.sqrMagnitude < 1e-8f) continue;
				float ownReach = 0, otherReach = 0;
				for (int i = 0; i < 3; i++)
				{
					ownReach += ownHalf[i] * Math.Abs(Vector3.Dot(ownAxes[i], axis));
					otherReach += otherHalf[i] * Math.Abs(Vector3.Dot(otherAxes[i], axis));
				}
				if (Math.Abs(Vector3.Dot(between, axis)) > ownReach + otherReach) return false;
			}
			return true;
		}

		static Vector3[] Axes(BoxCollider box) { return new[] { box.transform.right, box.transform.up, box.transform.forward }; }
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
				return Physics.RaycastAll(transform.position, -transform.up, radius + suspensionDistance).Any(hit => hit.transform.root != own);
			}
		}

		public float rpm { get { return isGrounded ? Vector3.Dot(BodyVelocity, transform.forward) / (2 * Mathf.PI * radius) * 60f : 0; } }

		// The velocity of the vehicle's body, the first rigidbody up from the wheel.
		Vector3 BodyVelocity
		{
			get
			{
				Rigidbody body = null;
				for (Transform part = transform; part != null && body == null; part = part.parent) body = part.GetComponent<Rigidbody>();
				return body == null ? Vector3.zero : body.velocity;
			}
		}

		// The slip is the body's speed across the wheel, along the wheel's right.
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit { sidewaysSlip = Vector3.Dot(BodyVelocity, transform.right) };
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

		void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.deltaTime; }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> Active() { return Engine.SceneComponents<Collider>().Where(collider => collider.enabled && !(collider is WheelCollider)); }

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			var ray = new Ray(origin, direction);
			var hits = new List<RaycastHit>();
			foreach (Collider collider in Active())
				if (collider.Cast(ray, out float distance) && distance <= maxDistance)
					hits.Add(new RaycastHit { collider = collider, distance = distance, point = ray.origin + ray.direction * distance });
			return hits.OrderBy(hit => hit.distance).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			RaycastHit[] all = RaycastAll(origin, direction, maxDistance);
			hit = all.FirstOrDefault();
			return all.Length > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity); }

		// Moves each body by its velocity, then tells triggers about boxes that began to overlap.
		internal static void Step(float seconds)
		{
			foreach (Rigidbody body in Engine.SceneComponents<Rigidbody>()) body.transform.position += body.velocity * seconds;
			List<Collider> all = Active().ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Collider trigger in all.Where(collider => collider.isTrigger))
				foreach (Collider other in all)
					if (other != trigger && !now.Contains((other, trigger)) && trigger.Overlaps(other))
					{
						now.Add((trigger, other));
						if (touching.Contains((trigger, other))) continue;
						Engine.SendToObject(trigger.gameObject, "OnTriggerEnter", other);
						Engine.SendToObject(other.gameObject, "OnTriggerEnter", trigger);
					}
			touching = now;
		}
	}
}
