/*
 * Drives a double-link suspension rig each frame. Update casts a ray down from each WheelCollider
 * and converts the gap under the wheel into a link angle in degrees. It eases every angle toward
 * its target, then writes it into one Euler component of the wheel holder, wheel and both links
 * through the two helpers. Last, rod and damper aim at each other. The front-left corner uses the
 * opposite sign from the other three, so its formula and both fallback angles are negated.
 */
using UnityEngine;

[System.Serializable]
public class WheelPositions : MonoBehaviour {

	public WheelCollider flCollider;
	public WheelCollider frCollider;
	public WheelCollider rlCollider;
	public WheelCollider rrCollider;
	
	public Transform flWheelHolder;
	public Transform flWheel;
	public Transform frWheelHolder;
	public Transform frWheel;
	public Transform rlWheelHolder;
	public Transform rlWheel;
	public Transform rrWheelHolder;
	public Transform rrWheel;
	
	public RaycastHit hitVorneLinks;
	public RaycastHit hitVorneRechts;
	public RaycastHit hitHintenLinks;
	public RaycastHit hitHintenRechts;
	
	private float newAngleVorneLinks;
	private float newAngleVorneRechts;
	private float newAngleHintenLinks;
	private float newAngleHintenRechts;
	
	private float vorneLinks;
	private float vorneRechts;
	private float hintenLinks;
	private float hintenRechts;
	
	public Transform flUpperLink;
	public Transform flLowerLink;
	public Transform frUpperLink;
	public Transform frLowerLink;
	public Transform rlUpperLink;
	public Transform rlLowerLink;
	public Transform rrUpperLink;
	public Transform rrLowerLink;
	
	public Transform flDamper;
	public Transform flRod;
	public Transform frDamper;
	public Transform frRod;
	public Transform rlDamper;
	public Transform rlRod;
	public Transform rrDamper;
	public Transform rrRod;

	// Use this for initialization
	void  Start (){
	
	}
	
	// Update is called once per frame
	void  Update (){
	
		// The angle is asin((gap - 0.2) / 0.7), where the gap is hit distance minus radius. A gap
		// of 0.2 gives 0 degrees and a gap of 0.55 gives 30. The -16.6 fallback equals the
		// formula's value at a gap of 0, so the angle does not jump as the hit crosses the radius.
		if(flCollider.isGrounded && Physics.Raycast(flCollider.transform.position, -flCollider.transform.up, out hitVorneLinks, flCollider.radius+flCollider.suspensionDistance)){
			if (hitVorneLinks.distance>=flCollider.radius){
				vorneLinks = 180*Mathf.Asin((hitVorneLinks.distance-flCollider.radius-0.2f)/0.7f)/Mathf.PI;
			}
			else{
				vorneLinks = -16.6f;
			}
		}
		else{
			vorneLinks = 25.3f;
		}
		
		// The argument is negated here, so the same gap gives the opposite angle: a gap of 0.55
		// yields -30 degrees.
		if(frCollider.isGrounded && Physics.Raycast(frCollider.transform.position, -frCollider.transform.up, out hitVorneRechts, frCollider.radius+frCollider.suspensionDistance)){
			if (hitVorneRechts.distance>=frCollider.radius){
				vorneRechts = 180*Mathf.Asin((0.2f-hitVorneRechts.distance+frCollider.radius)/0.7f)/Mathf.PI;
			}
			else{
				vorneRechts = 16.6f;
			}
		}
		else{
			vorneRechts = -25.3f;
		}
		
		if(rlCollider.isGrounded && Physics.Raycast(rlCollider.transform.position, -rlCollider.transform.up, out hitHintenLinks, rlCollider.radius+rlCollider.suspensionDistance)){
			if (hitHintenLinks.distance>=rlCollider.radius){
				hintenLinks = 180*Mathf.Asin((0.2f-hitHintenLinks.distance+rlCollider.radius)/0.7f)/Mathf.PI;
			}
			else{
				hintenLinks = 16.6f;
			}
		}
		else{
			hintenLinks = -25.3f;
		}
		
		if(rrCollider.isGrounded && Physics.Raycast(rrCollider.transform.position, -rrCollider.transform.up, out hitHintenRechts, rrCollider.radius+rrCollider.suspensionDistance)){
			if (hitHintenRechts.distance>=rrCollider.radius){
				hintenRechts = 180*Mathf.Asin((0.2f-hitHintenRechts.distance+rrCollider.radius)/0.7f)/Mathf.PI;
			}
			else{
				hintenRechts = 16.6f;
			}
		}
		else{
			hintenRechts = -25.3f;
		}
		
		
		// Each angle eases at rate 12 per second. At 60 frames per second t is 0.2, so each frame
		// closes a fifth of the remaining gap.
		newAngleVorneLinks =  Mathf.Lerp(newAngleVorneLinks, vorneLinks, Time.deltaTime*12);
		newAngleVorneRechts =  Mathf.Lerp(newAngleVorneRechts, vorneRechts, Time.deltaTime*12);
		newAngleHintenLinks =  Mathf.Lerp(newAngleHintenLinks, hintenLinks, Time.deltaTime*12);
		newAngleHintenRechts =  Mathf.Lerp(newAngleHintenRechts, hintenRechts, Time.deltaTime*12);
		
		// The wheel counter-rotates against its holder by the same angle.
		SetLocalEulerZ(flWheelHolder, newAngleVorneLinks);
		SetLocalEulerZ(flWheel, -newAngleVorneLinks);
		
		SetLocalEulerZ(flLowerLink, newAngleVorneLinks);
		SetLocalEulerZ(flUpperLink, newAngleVorneLinks);
		
		// Rod and damper aim at each other only after the links have moved, so they follow this
		// frame's mount positions.
		flRod.LookAt(flDamper.position);
		flDamper.LookAt(flRod.position);
		
		
		
		SetLocalEulerZ(frWheelHolder, newAngleVorneRechts);
		SetLocalEulerZ(frWheel, -newAngleVorneRechts);
		
		SetLocalEulerZ(frLowerLink, newAngleVorneRechts);
		SetLocalEulerZ(frUpperLink, newAngleVorneRechts);
		
		frRod.LookAt(frDamper.position);
		frDamper.LookAt(frRod.position);
		
		
		
		// The rear-left holder and links take the negated angle. The rear wheels turn on local x
		// instead of z.
		SetLocalEulerZ(rlWheelHolder, -newAngleHintenLinks);
		SetLocalEulerX(rlWheel, newAngleHintenLinks);
		
		SetLocalEulerZ(rlLowerLink, -newAngleHintenLinks);
		SetLocalEulerZ(rlUpperLink, -newAngleHintenLinks);
		
		rlRod.LookAt(rlDamper.position);
		rlDamper.LookAt(rlRod.position);
		
		
		
		SetLocalEulerZ(rrWheelHolder, newAngleHintenRechts);
		SetLocalEulerX(rrWheel, newAngleHintenRechts);
		
		SetLocalEulerZ(rrLowerLink, newAngleHintenRechts);
		SetLocalEulerZ(rrUpperLink, newAngleHintenRechts);
		
		rrRod.LookAt(rrDamper.position);
		rrDamper.LookAt(rrRod.position);
	}
	
	/// <summary>
	/// Replaces one Euler component and writes back the other two as Unity reports them. Unity
	/// reports those components normalised to 0..360.
	/// </summary>
	private static void SetLocalEulerZ(Transform target, float angle){
		Vector3 angles = target.localEulerAngles;
		angles.z = angle;
		target.localEulerAngles = angles;
	}
	
	private static void SetLocalEulerX(Transform target, float angle){
		Vector3 angles = target.localEulerAngles;
		angles.x = angle;
		target.localEulerAngles = angles;
	}
}
