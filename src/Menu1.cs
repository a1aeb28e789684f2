/*
 * Runs the main menu on an orthographic camera. Start places every panel relative to the camera's
 * half-height and half-width, restores the saved car, map and game mode, and builds one button per
 * unlocked level. Update eases the sliding groups toward their target positions and turns each
 * click into an action chosen by the tag of the raycast hit. Mode 1 shows the car and map pickers,
 * mode 2 the level grid, and 0 neither. The mode is written to Global on each change and read back
 * on each click. Starting a game loads scene mapID + 10 once a car and a map are saved.
 */
using UnityEngine;
using System.Collections;

public class Menu1 : MonoBehaviour
{	
	float screenW, screenH;
	
	RaycastHit hit;
	Ray ray;
	
	public TextMesh titleText; 
	
	public Transform loadingObj;
	public Transform exitButtonGroup;
	public GameObject startObj;
	
	public Transform selectCarGroup;
	public Transform selectMapGroup;
	
	public GameObject titleObj;
	public Transform selectModeType;
	
	public Transform selectFreestyleGroup;
	public Transform freestylePlane;
	
	public Transform selectLevelGroup;
	public Transform levelPlane;
	
	public Transform carPreviewSpawn;
	public Transform mapPreviewSpawn;
	GameObject carPreview;
	GameObject mapPreview;
	
	public GameObject[] menuCarPrefabs;
	public GameObject[] menuMapPrefabs;
	
	public Material[] menuCarMaterials;
	public Material[] menuMapMaterials;
	
	public Transform carPrePlane;
	public Transform mapPrePlane;	
	
	public Transform deselectCarGroup;
	public Transform deselectMapGroup;
	
	int mapID;
	int carID;
	
	public Transform previewCamera;
	
	int gameMode;
	public Transform drive_left_group, drive_right_group;
	Vector3 pos_driveL_invisible, pos_driveR_invisible;
	/// <summary>
	/// Target positions for the sliding groups; Update lerps toward these, so changing a target
	/// animates the group rather than moving it at once.
	/// </summary>
	Vector3 pos_driveL, pos_driveR;
	/// <summary>
	/// Panel scale for an inactive mode versus the active one, which is drawn slightly smaller.
	/// </summary>
	Vector3 planeScaleOff = new Vector3(19, 9.5f, 1);
	Vector3 planeScaleOn = new Vector3(17, 8.5f, 1);
	Vector3 pos_level;
	Vector3 pos_level_invisible;
	public Transform level_group;
	
	bool moreTabVisible;
	/// <summary>
	/// Remembers the mode that was open before the more tab hid it, because HideGameModes resets
	/// gameMode to 0; ReturnMode reads it.
	/// </summary>
	int lastMode;
	public Transform moreTabGroup;
	public Transform moreGroup;
	public Transform morePlane;
	public Transform shopGroup;
	public Transform tuningGroup;
	public Transform statsGroup;	
	public Vector3 moreTabGroupPos;
	public Vector3 moreTabGroupVisible = new Vector3(0, 30, 0);
	public Vector3 moreTabGroupInvisible;
	
	public GameObject levelPrefab;
	public Transform levelButtonHolder;
	Vector3 initPosition;
	float offsetValue;
	
	int playerLevel;
	int maxRows = 4;
	/// <summary>
	/// Both hold the picked level with different offsets, written by LockSelectedLevel and checked
	/// by UnLockSelectedLevel.
	/// </summary>
	int selectedLevel;
	int selectedLevel1;


	void Start()
	{
		float buffer = 0.08697767f;
		float margin = 2;
		
		screenW = Screen.width;
		screenH = Screen.height;
		
		float ST_orthoSize = this.GetComponent<Camera>().orthographicSize;
		// Half the visible width in world units. With orthographic size 50 on a 1920x1080 screen
		// this is about 88.9, and the positions below are offsets by margin from these edges.
		float ST_width = ST_orthoSize * screenW / screenH;
		
		startObj.transform.localPosition = new Vector3(ST_width - 2 * morePlane.localScale.x - 2 * margin, -ST_orthoSize + margin + 0.5f * morePlane.localScale.y, 0);
		titleObj.transform.position = new Vector3(-ST_width + margin, ST_orthoSize - margin, 0);
		loadingObj.position = new Vector3(-ST_width + margin, ST_orthoSize - 1.5f * margin - buffer * 80, 0);
		exitButtonGroup.position = new Vector3(ST_width - margin - 19, ST_orthoSize - margin - 9.5f, 0);
		selectModeType.position = new Vector3(0, ST_orthoSize - margin, 0);
		selectFreestyleGroup.position = new Vector3(-freestylePlane.localScale.x/2 - margin, ST_orthoSize - 1.5f * margin - buffer * 80 - freestylePlane.localScale.y/2, 0);
		selectLevelGroup.position = new Vector3(levelPlane.localScale.x/2 + margin, ST_orthoSize - 1.5f * margin - buffer*80 - levelPlane.localScale.y/2, 0);			
		
		Vector3 selectCarPos = selectCarGroup.localPosition;
		selectCarPos.x = -ST_width + 20;
		selectCarGroup.localPosition = selectCarPos;
		
		Vector3 selectMapPos = selectMapGroup.localPosition;
		selectMapPos.x = ST_width - 20;
		selectMapGroup.localPosition = selectMapPos;
		
		Vector3 deselectCarPos = deselectCarGroup.localPosition;
		deselectCarPos.x = -ST_width + 20;
		deselectCarGroup.localPosition = deselectCarPos;
		
		Vector3 deselectMapPos = deselectMapGroup.localPosition;
		deselectMapPos.x = ST_width - 20;
		deselectMapGroup.localPosition = deselectMapPos;
				
		
		mapID = Global.LoadMapID();
		carID = Global.LoadCarID();
		
		if(carID != -1)
		{
			carPreview = (GameObject) Instantiate(menuCarPrefabs[carID], carPreviewSpawn.position, carPreviewSpawn.rotation);
			deselectCarGroup.gameObject.SetActive(true);
		}
		
		if(mapID != -1)
		{
			mapPreview = (GameObject) Instantiate(menuMapPrefabs[mapID], mapPreviewSpawn.position, mapPreviewSpawn.rotation);
			deselectMapGroup.gameObject.SetActive(true);
		}	
		
		// for not playing mode
		pos_driveL_invisible = new Vector3(-ST_width - selectCarGroup.localPosition.x - 40, 0, 0);
		pos_driveR_invisible = new Vector3(ST_width - selectMapGroup.localPosition.x + 40, 0, 0);
		
		pos_level_invisible = new Vector3(0, -100, 0);
		
		gameMode = Global.LoadGameMode();
		
		// -1 means no mode was saved yet; that case falls back to mode 0 and stores it.
		if(gameMode != -1)
		{
			lastMode = gameMode;
			
			if(gameMode == 1)
			{
				freestylePlane.localScale = planeScaleOn;
				drive_left_group.position = pos_driveL = Vector3.zero;
				drive_right_group.position = pos_driveR = Vector3.zero;
				previewCamera.gameObject.SetActive(true);
				pos_level = pos_level_invisible;
			}
			else if(gameMode == 2)
			{
				drive_left_group.position = pos_driveL = pos_driveL_invisible;
				drive_right_group.position = pos_driveR = pos_driveR_invisible;
				previewCamera.gameObject.SetActive(false);
				levelPlane.localScale = planeScaleOn;
				pos_level = Vector3.zero;
			}
			else if(gameMode == 0)
			{
				drive_left_group.position = pos_driveL = pos_driveL_invisible;
				drive_right_group.position = pos_driveR = pos_driveR_invisible;
				previewCamera.gameObject.SetActive(false);
				pos_level = pos_level_invisible;
			}
		}
		else
		{
			gameMode = 0;
			lastMode = gameMode;
			drive_left_group.position = pos_driveL = pos_driveL_invisible;
			drive_right_group.position = pos_driveR = pos_driveR_invisible;
			previewCamera.gameObject.SetActive(false);
			pos_level = pos_level_invisible;
			Global.SaveGameMode(gameMode);
		}
				
		// Start appears here only in drive mode with both a car and a map saved; in level mode a
		// level button shows it.
		if(carID != -1 && mapID != -1 && gameMode == 1)
			startObj.SetActive(true);


		moreTabGroupInvisible = new Vector3(0, -ST_orthoSize + margin + morePlane.localScale.y/2, 0);
		moreTabGroupPos = moreTabGroupInvisible;
		moreTabGroup.position = moreTabGroupInvisible;
				
		moreGroup.localPosition = new Vector3(ST_width - morePlane.localScale.x/2 - margin, 0, 0);
		shopGroup.localPosition = new Vector3(ST_width - morePlane.localScale.x/2 - margin, -18, 0);
		statsGroup.localPosition = new Vector3(ST_width - morePlane.localScale.x/2 - margin, -36, 0);
		tuningGroup.localPosition = new Vector3(ST_width - morePlane.localScale.x/2 - margin, -54, 0);
		
		// levelButtons
		initPosition = new Vector3(-ST_width + 7.5f + 2 * margin + 19, ST_orthoSize - 33.25f, 0);
		offsetValue = 15 + margin;
		playerLevel = Global.LoadPlayerLevel();
		
		GenerateLevelButtons();
		
		
		carPrePlane.position = new Vector3(-ST_width + margin, -ST_orthoSize + margin, 0);
		mapPrePlane.position = new Vector3(-ST_width + margin, -ST_orthoSize + 2 * margin + carPrePlane.localScale.y, 0);
		carPrePlane.gameObject.SetActive(false);
		mapPrePlane.gameObject.SetActive(false);
	}

	
	void Update() {
		// Each frame closes a fraction 4*deltaTime (3*deltaTime below) of the remaining gap, so
		// movement slows as it nears the target.
		drive_left_group.position = Vector3.Lerp(drive_left_group.position, pos_driveL, 4 * Time.deltaTime);
		drive_right_group.position = Vector3.Lerp(drive_right_group.position, pos_driveR, 4 * Time.deltaTime);
		moreTabGroup.position = Vector3.Lerp(moreTabGroup.position, moreTabGroupPos, 3 * Time.deltaTime);
		levelButtonHolder.position = Vector3.Lerp(levelButtonHolder.position, pos_level, 3 * Time.deltaTime);
		
		if(Input.GetMouseButtonDown(0))
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if(Physics.Raycast(ray, out hit))
			{
				// Read again on each click so the checks below use the mode as last saved.
				gameMode = Global.LoadGameMode();
				string hitTag = hit.transform.tag;		
				
				if(hitTag ==  "modeDrive")
				{
					carPrePlane.gameObject.SetActive(false);
					mapPrePlane.gameObject.SetActive(false);
					HideGameModes();
					HideMoreTab();
					ShowModeDrive();
					mapID = Global.LoadMapID();
					carID = Global.LoadCarID();
					
					if(carID != -1 && mapID != -1 && gameMode == 1)
						startObj.SetActive(true);
				}
				else if(hitTag ==  "modeLevel")
				{
					HideGameModes();
					HideMoreTab();
					ShowModeLevel();
				}
				else if(hitTag == "selectCar")
				{
					// Car and track pickers are separate scenes 1 and 2, reachable only in drive
					// mode.
					if(gameMode == 1)
					{
						titleText.gameObject.SetActive(true);
						Application.LoadLevel(1);
					}
				}		
				else if(hitTag == "selectTrack")
				{
					if(gameMode == 1)
					{
						titleText.gameObject.SetActive(true);
						Application.LoadLevel(2);
					}
				}
				else if(hitTag == "deselectCar")
				{
					// Deselecting also hides start, since a game needs both a car and a map.
					if(gameMode == 1)
					{
						Destroy(carPreview);
						Global.SaveCarID(-1);
						deselectCarGroup.gameObject.SetActive(false);
						startObj.SetActive(false);	
					}
				}
				else if(hitTag == "deselectMap")
				{
					if(gameMode == 1)
					{
						Destroy(mapPreview);
						Global.SaveMapID(-1);
						deselectMapGroup.gameObject.SetActive(false);
						startObj.SetActive(false);
					}					
				}
				else if(hitTag == "moreTab")
				{
					carPrePlane.gameObject.SetActive(false);
					mapPrePlane.gameObject.SetActive(false);
					HideGameModes();
					ToggleMoreTab();
				}
				else if(hitTag == "moreShop")
				{
					// Shop, tuning and stats scenes 3 to 5 open only while the more tab is shown,
					// so a hit on their hidden buttons does nothing.
					if(moreTabVisible)
					{
						titleText.gameObject.SetActive(true);
						Application.LoadLevel(3);
					}
				}
				else if(hitTag == "moreTuning")
				{
					if(moreTabVisible)
					{
						titleText.gameObject.SetActive(true);
						Application.LoadLevel(4);
					}
				}
				else if(hitTag == "moreStats")
				{
					if(moreTabVisible)
					{
						titleText.gameObject.SetActive(true);
						Application.LoadLevel(5);
					}
				}
				else if(hitTag == "levelButton")
				{						
					// There is no mode check here. The button's number goes into the locked pair,
					// and that level's car and map previews are shown.
					LockSelectedLevel(hit.transform.parent.GetComponent<LevelButton>().GetLevelNumber());
					ShowLevelPreview(hit.transform.parent.GetComponent<LevelButton>().GetLevelNumber());
					startObj.SetActive(true);
				}
				else if(hitTag == "start")
				{
					// In level mode the selected level's settings are saved first, so the check
					// below passes. For example, level 3 stores map 7 and car 1, then loads scene
					// 17.
					if(gameMode == 2)
						SetLevelParams(UnLockSelectedLevel());
					
					mapID = Global.LoadMapID();
					carID = Global.LoadCarID();
					if(carID != -1 && mapID != -1)
					{
						titleText.gameObject.SetActive(true);
						Application.LoadLevel(mapID + 10);
					}
				}	
				else if(hitTag == "exitButton")
					StartCoroutine(Quit());							
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			StartCoroutine(Quit());	
		}	
	}
	
	
	void ShowModeDrive()
	{
		gameMode = 1;
		lastMode = gameMode;		
		Global.SaveGameMode(gameMode);
		
		freestylePlane.localScale = planeScaleOn;
		
		pos_driveL = Vector3.zero;
		pos_driveR = Vector3.zero;	
		previewCamera.gameObject.SetActive(true);	
	}
	
	
	void ShowModeLevel()
	{
		gameMode = 2;
		lastMode = gameMode;
		Global.SaveGameMode(gameMode);
		
		levelPlane.localScale = planeScaleOn;
		pos_level = Vector3.zero;
	}
	
	
	/// <summary>
	/// Sets mode 0 and sends every mode panel off screen, but leaves lastMode untouched so
	/// ReturnMode can restore it.
	/// </summary>
	void HideGameModes()
	{
		gameMode = 0;
		Global.SaveGameMode(gameMode);
		startObj.SetActive(false);
		
		freestylePlane.localScale = planeScaleOff;
		levelPlane.localScale = planeScaleOff;
		
		pos_driveL = pos_driveL_invisible; 
		pos_driveR = pos_driveR_invisible;
		previewCamera.gameObject.SetActive(false);
		
		pos_level = pos_level_invisible;
	}
	
	
	void HideMoreTab()
	{
		moreTabVisible = false;
		moreTabGroupPos = moreTabGroupInvisible;
	}
	
	/// <summary>
	/// Closing the tab restores the mode that was open before. Opening it leaves the modes hidden,
	/// because the caller hid them first.
	/// </summary>
	void ToggleMoreTab()
	{
		if(moreTabVisible)
		{
			moreTabVisible = false;
			moreTabGroupPos = moreTabGroupInvisible;
			ReturnMode();
		}
		else
		{
			moreTabVisible = true;
			moreTabGroupPos = moreTabGroupVisible;
		}
	}
	
	
	void ReturnMode()
	{
		if(lastMode == 1)
		{
			ShowModeDrive();
			// HideGameModes hid start, so it shows again once a car and a map are chosen.
			if(Global.LoadCarID() != -1 && Global.LoadMapID() != -1)
				startObj.SetActive(true);
		}
		else if(lastMode == 2)
			ShowModeLevel();
	}
	
	
	/// <summary>
	/// Lays out playerLevel buttons in columns of maxRows, going down and then right. The offsets
	/// run (0,0), (0,-1), (0,-2), (0,-3), then (1,0) for the fifth button. No buttons are made when
	/// playerLevel is 0, and parenting makes them follow the holder's slide.
	/// </summary>
	void GenerateLevelButtons()
	{
		Vector3 offset = new Vector3(0, 0, 0);
		int counterY = 0;
		int counterX = 0;
		
		for(int i = 0; i < playerLevel; i++)
		{  
       		GameObject go = (GameObject) Instantiate(levelPrefab, levelButtonHolder.position + initPosition + offsetValue*offset, Quaternion.identity);
			go.transform.parent = levelButtonHolder;
			go.transform.GetComponent<LevelButton>().SetLevelNumber(i + 1);
			go.transform.GetComponent<LevelButton>().SetText();
			
			counterY--;
			
			if(counterY <= -maxRows)
			{
				counterY = 0;
				counterX++;			
			}
			
			offset = new Vector3(counterX, counterY, 0);
			
		}	
	}
	
	
	/// <summary>
	/// Application.Quit runs after a half-second delay; it has no effect inside the editor.
	/// </summary>
	IEnumerator Quit()
	{
		yield return new WaitForSeconds(0.5f);
		Application.Quit();
	}
	
	/// <summary>
	/// Copies one level's settings into Global. Each getter below maps levels 1 to 10 to a value
	/// and returns a default for any other number.
	/// </summary>
	void SetLevelParams(int levelNr)
	{
		Global.SaveMapID(GetLevelMap(levelNr));
		Global.SaveCarID(GetLevelCar(levelNr));
		Global.SaveCheckpointID(GetLevelCp(levelNr));
		Global.SaveMaxLocalPoints(GetLevelPoints(levelNr));
		Global.SaveTimeStart(GetLevelTimeStart(levelNr));
		Global.SaveTimePlus(GetLevelTimePlus(levelNr));
		Global.SavePointsPlus(GetLevelPointsPlus(levelNr));
		Global.SaveActionPointsPlus(GetLevelActionPointsPlus(levelNr));
	}		
	
	
	void ShowLevelPreview(int level)
	{
		// Cars 0 to 3 and maps 5 to 9 are used as indexes, so these arrays need at least 4 and 10
		// entries.
		carPrePlane.renderer.material = menuCarMaterials[GetLevelCar(level)];
		mapPrePlane.renderer.material = menuMapMaterials[GetLevelMap(level)];
		carPrePlane.gameObject.SetActive(true);
		mapPrePlane.gameObject.SetActive(true);
	}
	
		
	int GetLevelPointsPlus(int level)
	{
		switch(level)
		{
			case 1: return 1;
			case 2: return 2;
			case 3: return 3;
			case 4: return 4;
			case 5: return 6;
			case 6: return 8;
			case 7: return 10;
			case 8: return 12;
			case 9: return 14;
			case 10: return 16;
			default: return 0;
		}
	}
						
	
	/// <summary>
	/// Levels cycle through map ids 5 to 9 twice, so level 6 reuses level 1's map; Update later
	/// loads the id plus 10 as a scene.
	/// </summary>
	int GetLevelMap(int level)
	{
		switch(level)
		{
			case 1: return 5;
			case 2: return 6;
			case 3: return 7;
			case 4: return 8;
			case 5: return 9;
			case 6: return 5;
			case 7: return 6;
			case 8: return 7;
			case 9: return 8;
			case 10: return 9;
			default: return 5;
		}
	}
	
	int GetLevelCar(int level)
	{
		switch(level)
		{
			case 1: return 0;
			case 2: return 0;
			case 3: return 1;
			case 4: return 2;
			case 5: return 0;
			case 6: return 1;
			case 7: return 3;
			case 8: return 0;
			case 9: return 1;
			case 10: return 2;
			default: return 0;
		}
	}
	
	/// <summary>
	/// Checkpoint ids cycle 0 to 4 twice, in step with the maps above.
	/// </summary>
	int GetLevelCp(int level)
	{
		switch(level)
		{
			case 1: return 0;
			case 2: return 1;
			case 3: return 2;
			case 4: return 3;
			case 5: return 4;
			case 6: return 0;
			case 7: return 1;
			case 8: return 2;
			case 9: return 3;
			case 10: return 4;
			default: return 0;
		}
	}
	
	/// <summary>
	/// Every level from 1 to 10 starts at 60; any other number gets 1.
	/// </summary>
	int GetLevelTimeStart(int level)
	{
		if(level >= 1 && level <= 10)
			return 60;
		
		return 1;
	}
	
	int GetLevelTimePlus(int level)
	{
		switch(level)
		{
			case 1: return 10;
			case 2: return 10;
			case 3: return 10;
			case 4: return 8;
			case 5: return 8;
			case 6: return 6;
			case 7: return 6;
			case 8: return 5;
			case 9: return 4;
			case 10: return 4;
			default: return 0;
		}
	}
	
	int GetLevelPoints(int level)
	{
		switch(level)
		{
			case 1: return 10;
			case 2: return 20;
			case 3: return 30;
			case 4: return 40;
			case 5: return 60;
			case 6: return 80;
			case 7: return 100;
			case 8: return 100;
			case 9: return 100;
			case 10: return 100;
			default: return 0;
		}
	}
	
	int GetLevelActionPointsPlus(int level)
	{
		switch(level)
		{
			case 1: return 10;
			case 2: return 9;
			case 3: return 8;
			case 4: return 7;
			case 5: return 6;
			case 6: return 5;
			case 7: return 4;
			case 8: return 3;
			case 9: return 2;
			case 10: return 2;
			default: return 0;
		}
	}
	
					
	/// <summary>
	/// Stores the level twice with different offsets; for example, level 3 gives 186 and -53.
	/// </summary>
	void LockSelectedLevel(int level)
	{
		selectedLevel = level + 183;
		selectedLevel1 = level - 56;
	}
	
	
	/// <summary>
	/// Accepts the pair only if its difference is 183 + 56 = 239, then removes the first offset
	/// (186 - 183 = 3). Any other difference, such as both fields still 0, calls
	/// Numbers.PostError(0) and returns 0, which the getters turn into their defaults.
	/// </summary>
	int UnLockSelectedLevel()
	{
		if(selectedLevel - selectedLevel1 == 239)
			return selectedLevel - 183;
		else
		{
			Numbers.PostError(0);
			return 0;
		}
	}
}
