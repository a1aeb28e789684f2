/*
 * Animates a four-wheel suspension rig from its WheelColliders. Start measures the front track
 * width and the two link lengths once. Update then casts a ray down from each wheel to find how
 * far each suspension hangs. It turns each axle pair's mean and difference into pitch and roll
 * angles, eases those toward their targets and writes them into the axle transforms. Finally it
 * aims dampers and rods at their mounts. Start must run first, because Update divides by the
 * values it measures.
 */
using UnityEngine;

[System.Serializable]
public class WheelPosBigFoot : MonoBehaviour {

	public WheelCollider rrCollider;
	public WheelCollider rlCollider;
	public WheelCollider frCollider;
	public WheelCollider flCollider;
	
	private RaycastHit hitVorneLinks;
	private RaycastHit hitVorneRechts;
	private RaycastHit hitHintenLinks;
	private RaycastHit hitHintenRechts;
	
	public float frDist;
	public float flDist;
	public float rrDist;
	public float rlDist;
	private float fmDist;
	private float rmDist;
	
	public float spurweite;
	public float fLinkLength;
	public float rLinkLength;
	private float betaMax;
	
	private float springValue;
	
	public Transform fAxle;
	public Transform rAxle;
	public Transform frontAufhaengung;
	public Transform rearAufhaengung;
	
	private float fAlpha;
	private float fBeta;
	
	private float rAlpha;
	private float rBeta;
	
	public float dampFactor;
	
	public Transform rrDamper0;
	public Transform rlDamper0;
	public Transform frDamper0;
	public Transform flDamper0;
	
	public Transform rrDamper1;
	public Transform rlDamper1;
	public Transform frDamper1;
	public Transform flDamper1;
	
	public Transform rrRod0;
	public Transform rlRod0;
	public Transform frRod0;
	public Transform flRod0;

	// Use this for initialization
	void  Start (){
		// Distance between the front wheel centres, used as the lever arm for roll at both axles.
		// It must be nonzero, since Update divides by it.
		spurweite = Vector3.Magnitude(frCollider.transform.position-flCollider.transform.position);
		// Link length is the axle's local z offset from its parent. Update divides by it inside
		// Asin, so it must be nonzero.
		fLinkLength = Mathf.Abs(fAxle.transform.localPosition.z);
		rLinkLength = Mathf.Abs(rAxle.transform.localPosition.z);
		// Roll in degrees for the largest possible left-right difference. For example,
		// suspensionDistance 0.3 over a track of 1.5 gives atan(0.2), about 11.3 degrees.
		betaMax = 180*Mathf.Atan(flCollider.suspensionDistance/spurweite)/Mathf.PI;
		springValue = flCollider.suspensionSpring.spring;
	}
	
	// Update is called once per frame
	void  Update (){
		// Extension is the ground gap below the wheel: hit distance minus radius, or 0 if the hit
		// is inside the radius. The ray only reaches radius plus suspensionDistance, so the gap
		// stays within 0..suspensionDistance. For example, radius 0.5 and a hit at 0.7 give 0.2.
		// Airborne or missed rays count as fully extended.
		if(flCollider.isGrounded && Physics.Raycast(flCollider.transform.position, -flCollider.transform.up, out hitVorneLinks, flCollider.radius+flCollider.suspensionDistance)){
			if(hitVorneLinks.distance>flCollider.radius){
				flDist = hitVorneLinks.distance-flCollider.radius;
			}
			else {
				flDist = 0;
			}
		}
		else{
			flDist = flCollider.suspensionDistance;
		}
		
		if(frCollider.isGrounded && Physics.Raycast(frCollider.transform.position, -frCollider.transform.up, out hitVorneRechts, frCollider.radius+frCollider.suspensionDistance)){
			if(hitVorneRechts.distance>frCollider.radius){
				frDist = hitVorneRechts.distance-frCollider.radius;
			}
			else {
				frDist = 0;
			}
		}
		else{
			frDist = frCollider.suspensionDistance;
		}
		
		if(rlCollider.isGrounded && Physics.Raycast(rlCollider.transform.position, -rlCollider.transform.up, out hitHintenLinks, rlCollider.radius+rlCollider.suspensionDistance)){
			if(hitHintenLinks.distance>rlCollider.radius){
				rlDist = hitHintenLinks.distance-rlCollider.radius;
			}
			else {
				rlDist = 0;
			}
		}
		else{
			rlDist = rlCollider.suspensionDistance;
		}
		
		if(rrCollider.isGrounded && Physics.Raycast(rrCollider.transform.position, -rrCollider.transform.up, out hitHintenRechts, rrCollider.radius+rrCollider.suspensionDistance)){
			if(hitHintenRechts.distance>rrCollider.radius){
				rrDist = hitHintenRechts.distance-rrCollider.radius;
			}
			else {
				rrDist = 0;
			}
		}
		else{
			rrDist = rrCollider.suspensionDistance;
		}
		
		// Pitch comes from Asin(mean extension / link length) and roll from Atan(left minus right
		// / track), both in degrees. For example, flDist 0.2, frDist 0 and track 1.5 give a roll
		// target of about 7.6 degrees. Each angle moves toward its target by deltaTime*dampFactor
		// per frame, so a larger dampFactor follows faster.
		fmDist = (flDist+frDist)/2;
		fBeta = Mathf.Lerp(fBeta, 180*Mathf.Atan((flDist-frDist)/spurweite)/Mathf.PI, Time.deltaTime*dampFactor);
		fAlpha = Mathf.Lerp(fAlpha, 180*Mathf.Asin(fmDist/fLinkLength)/Mathf.PI, Time.deltaTime*dampFactor);
		
		rmDist =(rlDist+rrDist)/2;
		rBeta = Mathf.Lerp(rBeta, 180*Mathf.Atan((rlDist-rrDist)/spurweite)/Mathf.PI, Time.deltaTime*dampFactor);
		rAlpha = Mathf.Lerp(rAlpha,180*Mathf.Asin(rmDist/rLinkLength)/Mathf.PI,Time.deltaTime*dampFactor);
		
		frontAufhaengung.localRotation = Quaternion.Euler(fAlpha,0,0);
		fAxle.localRotation = Quaternion.Euler(0,0,fBeta);
		
		// The rear pitch takes the opposite sign from the front, so both arms swing in mirrored
		// directions for the same extension.
		rearAufhaengung.localRotation = Quaternion.Euler(-rAlpha,0,0);
		rAxle.localRotation = Quaternion.Euler(0,0,rBeta);
		
		// The two ends of each damper aim at each other, with the body's forward as the up hint,
		// so the damper stays a straight line between its moving mounts. The rods aim at the upper
		// end afterwards.
		rrDamper0.LookAt(rrDamper1, transform.forward);
		rrDamper1.LookAt(rrDamper0, transform.forward);
		rlDamper0.LookAt(rlDamper1, transform.forward);
		rlDamper1.LookAt(rlDamper0, transform.forward);
		frDamper0.LookAt(frDamper1, transform.forward);
		frDamper1.LookAt(frDamper0, transform.forward);
		flDamper0.LookAt(flDamper1, transform.forward);
		flDamper1.LookAt(flDamper0, transform.forward);
		
		rrRod0.LookAt(rrDamper1);
		rlRod0.LookAt(rlDamper1);
		frRod0.LookAt(frDamper1);
		flRod0.LookAt(flDamper1);
		
	}
	
}
