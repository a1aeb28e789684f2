/*
 * Places an orthographic camera and two UI groups once at startup, based on the screen's aspect
 * ratio. The camera is shifted right so the left edge of its view sits at world x = 0, and the
 * groups are set 20 units in from the left and right edges. The camera and both groups are moved
 * to y = -100.
 */
using System;

[System.Serializable]
public class CameraPosition : UnityEngine.MonoBehaviour
{
	private float screenW;
	
	private float screenH;
	
	private float yOffset = -100f;
	
	public UnityEngine.Transform leftGroup;
	
	public UnityEngine.Transform rightGroup;
	
	public virtual void Start()
	{
		this.screenW = UnityEngine.Screen.width;
		this.screenH = UnityEngine.Screen.height;
		UnityEngine.Vector3 position = this.transform.position;
		position.y = this.yOffset;
		this.transform.position = position;
		// An orthographic camera's half-width is orthographicSize * width / height; e.g. size 320
		// on a 960x640 screen gives x = 480.
		this.transform.position = new UnityEngine.Vector3(((UnityEngine.Camera)this.GetComponent(typeof(UnityEngine.Camera))).orthographicSize * this.screenW / this.screenH, this.transform.position.y, this.transform.position.z);
		this.leftGroup.position = new UnityEngine.Vector3(20f, this.leftGroup.position.y, this.leftGroup.position.z);
		this.leftGroup.position = new UnityEngine.Vector3(this.leftGroup.position.x, this.yOffset, this.leftGroup.position.z);
		// Full view width minus 20: with the numbers above, 960 - 20 = 940.
		this.rightGroup.position = new UnityEngine.Vector3(2 * ((UnityEngine.Camera)this.GetComponent(typeof(UnityEngine.Camera))).orthographicSize * this.screenW / this.screenH - 20f, this.rightGroup.position.y, this.rightGroup.position.z);
		this.rightGroup.position = new UnityEngine.Vector3(this.rightGroup.position.x, this.yOffset, this.rightGroup.position.z);
	}
	
	public virtual void Update()
	{
	}
}
