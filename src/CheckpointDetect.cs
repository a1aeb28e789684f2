/*
 * Trigger on each spawned checkpoint: a collider tagged checkpointCollider claims its reward
 * through CheckPoint.Add and respawns the set without this id.
 */
using UnityEngine;

public class CheckpointDetect : MonoBehaviour{
public CheckPoint theCheckPointScript;
public checkpointType currentType;
public int id;


public void Start () {

}

public void Update () {

}

public void OnTriggerEnter(Collider collider) {
	if (collider.transform.tag == "checkpointCollider") {
		theCheckPointScript.Add((int)currentType);
		theCheckPointScript.SetCheckPoints(id);
	}
}

}
