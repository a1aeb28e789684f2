/*
 * Folds two beams like a scissor so their span matches the distance from wheel to holder. The
 * distance over twice the lower beam's local x offset gives a sine. The parent takes that angle
 * and the lower beam takes 180 minus twice it.
 */
using UnityEngine;

[System.Serializable]
public class beam : MonoBehaviour {

	public Transform lowerBeam;
	public Transform wheel;
	private float dist;
	private float alpha;
	public Transform beamholder;

	// Use this for initialization
	void  Start (){
	
	}
	
	// Update is called once per frame
	void  Update () {
		dist = Vector3.Distance(wheel.position, beamholder.position);
		alpha = (Mathf.Asin(dist/(-2*lowerBeam.localPosition.x)))/Mathf.PI*180;
		transform.localRotation = Quaternion.Euler(0,270,alpha);
		lowerBeam.localRotation = Quaternion.Euler(0,0,180-2*alpha);

	}
}
