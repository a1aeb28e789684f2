/*
 * Fades scenery that blocks the camera's view of either of two cars. Each frame it casts rays from
 * the camera to both cars and marks each colliderArray entry whose tag shows up among the hits.
 * The next frame swaps marked entries to matTransparent and unmarked ones back to matDiffuse, and
 * eases the shared transparent material's alpha. The marks are set at the end of Update, so swaps
 * trail the rays by one frame.
 */
using UnityEngine;

public class CheckTransparency : MonoBehaviour {
public Transform carObj1;
public Transform carObj2;
public Transform cameraObj;
public GameObject [] colliderArray;
public GameObject [] blendArray_0;


private float visible = 1.0f;
private float transparent = 0.1f;

/// <summary>
/// Alpha target per entry; only entry 0's target drives the shared material.
/// </summary>
private float[] posArray;
private RaycastHit[] hits1;
private RaycastHit[] hits2;

private Vector3 direction1;
private Vector3 direction2;

public bool[] setTransparent;

public Material matDiffuse;
public Material matTransparent;
public float alphaTimer;

public bool switchTransparency = true;
public bool switchDiffuse;

public void Start () {
	posArray = new float[colliderArray.Length];
	setTransparent = new bool[colliderArray.Length];
	
	for (int i = 0; i < colliderArray.Length; i++){
		posArray[i] = visible;
		setTransparent[i] = false;
	}
}

public void Update () {
	if (alphaTimer < 1) alphaTimer += Time.deltaTime;
	
	Color color = matTransparent.color;
	// alphaTimer stops growing once it reaches 1, so each frame moves the alpha at most a tenth of
	// the way to its target; a swap restarts it at 0 for a slower start.
	color.a = Mathf.Lerp(matTransparent.color.a, posArray[0], alphaTimer/10);
	matTransparent.color = color;
	
	for (int i = 0; i < colliderArray.Length; i++){
		// Each entry's own material tells which swap is due, so each direction of swap happens once
		// per state change of that entry and not every frame.
		if (setTransparent[i] && colliderArray[i].renderer.sharedMaterial != matTransparent){
			switchTransparency = false;
			colliderArray[i].renderer.sharedMaterial = matTransparent;	
			switchDiffuse = true;
			alphaTimer = 0;
			print("matTransparent");
		}
		
		else if (!setTransparent[i] && colliderArray[i].renderer.sharedMaterial == matTransparent){
			switchDiffuse = false;
			colliderArray[i].renderer.sharedMaterial = matDiffuse;
			switchTransparency = true;
			alphaTimer = 0;
			
			print("matDiffuse");
		}
		
		// While entry 0 is marked, the blendArray_0 renderers are hidden as well.
		if (i == 0){
			for (int a = 0; a < blendArray_0.Length; a++){
				if(setTransparent[i]) blendArray_0[a].renderer.enabled = false;
				else blendArray_0[a].renderer.enabled = true;
			}
		}
	}
	
	direction1 = carObj1.position - cameraObj.position;
	direction2 = carObj2.position - cameraObj.position;

	hits1 = Physics.RaycastAll (cameraObj.position, direction1, Vector3.Magnitude(direction1));
	hits2 = Physics.RaycastAll (cameraObj.position, direction2, Vector3.Magnitude(direction2));
		
	// An entry is marked if either ray hit an object with its tag; the second ray is only checked
	// when the first found none.
	for (int i2 = 0; i2 < colliderArray.Length ; i2++){
		setTransparent[i2] = false;
		foreach (RaycastHit hit1 in hits1){
			if (hit1.collider.gameObject.tag ==  colliderArray[i2].tag && 
				hit1.distance < Vector3.Magnitude(direction1)){
				setTransparent[i2] = true;
				break;
			}
			else setTransparent[i2] = false;
		}
		
		if (setTransparent[i2] == false){
			foreach (RaycastHit hit2 in hits2){
				if (hit2.collider.gameObject.tag ==  colliderArray[i2].tag && 
				hit2.distance < Vector3.Magnitude(direction2)){
					setTransparent[i2] = true;
					break;
					}
			}
		}
	}
	
	for (int i2 = 0; i2 < colliderArray.Length ; i2++){
		if (setTransparent[i2]) posArray[i2] = transparent;
		else if (!setTransparent[i2]) posArray[i2] = visible;
	}
}
}
