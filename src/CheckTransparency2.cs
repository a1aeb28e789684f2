/*
 * Swaps materials on tagged objects that stand between the camera and the player's car. Start
 * caches up to ten objects for each tag in triggerTags, and each frame a ray is cast from camera
 * to car. A tag found among the hits gets toMaterials[i] on its cached objects, while a
 * non-matching hit gives fromMaterials[i]; the three arrays match by index.
 */
using UnityEngine;

public class CheckTransparency2 : MonoBehaviour {
public InitLevel theInitLevelScript;

public Material [] fromMaterials;
public Material [] toMaterials;
public string [] triggerTags;


private Transform carObj1;
public Transform cameraObj;
private float alphaTimer = 10.0f; 

private Vector3 direction1;

private RaycastHit[] hits1;

private bool[] setTransparent;

private GameObject[,] matChangeObjs;

public void Start () {
	carObj1 = theInitLevelScript.newCar.transform;
	setTransparent = new bool[triggerTags.Length];
	matChangeObjs = new GameObject[triggerTags.Length,10]; 
	
	for (int i = 0; i < triggerTags.Length; i++){
		GameObject[] getGameObjects = GameObject.FindGameObjectsWithTag(triggerTags[i]);
		// Each row holds ten objects, so a tag with more is left uncached and only reported.
		if (getGameObjects.Length < 11){
			for (int i2 = 0; i2 < getGameObjects.Length; i2++){
				matChangeObjs[i,i2] = getGameObjects[i2];
			}
		}
		else print ("check trigger tag list length");
	}
}

public void Update () {
	direction1 = carObj1.position - cameraObj.position;
	hits1 = Physics.RaycastAll (cameraObj.position, direction1, Vector3.Magnitude(direction1));
		
	for (int i = 0; i < triggerTags.Length ; i++){
		setTransparent[i] = false;
		// With no hits at all, neither branch runs and the objects keep the material they last
		// got.
		foreach (RaycastHit hit1 in hits1){
			if (hit1.collider.gameObject.tag ==  triggerTags[i] && 
				hit1.distance < Vector3.Magnitude(direction1)){
				setTransparent[i] = true;
				for (int i3 = 0; i3 < 10; i3++){
					if (matChangeObjs[i,i3] != null)matChangeObjs[i,i3].renderer.material = toMaterials[i];
				}
				break;
			}
			else {
				for (int i4 = 0; i4 < 10; i4++){
					if (matChangeObjs[i,i4] != null)matChangeObjs[i,i4].renderer.material = fromMaterials[i];
				}
			}
		}
	}
}
}
