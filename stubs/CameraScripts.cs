// Stand-ins for the engine's two stock camera scripts: SmoothFollow eases its object to a point
// behind and above the target and faces it; SmoothLookAt eases its rotation to face the target.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10;
	public float height = 5;
	public float damping = 3;

	void LateUpdate()
	{
		if (!target) return;
		Vector3 behind = target.position - target.forward * distance + Vector3.up * height;
		transform.position = Vector3.Lerp(transform.position, behind, damping * Time.deltaTime);
		transform.LookAt(target);
	}
}

public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	public float damping = 6;

	void LateUpdate()
	{
		if (!target) return;
		Vector3 wanted = (target.position - transform.position).normalized;
		transform.rotation = Quaternion.LookRotation(Vector3.Lerp(transform.forward, wanted, damping * Time.deltaTime), Vector3.up);
	}
}
