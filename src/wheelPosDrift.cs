using System;
using UnityEngine;

[Serializable]
public class wheelPosDrift : MonoBehaviour
{
	public WheelCollider rrCollider;

	public WheelCollider rlCollider;

	public WheelCollider frCollider;

	public WheelCollider flCollider;

	private RaycastHit hitVorneLinks;

	private RaycastHit hitVorneRechts;

	private RaycastHit hitHintenLinks;

	private RaycastHit hitHintenRechts;

	public Transform flWheelKpl;

	public Transform frWheelKpl;

	public Transform rlWheel;

	public Transform rrWheel;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		// Each frame, every visual wheel is placed along its collider's down axis, and all eight
		// wheel and collider references must be assigned. The ray length, radius plus
		// suspensionDistance, reaches the lowest point the wheel's bottom can sit: radius 0.4 with
		// suspension 0.3 casts 0.7.
		if (flCollider.isGrounded && Physics.Raycast(flCollider.transform.position, -flCollider.transform.up, out hitVorneLinks, flCollider.radius + flCollider.suspensionDistance))
		{
			// When the ground is farther than one radius, the wheel centre sits one radius above
			// the hit point. A hit at 0.6 with radius 0.4 puts the centre 0.2 below the collider
			// origin.
			if (!(hitVorneLinks.distance <= flCollider.radius))
			{
				flWheelKpl.position = hitVorneLinks.point + flCollider.transform.up * flCollider.radius;
			}
			else
			{
				// Ground within one radius means the suspension is fully compressed, so the wheel
				// stays at the collider origin.
				flWheelKpl.position = flCollider.transform.position;
			}
		}
		else
		{
			// If the collider is not grounded or the ray misses, the wheel hangs at full
			// suspension extension below the origin.
			flWheelKpl.position = flCollider.transform.position - flCollider.transform.up * flCollider.suspensionDistance;
		}
		// The same three cases repeat for the front right, rear left and rear right wheels, each
		// with its own hit field.
		if (frCollider.isGrounded && Physics.Raycast(frCollider.transform.position, -frCollider.transform.up, out hitVorneRechts, frCollider.radius + frCollider.suspensionDistance))
		{
			if (!(hitVorneRechts.distance <= frCollider.radius))
			{
				frWheelKpl.position = hitVorneRechts.point + frCollider.transform.up * frCollider.radius;
			}
			else
			{
				frWheelKpl.position = frCollider.transform.position;
			}
		}
		else
		{
			frWheelKpl.position = frCollider.transform.position - frCollider.transform.up * frCollider.suspensionDistance;
		}
		if (rlCollider.isGrounded && Physics.Raycast(rlCollider.transform.position, -rlCollider.transform.up, out hitHintenLinks, rlCollider.radius + rlCollider.suspensionDistance))
		{
			if (!(hitHintenLinks.distance <= rlCollider.radius))
			{
				rlWheel.position = hitHintenLinks.point + rlCollider.transform.up * rlCollider.radius;
			}
			else
			{
				rlWheel.position = rlCollider.transform.position;
			}
		}
		else
		{
			rlWheel.position = rlCollider.transform.position - rlCollider.transform.up * rlCollider.suspensionDistance;
		}
		if (rrCollider.isGrounded && Physics.Raycast(rrCollider.transform.position, -rrCollider.transform.up, out hitHintenRechts, rrCollider.radius + rrCollider.suspensionDistance))
		{
			if (!(hitHintenRechts.distance <= rrCollider.radius))
			{
				rrWheel.position = hitHintenRechts.point + rrCollider.transform.up * rrCollider.radius;
			}
			else
			{
				rrWheel.position = rrCollider.transform.position;
			}
		}
		else
		{
			rrWheel.position = rrCollider.transform.position - rrCollider.transform.up * rrCollider.suspensionDistance;
		}
	}
}
