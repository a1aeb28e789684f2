/*
 * Follows the car while keeping the camera within a box of allowed offsets. Each frame it measures
 * the offset on each axis and moves that axis's target only when the offset leaves its band. It
 * then eases toward the targets and turns to look at the car. Start seeds the targets with the
 * starting position, so the camera holds still until the first correction.
 */
using UnityEngine;

[System.Serializable]
public class cameraController : MonoBehaviour {
    public Transform carObject;
    public float distance;
    private float Z_minDistance = 39;
    private float Z_maxDistance = 40;
    private float X_maxDistance = 4;
    private float Y_minDistance = 20;
    private float Y_maxDistance = 25;
    public float Z_currentDistance;
    public float X_currentDistance;
    public float Y_currentDistance;
    public float Z_targetPos;
    public float X_targetPos;
    public float Y_targetPos;

	// Use this for initialization
	void Start () {
        Z_targetPos = transform.position.z;
        X_targetPos = transform.position.x;
        Y_targetPos = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
        Z_currentDistance = carObject.position.z - transform.position.z;
        X_currentDistance = transform.position.x - carObject.position.x;
        Y_currentDistance = transform.position.y - carObject.position.y;

        // The z offset is kept within 39..40. If the car is 45 ahead, the target becomes car.z -
        // 40; if it is 30 ahead, car.z - 39. Inside the band the target stays put.
        if (Z_currentDistance >= Z_minDistance)
        {
            if (Z_currentDistance <= Z_maxDistance)
            {

            }
            else
            {
                Z_targetPos = carObject.position.z - Z_maxDistance;
            }
        }
        else
        {
            Z_targetPos = carObject.position.z - Z_minDistance;
        }

        if (Mathf.Abs(X_currentDistance) <= X_maxDistance)
        {

        }
        else
        {
            // The sideways offset is clamped to 4 on whichever side the camera already sits.
            X_targetPos = carObject.position.x + Mathf.Sign(X_currentDistance) * X_maxDistance;
        }

        // The height above the car is kept within 20..25 in the same way as z.
        if (Y_currentDistance >= Y_minDistance)
        {
            if (Y_currentDistance <= Y_maxDistance)
            {

            }
            else
            {
                Y_targetPos = carObject.position.y + Y_maxDistance;
            }
        }
        else
        {
            Y_targetPos = carObject.position.y + Y_minDistance;
        }

        Vector3 position = transform.position;
        // Each axis eases at rate 3 per second, so the camera lags behind quick car motion.
        position.z = Mathf.Lerp(position.z, Z_targetPos, Time.deltaTime * 3);
        position.x = Mathf.Lerp(position.x, X_targetPos, Time.deltaTime * 3);
        position.y = Mathf.Lerp(position.y, Y_targetPos, Time.deltaTime * 3);
        transform.position = position;
        transform.LookAt(carObject);
	}
}
