using UnityEngine;

public class VSensor : MonoBehaviour {

	private RaycastHit vHit;

	private float distance = 10;	//length (downwards) of the sensor
	private float interval = 0.1f;	//loop interval of this sensor object
	private Vector3 lastPosition = Vector3.zero;
	private Vector3 currentPosition = Vector3.zero;
	private float timer;
	private float dist;
	private float currentSpeed;
	private bool grounded;	//the ray hit the ground in the last measuring frame
	
	public Transform carObj;
	
	public void Start () {

	}

	public void Update () {
			
		if(timer < interval)	//Loop is NOT restarting the calculation.
		{
			timer += Time.deltaTime;
				if (Physics.Raycast(transform.position, -transform.up, out vHit, distance))
				{
					// Distance counts only between two hits in a row, so the first hit is not
					// measured from the zero vector nor one after a miss from a stale point.
					lastPosition = currentPosition;
					currentPosition = vHit.point;
					if (grounded) dist += Vector3.Magnitude(currentPosition - lastPosition);
					grounded = true;
				}
				else grounded = false;
		}
		else		//Loop is restarting the calculation every (default: 0.1) seconds.
		{
			// Distance in metres over the time it was gathered in seconds gives m/s, and 3.6
			// converts that to km/h. For example, 2 m in 0.1 s is 72 km/h. The first hit after the
			// last restart also measured that restart frame, taken as long as this one.
			currentSpeed = 3.6f*dist/(timer + Time.deltaTime);
			
			// This prints the ground-based speed next to the rigidbody speed for comparison.
			print(currentSpeed.ToString("000")+"    "+(3.6f*Vector3.Magnitude(carObj.rigidbody.velocity)).ToString("000"));
			timer = 0;
			dist = 0;
		}
	}
}
