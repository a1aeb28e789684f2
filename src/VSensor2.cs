/*
 * Projects the rigidbody's velocity onto the local axis chosen by dir, converts the result to
 * local coordinates, and stores its signed component along that axis in currentSpeed every frame.
 */
using UnityEngine;

public class VSensor2 : MonoBehaviour {

	public direction dir;
	
	private Vector3 vCurrent;
	private Vector3 pointer;
	
	public float currentSpeed;
	
	public void Start () {

	}

	public void Update () {
		
		if(dir == direction.x) pointer = transform.right;
		else if(dir == direction.y) pointer = transform.up;
		else if(dir == direction.z) pointer = transform.forward;
		
		vCurrent = Vector3.Project(rigidbody.velocity, pointer);
		vCurrent = transform.InverseTransformDirection(vCurrent); //local coordinates
		
		if(dir == direction.x) currentSpeed = vCurrent.x;
		else if(dir == direction.y) currentSpeed = vCurrent.y;
		else if(dir == direction.z) currentSpeed = vCurrent.z;


	}
}
