/*
 * Builds the level in Awake. It reads the map and car IDs from Global, spawns the car prefab at
 * carSpawn, and links it to the camera scripts, GUIScript and Gamemanager. In game mode 2 it also
 * creates the HUD, the checkpoint system and a checkpoint spawn set, connects them to each other,
 * and copies the checkpoint tuning values from Global. The Hud reads newCar and mapID in its
 * Start, so they are set here in Awake.
 */
using UnityEngine;
using System;

[Serializable]
public class InitLevel : MonoBehaviour
{
	public int mapID = 0;
	/// <summary>
	/// Selects the entry of carPrefabArray; -1 from Global skips spawning the car.
	/// </summary>
	private int carID = 0;
	public GameObject[] carPrefabArray = null;
	public Transform carSpawn = null;
	public Transform cameraHolder = null;
	public GameObject hudPrefab=null;
	public GameObject checkpointSysPrefab=null;
	/// <summary>
	/// Indexed by Global.LoadCheckpointID() in game mode 2.
	/// </summary>
	public GameObject[] checkpoints=null;
	/// <summary>
	/// The spawned car, read later by Hud to place minimap markers and look up the vehicle type.
	/// </summary>
	public GameObject newCar;
	
	/// <summary>
	/// The CheckTransparency targets change only on map 2: car ID 2 uses the named front and rear
	/// child points, and any other car uses its root for both.
	/// </summary>
	public void Awake()
	{
		// load vehicle
		// 0 1 2 3
		this.mapID=Global.LoadMapID();
		// 0 1 2 3
		carID=Global.LoadCarID();
		// Create Car from Battle menu
		if (mapID!=-1 && carID!=-1)
		{
			// instantiate prefab
			newCar=((GameObject)Instantiate(carPrefabArray[carID], carSpawn.position, carSpawn.rotation));
			// cameraObject
			((CarBehaviour)newCar.transform.GetComponent(typeof(CarBehaviour))).cameraObj = cameraHolder.Find("Main Camera");
			// GUI Script
			((CarBehaviour)newCar.transform.GetComponent(typeof(CarBehaviour))).theGUIScript = (GUIScript)transform.GetComponent(typeof(GUIScript));
			// gameManager
			((CarBehaviour)newCar.transform.GetComponent(typeof(CarBehaviour))).theGameManagerScript = (Gamemanager)transform.GetComponent(typeof(Gamemanager));
			// attach car to body manager
			((GUIScript)transform.GetComponent(typeof(GUIScript))).carObj=newCar.transform;
			// attach to camera controller
			((cameraController)cameraHolder.GetComponent(typeof(cameraController))).carObject = newCar.transform;
			// attach to smooth Follow
			((SmoothFollow)cameraHolder.GetComponent(typeof(SmoothFollow))).target = newCar.transform;
			// attach to SmoothLookAt
			((SmoothLookAt)cameraHolder.GetComponent(typeof(SmoothLookAt))).target = newCar.transform;
			// transparency targets for map 2
			if(mapID==2 && carID==2)
			{
				((CheckTransparency)cameraHolder.GetComponent(typeof(CheckTransparency))).carObj1 = newCar.transform.Find("targetTransparentFront");
				((CheckTransparency)cameraHolder.GetComponent(typeof(CheckTransparency))).carObj2 = newCar.transform.Find("targetTransparentRear");
			}
			else if (mapID==2)
			{
				((CheckTransparency)cameraHolder.GetComponent(typeof(CheckTransparency))).carObj1 = newCar.transform;
				((CheckTransparency)cameraHolder.GetComponent(typeof(CheckTransparency))).carObj2 = newCar.transform;
			}
		}
		
		// check for checkpointsystem
		if (Global.LoadGameMode()==2)
		{
			((Gamemanager)transform.GetComponent(typeof(Gamemanager))).useParticles=false;
			// The HUD is created 100 units below the origin, away from the play area; its Awake
			// runs during Instantiate, before the links below are set.
			GameObject theHud = 	(GameObject)Instantiate(hudPrefab,new Vector3(0,-100f,0),Quaternion.identity);
			GameObject theCheckpoint = (GameObject)Instantiate(checkpointSysPrefab,Vector3.zero,Quaternion.identity);
			// Picks the checkpoint spawn prefab for the stored checkpoint ID.
			GameObject theCPSpawn = (GameObject)Instantiate(checkpoints[Global.LoadCheckpointID()],Vector3.zero,Quaternion.identity);
			// from hud
			((Hud)theHud.transform.GetComponent(typeof(Hud))).theInitLevelScript=this;
			((Hud)theHud.transform.GetComponent(typeof(Hud))).theCheckpointScript=(CheckPoint)theCheckpoint.transform.GetComponent(typeof(CheckPoint));
			((CheckPoint)theCheckpoint.transform.GetComponent(typeof(CheckPoint))).theHudScript=(Hud)theHud.transform.GetComponent(typeof(Hud));
			// from checkpoint
			((CheckPoint)theCheckpoint.transform.GetComponent(typeof(CheckPoint))).theCPSpawnScript=(CPSpawns)theCPSpawn.transform.GetComponent(typeof(CPSpawns));
			// from game
			((Gamemanager)transform.GetComponent(typeof(Gamemanager))).theCheckpointScript=(CheckPoint)theCheckpoint.transform.GetComponent(typeof(CheckPoint));
			// checkpoint sys
			((CheckPoint)theCheckpoint.transform.GetComponent(typeof(CheckPoint))).timeStart=Global.LoadTimeStart();
			((CheckPoint)theCheckpoint.transform.GetComponent(typeof(CheckPoint))).timePlus=Global.LoadTimePlus();
			((CheckPoint)theCheckpoint.transform.GetComponent(typeof(CheckPoint))).actionPointsPlus=Global.LoadActionPointsPlus();
			((CheckPoint)theCheckpoint.transform.GetComponent(typeof(CheckPoint))).maxLocalPoints=Global.LoadMaxLocalPoints();
			((CheckPoint)theCheckpoint.transform.GetComponent(typeof(CheckPoint))).pointPlus=Global.LoadPointsPlus();
		}
		
	}
	
	public void Start()
	{
	}
	
	
	public void Update()
	{
	}
}
