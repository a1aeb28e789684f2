/*
 * Lets the player pick a car or a map from a ring of models that the camera turns around. Start
 * filters the prefabs by a compatibility table and by player level, then spawns each one with a
 * PickerBox holding its index. After each spawn it orbits the spawn point by 360/count. The OnGUI
 * arrows shift a target angle that Update eases the camera toward. A click on a box saves the
 * chosen id through Global and loads scene 0.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Picker : MonoBehaviour
{
	public pickType typeToPick;

	public GUISkin guiSkin;

	public GUIStyle labelStyle;

	public Font[] fontArray;

	public GUIStyle buttonStyle;

	public Texture arrowLeft;

	public Texture arrowRight;

	public Texture exitTexture;

	public Transform cameraHolder;

	public int objects;

	public GameObject[] objectPrefabArray;

	public Transform objectSpawn;

	public GameObject boxPrefab;

	private RaycastHit hit;

	private Ray ray;

	private float rotatorAngle;

	/// <summary>
	/// Rows index cars and columns index maps, and 1 marks a car/map pair that can be combined. The
	/// car branch scans rows against the chosen map, and the map branch scans the chosen car's row.
	/// </summary>
	public int[][] selectableMapsArray = new int[5][]
	{
		new int[10] { 1, 1, 1, 1, 0, 1, 1, 1, 1, 1 },
		new int[10] { 1, 1, 0, 1, 0, 1, 1, 1, 1, 1 },
		new int[10] { 1, 1, 1, 1, 0, 1, 1, 1, 1, 1 },
		new int[10] { 1, 1, 0, 1, 1, 1, 1, 1, 1, 1 },
		new int[10] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }
	};

	/// <summary>
	/// Per-map requirements, stored with an offset of 318. Subtracting it gives required player
	/// level 1 for the first five maps, rising to 6 for the last.
	/// </summary>
	public int[] levelRequirements = new int[10] { 319, 319, 319, 319, 319, 320, 321, 322, 323, 324 };

	/// <summary>
	/// Per-car requirements, stored with an offset of 232. Subtracting it gives level 1 for the
	/// first four cars and level 8 for the last.
	/// </summary>
	public int[] carLevelRequirements = new int[5] { 233, 233, 233, 233, 240 };

	private Rect leftRect;

	private Rect rightRect;

	private Rect centerRect;

	private Rect loadingRect;

	private bool isLoadingText;

	private float screenW;

	private float screenH;

	private string levelInfoText = " ";

	private bool isLevelInfoText;

	private float anglePos;

	public void Start()
	{
		int playerLevel = Global.LoadPlayerLevel();
		// Items are counted before any spawning because each spawn turns by 360/objects. With 4
		// selectable items, the slots are 90 degrees apart.
		this.objects = 0;
		if (this.typeToPick == pickType.car)
		{
			int mapID = Global.LoadMapID();
			// A value of -1 from LoadMapID is handled by listing every car with no filter.
			if (mapID != -1)
			{
				for (int i = 0; i < this.objectPrefabArray.Length; i++)
				{
					// A car is listed when it can be combined with the chosen map and the chosen
					// map's level requirement is met. The requirement test uses mapID, not j, so
					// it gives the same result for every car.
					if (this.selectableMapsArray[i][mapID] == 1 && this.levelRequirements[mapID] - 318 <= playerLevel)
					{
						this.objects++;
					}
				}
				for (int j = 0; j < this.objectPrefabArray.Length; j++)
				{
					if (this.selectableMapsArray[j][mapID] != 1 || this.levelRequirements[mapID] - 318 > playerLevel)
					{
						continue;
					}
					// The model and its clickable box spawn at the same pose. LockNumber stores
					// the prefab index rather than the ring position, so skipped entries do not
					// shift the ids of later ones.
					Instantiate(this.objectPrefabArray[j], this.objectSpawn.position, this.objectSpawn.rotation);
					GameObject box = (GameObject)Instantiate(this.boxPrefab, this.objectSpawn.position, this.objectSpawn.rotation);
					((PickerBox)box.GetComponent(typeof(PickerBox))).LockNumber(j);
					// RotateAround orbits the spawn point about the world origin, so the next item
					// lands in the next slot of the ring.
					this.objectSpawn.RotateAround(Vector3.zero, Vector3.up, 360f / this.objects);
				}
			}
			else
			{
				this.objects = this.objectPrefabArray.Length;
				for (int i = 0; i < this.objectPrefabArray.Length; i++)
				{
					Instantiate(this.objectPrefabArray[i], this.objectSpawn.position, this.objectSpawn.rotation);
					GameObject box = (GameObject)Instantiate(this.boxPrefab, this.objectSpawn.position, this.objectSpawn.rotation);
					((PickerBox)box.GetComponent(typeof(PickerBox))).LockNumber(i);
					this.objectSpawn.RotateAround(Vector3.zero, Vector3.up, 360f / this.objects);
				}
			}
		}
		else if (this.typeToPick == pickType.map)
		{
			int carID = Global.LoadCarID();
			int i;
			if (carID != -1)
			{
				for (i = 0; i < this.objectPrefabArray.Length; i++)
				{
					if (this.selectableMapsArray[carID][i] == 1 && this.levelRequirements[i] - 318 <= playerLevel)
					{
						this.objects++;
					}
				}
				for (i = 0; i < this.objectPrefabArray.Length; i++)
				{
					if (this.selectableMapsArray[carID][i] != 1 || this.levelRequirements[i] - 318 > playerLevel)
					{
						continue;
					}
					Instantiate(this.objectPrefabArray[i], this.objectSpawn.position, this.objectSpawn.rotation);
					GameObject box = (GameObject)Instantiate(this.boxPrefab, this.objectSpawn.position, this.objectSpawn.rotation);
					((PickerBox)box.GetComponent(typeof(PickerBox))).LockNumber(i);
					this.objectSpawn.RotateAround(Vector3.zero, Vector3.up, 360f / this.objects);
				}
			}
			else
			{
				// With no car chosen, maps are filtered only by player level.
				for (i = 0; i < this.objectPrefabArray.Length; i++)
				{
					if (this.levelRequirements[i] - 318 <= playerLevel)
					{
						this.objects++;
					}
				}
				for (i = 0; i < this.objectPrefabArray.Length; i++)
				{
					if (this.levelRequirements[i] - 318 > playerLevel)
					{
						continue;
					}
					Instantiate(this.objectPrefabArray[i], this.objectSpawn.position, this.objectSpawn.rotation);
					GameObject box = (GameObject)Instantiate(this.boxPrefab, this.objectSpawn.position, this.objectSpawn.rotation);
					((PickerBox)box.GetComponent(typeof(PickerBox))).LockNumber(i);
					this.objectSpawn.RotateAround(Vector3.zero, Vector3.up, 360f / this.objects);
				}
			}
		}
		this.screenW = Screen.width;
		this.screenH = Screen.height;
		// All button sizes scale with screen width: a 1280-wide screen gives 192x96 buttons along
		// the top edge. The loading strip spans the bottom, 0.15 of the width tall.
		this.leftRect = new Rect(0f, 0f, 0.15f * this.screenW, 0.075f * this.screenW);
		this.rightRect = new Rect(0.85f * this.screenW, 0f, 0.15f * this.screenW, 0.075f * this.screenW);
		this.centerRect = new Rect(this.screenW / 2f - 0.075f * this.screenW, 0f, 0.15f * this.screenW, 0.075f * this.screenW);
		this.loadingRect = new Rect(0f, this.screenH - 0.15f * this.screenW, this.screenW, 0.15f * this.screenW);
		Font font = this.GetFont();
		this.guiSkin.font = font;
		this.labelStyle.font = font;
	}

	public void Update()
	{
		// Eases the angle toward anglePos, closing 2*deltaTime of the remaining gap each frame,
		// about 3% at 60 fps.
		this.rotatorAngle = Mathf.Lerp(this.rotatorAngle, this.anglePos, 2f * Time.deltaTime);
		Vector3 localEulerAngles = this.cameraHolder.localEulerAngles;
		// Only the wrapped value reaches the transform. rotatorAngle itself is never wrapped, so
		// the easing always takes the short way.
		localEulerAngles.y = this.rotatorAngle % 360f;
		this.cameraHolder.localEulerAngles = localEulerAngles;
		if (Input.GetMouseButtonDown(0))
		{
			this.ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(this.ray, out this.hit))
			{
				string tag = this.hit.transform.tag;
				if (tag == "carPicker")
				{
					int carID = ((PickerBox)this.hit.transform.GetComponent(typeof(PickerBox))).UnLockNumber();
					int playerLevel = Global.LoadPlayerLevel();
					// If the level is too low, nothing is saved. The required level shows in the
					// bottom strip until an arrow or the exit button clears it.
					if (this.carLevelRequirements[carID] - 232 <= playerLevel)
					{
						this.isLevelInfoText = false;
						Global.SaveCarID(carID);
						this.isLoadingText = true;
						Application.LoadLevel(0);
					}
					else
					{
						this.levelInfoText = "Player level requirement: " + (this.carLevelRequirements[carID] - 232);
						this.isLevelInfoText = true;
					}
				}
				else if (tag == "mapPicker")
				{
					// Maps get no level check on click; their requirement only applies when Start
					// builds the list.
					Global.SaveMapID(((PickerBox)this.hit.transform.GetComponent(typeof(PickerBox))).UnLockNumber());
					this.isLoadingText = true;
					Application.LoadLevel(0);
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel(0);
		}
	}

	public void OnGUI()
	{
		GUI.skin = this.guiSkin;
		if (GUI.Button(this.leftRect, this.arrowLeft, this.buttonStyle))
		{
			// With one item or none, the ring does not turn; this also keeps the step from
			// dividing by zero.
			if (this.objects > 1)
			{
				this.anglePos -= 360f / this.objects;
			}
			this.isLevelInfoText = false;
		}
		if (GUI.Button(this.rightRect, this.arrowRight, this.buttonStyle))
		{
			if (this.objects > 1)
			{
				this.anglePos += 360f / this.objects;
			}
			this.isLevelInfoText = false;
		}
		if (GUI.Button(this.centerRect, this.exitTexture, this.buttonStyle))
		{
			this.isLevelInfoText = false;
			this.isLoadingText = true;
			StartCoroutine(this.LoadLevel(0));
		}
		// Both labels share loadingRect, so when both flags are set they draw over each other.
		if (this.isLoadingText)
		{
			GUI.Label(this.loadingRect, "Loading...", this.labelStyle);
		}
		if (this.isLevelInfoText)
		{
			GUI.Label(this.loadingRect, this.levelInfoText, this.labelStyle);
		}
	}

	private Font GetFont()
	{
		// The font follows screen height: up to 480 uses entry 0, up to 600 entry 1, up to 800
		// entry 2, and anything above 800 entry 3. fontArray needs at least four entries.
		if (this.screenH > 480f)
		{
			if (this.screenH > 600f)
			{
				if (this.screenH > 800f)
				{
					if (!(this.screenH > 1080))
					{
						return this.fontArray[3];
					}
					return this.fontArray[3];
				}
				return this.fontArray[2];
			}
			return this.fontArray[1];
		}
		return this.fontArray[0];
	}

	private IEnumerator LoadLevel(int level)
	{
		// The delay lets the "Loading..." label draw before the scene switches.
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(level);
	}
}
