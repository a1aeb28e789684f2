/*
 * Builds a ring of map previews around the world origin and lets the player turn the camera
 * between them with two on-screen arrow buttons. Start picks which maps to show from the saved
 * car's row of selectableMapsArray. Update eases the camera toward the angle that the arrows set,
 * and OnGUI moves that angle by one slot. Clicking a map's box saves its index and loads scene 0.
 */
using UnityEngine;

public class MapPicker : MonoBehaviour
{	
	public GUISkin guiSkin;
	public Font[] fonts;
	public GUIStyle buttonStyle;
	
	public Texture arrowLeft;
	public Texture arrowRight;
	
	Rect leftRect;
	Rect rightRect;
	float screenW, screenH;
	
	public Transform cameraHolder;
	public int maps;
	float anglePos;
	
	public GameObject[] mapPrefabArray;	
	public Transform mapSpawn;
	public GameObject boxPrefab;
	
	RaycastHit hit;
	Ray ray;
	float rotatorAngle;
	/// <summary>
	/// Each row is a car index and each column a map index; a 1 offers that map for that car. Start
	/// reads row carID for every prefab, so carID must be 0 to 3 and mapPrefabArray may hold at
	/// most five entries.
	/// </summary>
	public int[][] selectableMapsArray = new int[][] 
	{
		new int[] {  1, 1, 1, 1, 0 },
		new int[] {  1, 1, 0, 1, 0 },
		new int[] {  0, 0, 1, 1, 0 },
		new int[] {  1, 1, 0, 1, 1 }
	}; // matrix 4 x 5
	int carID;
	
	void Start()
	{
		maps = 0;
		carID = Global.LoadCarID();
		
		
		if(carID != -1)
		{
			// The count comes first because the spacing of 360/maps below needs the final total.
			// For example, car 1 offers maps 0, 1 and 3, so maps is 3 and they sit 120 degrees
			// apart, with boxes locked to 0, 1 and 3 rather than to ring positions.
			for(int i = 0; i < mapPrefabArray.Length; i++)
			{
				if(selectableMapsArray[carID][i] == 1)
					maps++;
			}
			
			for(int i = 0; i < mapPrefabArray.Length; i++)
			{
				if(selectableMapsArray[carID][i] == 1)
				{
					Instantiate(mapPrefabArray[i], mapSpawn.position, mapSpawn.rotation);
					GameObject go = (GameObject) Instantiate(boxPrefab, mapSpawn.position, mapSpawn.rotation);
					go.GetComponent<PickerBox>().LockNumber(i);
					
					mapSpawn.RotateAround(Vector3.zero, Vector3.up, 360.0f / maps);
				}
			}
		}
		else
		{
			maps = mapPrefabArray.Length;
			
			for(int i = 0; i < mapPrefabArray.Length; i++)
			{
				Instantiate(mapPrefabArray[i], mapSpawn.position, mapSpawn.rotation);
				GameObject go = (GameObject) Instantiate(boxPrefab, mapSpawn.position, mapSpawn.rotation);
				go.GetComponent<PickerBox>().LockNumber(i);
				
				mapSpawn.RotateAround(Vector3.zero, Vector3.up, 360.0f / maps);
			}
		}
		
		screenW = Screen.width;
		screenH = Screen.height;
		
		leftRect = new Rect(0, 0, 0.15f * screenW, 0.075f * screenW);
		rightRect = new Rect(0.85f * screenW, 0.0f, 0.15f * screenW, 0.075f * screenW);
		
		// fonts needs an entry for every value GetResolutionType returns when cast to an index.
		Font fontType = fonts[(int)DisplayMetricsUtil.GetResolutionType()];
		guiSkin.font = fontType;
	}
	
	
	void Update()
	{
		// anglePos is never wrapped and keeps growing with each arrow press; only the applied
		// camera angle is reduced modulo 360.
		rotatorAngle = Mathf.Lerp(rotatorAngle, anglePos, Time.deltaTime);
		Vector3 cameraAngles = cameraHolder.localEulerAngles;
		cameraAngles.y = rotatorAngle % 360.0f;
		cameraHolder.localEulerAngles = cameraAngles;
		
		if(Input.GetMouseButtonDown(0))
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if(Physics.Raycast(ray, out hit))
			{
				string hitTag = hit.transform.tag;
				
				if(hitTag == "carPicker")
				{
					Global.SaveMapID(hit.transform.GetComponent<PickerBox>().UnLockNumber());
					Application.LoadLevel(0);
				}
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel(0);
		}
	}
	
	
	void OnGUI()
	{
		GUI.skin = guiSkin;
		
		if(GUI.Button(leftRect, arrowLeft, buttonStyle))
		{
			anglePos -= 360.0f / maps;
		}
		
		if(GUI.Button(rightRect, arrowRight, buttonStyle))
		{
			anglePos += 360.0f / maps;
		}
	}
}
