/*
 * Draws the checkpoint-mode HUD through its own orthographic camera: a minimap with car and
 * checkpoint markers, point and action bars, battery, tyre and ammo bars, timer and checkpoint
 * texts, action buttons and a final text. Awake sizes the bars from the screen aspect, and Start
 * lays everything out once. Start reads theInitLevelScript.newCar and mapID, so both references
 * must be assigned before it runs. Update moves the car marker, eases the point and action covers
 * toward targets set by the public setters, scrolls the final text once gameOver is set, and sends
 * clicks on tagged colliders to theCheckpointScript.
 */
using UnityEngine;
using System;

[Serializable]
public class Hud : MonoBehaviour
{
	/// <summary>
	/// Once set true, Update eases finalTextHolder's y toward 0, up from the spot below the view
	/// where Start puts it.
	/// </summary>
	public bool gameOver;
	public Transform finalTextHolder;
	private Vector3 gameOverPos;
	public TextMesh finalText;
	
	public InitLevel theInitLevelScript;
	public CheckPoint theCheckpointScript;
	
	public Camera cameraHud;
	public Transform cameraPlane;
	/// <summary>
	/// Indexed by theInitLevelScript.mapID in Start, so there must be one entry for each map ID in
	/// use.
	/// </summary>
	public Material[] mapMaterials;
	private RaycastHit hit;
	private Ray ray;
	public Transform bar_point;
	public Transform bar_action;
	public Transform bar_battery;
	public Transform bar_tyres;
	public Transform bar_ammo;
	public Transform symbol_ammo;
	public Transform symbol_battery;
	public Transform symbol_tyres;
	private int max_point;
	private int max_action;
	/// <summary>
	/// Fraction of the visible HUD width that a full bar takes up (see Awake).
	/// </summary>
	private float barLength = 0.25f;
	private float maxBarLength;
	private float pointBarPos;
	private float actionBarPos;
	public Transform bar_black_point;
	public Transform bar_black_action;
	public TextMesh bar_point_text = null;
	public TextMesh bar_action_text = null;
	public TextMesh time_text = null;
	public TextMesh checkpoint_text = null;
	private float offsetX;
	private float offsetY;
	/// <summary>
	/// Inset, in HUD camera units, from the view edges and between stacked elements.
	/// </summary>
	private float margin = 2f;
	private Transform carObj;
	public Transform posObj;
	/// <summary>
	/// Minimap markers indexed by the id passed to setTargetPos; an id outside the array throws.
	/// </summary>
	public Transform[] targetPos;
	
	public Transform bar_battery_holder;
	public Transform bar_tyres_holder;
	public Transform bar_ammo_holder;
	public Transform bar_black_battery;
	public Transform bar_black_ammo;
	public Transform bar_black_tyres;
	public Transform button_battery;
	public Transform button_ammo;
	public Transform button_tyres;
	public Transform button_fire;
	public Transform action_battery_holder;
	public Transform action_ammo_holder;
	public Transform action_tyres_holder;
	public Transform button_battery_collider;
	public Transform button_ammo_collider;
	public Transform button_tyres_collider;
	public Transform button_fire_holder;
	public Transform button_fire_collider;
	public float screenW;
	public float screenH;

	/// <summary>
	/// The visible width is 2 * orthographicSize * aspect, so a full bar is a quarter of it:
	/// orthographicSize 10 on 1920x1080 gives 2 * 0.25 * 10 * 1.778 = 8.89 units.
	/// </summary>
	public void Awake()
	{
		screenW = Screen.width;
		screenH=Screen.height;
		maxBarLength=2f*barLength*cameraHud.orthographicSize*screenW/screenH;
	}
	
	public void Start()
	{
		// Screenoffset for Plane
		offsetY=cameraHud.orthographicSize-cameraPlane.localScale[1]-margin;
		// factor for aspect ratio
		offsetX=cameraHud.orthographicSize*screenW/screenH-cameraPlane.localScale[0]-margin;
		// The offsets push the minimap plane into the top-right corner. With orthographicSize 10,
		// 16:9, plane scale 3 and margin 2: offsetX = 17.78 - 3 - 2 = 12.78 and offsetY = 10 - 3 -
		// 2 = 5. They are also the origin for every minimap marker.
		cameraPlane.localPosition=new Vector3(offsetX,offsetY,0f);
		// select appropriate map
		cameraPlane.renderer.material=mapMaterials[theInitLevelScript.mapID];
		// new carObj pos
		carObj=theInitLevelScript.newCar.transform;
		// World x and z shrink by 0.1 onto the minimap, so a car at world (40, y, -20) sits at
		// (offsetX + 4, offsetY - 2); world height is dropped.
		posObj.localPosition=new Vector3(offsetX+carObj.position[0]*0.1f,offsetY+carObj.position[2]*0.1f,0f);
		
		// The timer sits one unit left of the minimap origin, half the plane's y scale below the
		// top margin, and the checkpoint counter sits right at the top margin.
		time_text.transform.localPosition=new Vector3(offsetX-1,cameraHud.orthographicSize-margin-cameraPlane.localScale[1]/2,0);
		checkpoint_text.transform.localPosition=new Vector3(offsetX-1,cameraHud.orthographicSize-margin,0);
		// set bars in Hud
		// get tex coord for 1 scale
		float unit = 2*cameraHud.orthographicSize/20;
		// unit above is one twentieth of the visible height (orthographicSize 10 gives 1). The
		// point cover starts aiming at full length, so the point bar looks empty until SetPointBar
		// runs; actionBarPos keeps its default 0.
		pointBarPos=maxBarLength;
		// Action points
		SetScale(bar_black_action,1,unit);
		SetScale(bar_black_point,1,unit);
		SetScale(bar_action,1,unit);
		//Point points
		SetScale(bar_point,1,unit);
		// -orthographicSize * aspect is the left view edge, so each bar starts one margin in from
		// it.
		SetPosition(bar_point,0,-cameraHud.orthographicSize*screenW/screenH+margin);
		SetPosition(bar_point,1,cameraHud.orthographicSize-bar_point.localScale[1]-margin);
		SetScale(bar_point,0,maxBarLength);
		SetPosition(bar_action,0,-cameraHud.orthographicSize*screenW/screenH+margin);
		// The action bar stacks below the point bar, with a gap of 1.5 margins.
		SetPosition(bar_action,1,cameraHud.orthographicSize-bar_point.localScale[1]-bar_action.localScale[1]-(1.5f*margin));
		SetScale(bar_action,0,maxBarLength);
		// The black covers start at the far end of a full-length bar, left edge + margin +
		// maxBarLength.
		SetPosition(bar_black_point,0,-cameraHud.orthographicSize*screenW/screenH+margin+maxBarLength);
		SetPosition(bar_black_point,1,cameraHud.orthographicSize-margin);
		SetScale(bar_black_point,0,maxBarLength);
		SetPosition(bar_black_action,0,-cameraHud.orthographicSize*screenW/screenH+margin+maxBarLength);
		SetPosition(bar_black_action,1,cameraHud.orthographicSize-1.5f*margin-bar_black_point.localScale[1]);
		// Points
		bar_point_text.transform.localPosition=new Vector3(-cameraHud.orthographicSize*screenW/screenH+margin,cameraHud.orthographicSize-bar_point.localScale[1]-margin,0);
		// Actions
		bar_action_text.transform.localPosition=new Vector3(-cameraHud.orthographicSize*screenW/screenH+margin,cameraHud.orthographicSize-bar_point.localScale[1]-bar_action.localScale[1]-(1.5f*margin),0);
		// MainTexture
		bar_battery.renderer.material.mainTextureScale=new Vector2(maxBarLength/unit,1);
		// Tiles the texture once per unit of bar length, e.g. 8.89 repeats for the 8.89-unit bar
		// above.
		bar_ammo.renderer.material.mainTextureScale=new Vector2(maxBarLength/unit,1);
		bar_tyres.renderer.material.mainTextureScale=new Vector2(maxBarLength/unit,1);
		
		// Battery
		SetScale(bar_battery,1,unit);
		SetScale(bar_tyres,1,unit);
		SetScale(bar_ammo,1,unit);
		symbol_battery.localScale=symbol_ammo.localScale=symbol_tyres.localScale=new Vector3(unit,unit,1);
		// Each symbol is one unit square and sits one unit plus a margin left of its bar's origin.
		symbol_battery.localPosition=symbol_ammo.localPosition=symbol_tyres.localPosition=new Vector3(-unit-margin,0,0);
		SetScale(bar_battery,0,maxBarLength);
		SetScale(bar_tyres,0,maxBarLength);
		SetScale(bar_ammo,0,maxBarLength);
		SetScale(bar_black_battery,1,unit);
		SetScale(bar_black_ammo,1,unit);
		SetScale(bar_black_tyres,1,unit);
		// These covers are placed in holder-local space, so they start at the end of their full
		// bar.
		SetPosition(bar_black_battery,0,maxBarLength);
		SetPosition(bar_black_ammo,0,maxBarLength);
		SetPosition(bar_black_tyres,0,maxBarLength);
		SetPosition(bar_black_battery,1,unit);
		SetPosition(bar_black_ammo,1,unit);
		SetPosition(bar_black_tyres,1,unit);

		// Set holder
		SetHubs(new Vector3(0,cameraHud.orthographicSize-bar_point.localScale[1]-margin),new Vector3(0,-bar_action.localScale[1]-(0.5f * margin)));

		// Context actions
		button_battery.localScale=button_ammo.localScale=button_tyres.localScale=button_fire.localScale=new Vector3(4*unit,2*unit,1f);
		// The click area is 1.2 times a button's width and twice its height, shifted by half the
		// button's size.
		button_battery_collider.localScale=button_ammo_collider.localScale=button_tyres_collider.localScale=button_fire_collider.localScale=new Vector3(1.2f*button_battery.localScale[0],2*button_battery.localScale[1],1f);
		button_battery_collider.localPosition=button_ammo_collider.localPosition=button_tyres_collider.localPosition=button_fire_collider.localPosition=new Vector3(0.5f*button_battery.localScale[0],0.5f*button_battery.localScale[1],0);
		
		// set per hand
		SetActionButtons(new Vector3(-cameraHud.orthographicSize*screenW/screenH+margin,cameraHud.orthographicSize-button_battery.localScale[1]-2*unit-2*margin,0),new Vector3(1.5f*button_battery.localScale[0],0,0));
		
		// Starts 5 units below the bottom edge, out of view until gameOver makes Update scroll it
		// up.
		finalTextHolder.localPosition=new Vector3(0,-cameraHud.orthographicSize-5f,0);
	}
	
	public void Update()
	{
	 	gameOverPos = (gameOver)?new Vector3(0,0,0):gameOverPos;
		// Repeats the Start mapping each frame so the marker follows the car.
		posObj.localPosition=new Vector3(offsetX+carObj.position[0]*0.1f,offsetY+carObj.position[2]*0.1f,0f);
		// lerp Bars
		SetScale(bar_black_point,0,Mathf.Lerp(bar_black_point.localScale[0],pointBarPos,Time.deltaTime));
		// Mathf.Lerp with t = deltaTime closes that share of the remaining gap each frame: at 60
		// fps a cover 2 units off its target moves about 0.033 units per frame, slowing as it
		// nears.
		SetScale(bar_black_action,0,Mathf.Lerp(bar_black_action.localScale[0],actionBarPos,Time.deltaTime));
		// Game over
		if (gameOver)
		{
			// scrolling
			SetPosition(finalTextHolder,1,Mathf.Lerp(finalTextHolder.localPosition[1],gameOverPos[1],2.5f*Time.deltaTime));
		}
		// Clicks are tested through the HUD camera, so only colliders that camera sees count.
		if (Input.GetMouseButtonDown(0))
		{
			ray=cameraHud.ScreenPointToRay(Input.mousePosition);
			// Collider objects turned off by the Activate methods are never hit, which is how a
			// disabled button blocks its action.
			if (Physics.Raycast(ray,out hit))
			{
				var hitTag=hit.transform.tag;
				if (hitTag=="actionBattPlus")
				{
					theCheckpointScript.ActionBattery();
				}
				else if (hitTag=="actionAmmoPlus")
				{
					theCheckpointScript.ActionAmmo();
				}
				else if (hitTag=="actionTyresPlus")
				{
					theCheckpointScript.ActionTyres();
				}
				else if (hitTag=="fire")
				{
					// play particles and sound for cannonball
					if (((CarBehaviour)this.theInitLevelScript.newCar.transform.GetComponent(typeof(CarBehaviour))).cannonParticles!=null)
					{
						((CarBehaviour)this.theInitLevelScript.newCar.transform.GetComponent(typeof(CarBehaviour))).cannonParticles.Play();
						((CarBehaviour)this.theInitLevelScript.newCar.transform.GetComponent(typeof(CarBehaviour))).cannonAudio.Stop();
						((CarBehaviour)this.theInitLevelScript.newCar.transform.GetComponent(typeof(CarBehaviour))).cannonAudio.Play();
					}
					// Runs whether or not the car has cannon particles; the effects block only
					// plays them and restarts the audio from its start.
					theCheckpointScript.Fire();
				}
				
			}
		}
	}
	
	// Set points
	public void SetPointBar(float fraction)
	{
		// Sets the target length of the black cover, not of the bar: fraction 0.75 with
		// maxBarLength 8.89 gives 2.22, covering the empty quarter. Update eases toward it.
		pointBarPos = maxBarLength*(1-fraction);
	}
	
	// Set Action points
	public void SetActionBar(float fraction)
	{
		actionBarPos=maxBarLength*(1-fraction);
	}
	
	// Set Battery points
	public void SetBatteryBar(float fraction)
	{
		// Unlike the point and action covers, these change size at once. Color.Lerp clamps
		// fraction to 0..1, so 0.5 gives an even mix of red and green.
		float blackLength = ((1-fraction)*maxBarLength);
		SetScale(bar_black_battery,0,blackLength);
		bar_battery.renderer.material.color = Color.Lerp(Color.red,Color.green,fraction);
	}
	
	// Set Ammo points
	public void SetAmmoBar(float fraction)
	{
		float blackLength = ((1-fraction)*maxBarLength);
		SetScale(bar_black_ammo,0,blackLength);
		bar_ammo.renderer.material.color = Color.Lerp(Color.red,Color.green,fraction);
	}
	
	// Set Tyre point
	public void SetTyresBar(float fraction)
	{
		float blackLength = ((1-fraction)*maxBarLength);
		SetScale(bar_black_tyres,0,blackLength);
		bar_tyres.renderer.material.color = Color.Lerp(Color.red,Color.green,fraction);
	}
	
	// Set objects in Hud holder
	private void SetHubs(Vector3 top, Vector3 offset)
	{
		var hiddenPos = new Vector3(0,-200,0);
		// The battery holder always goes at top, and the second slot is one offset below it. Tanks
		// show ammo there, while car, crawler and drifter show tyres. Holders not used are parked
		// at y = -200, out of view, and any other vehicle value leaves every holder where it was.
		type vehicle = ((CarBehaviour)theInitLevelScript.newCar.GetComponent(typeof(CarBehaviour))).vehicle;
		if (vehicle==type.car)
		{
			bar_battery_holder.localPosition=top;
			bar_tyres_holder.localPosition=top+offset;
			bar_ammo_holder.localPosition=hiddenPos;
		}
		else if (vehicle==type.tank)
		{
			bar_battery_holder.localPosition=top;
			bar_tyres_holder.localPosition=hiddenPos;
			bar_ammo_holder.localPosition=top+offset;
		}
		else if (vehicle==type.crawler)
		{
			bar_battery_holder.localPosition=top;
			bar_tyres_holder.localPosition=top+offset;
			bar_ammo_holder.localPosition=hiddenPos;
		}
		else if (vehicle==type.drifter)
		{
			bar_battery_holder.localPosition=top;
			bar_tyres_holder.localPosition=top+offset;
			bar_ammo_holder.localPosition=hiddenPos;
		}
	}
	
	// Set the Buttons
	private void SetActionButtons(Vector3 pos,Vector3 offset)
	{
		var hiddenPos = new Vector3(0,-200,0);
		// Buttons are laid out in a row, each offset 1.5 button widths to the right. Battery is
		// always first, then tyres, or ammo for a tank; unused buttons are parked at y = -200.
		type vehicle = ((CarBehaviour)theInitLevelScript.newCar.GetComponent(typeof(CarBehaviour))).vehicle;
		if (vehicle==type.car)
		{
			action_battery_holder.localPosition=pos;
			action_tyres_holder.localPosition=pos+offset;
			action_ammo_holder.localPosition=hiddenPos;
			button_fire_holder.localPosition=hiddenPos;
		}
		else if (vehicle==type.tank)
		{
			action_battery_holder.localPosition=pos;
			action_tyres_holder.localPosition=hiddenPos;
			action_ammo_holder.localPosition=pos+offset;
			// Only the tank shows the fire button, two steps to the right.
			button_fire_holder.localPosition=pos+offset+offset;
		}
		else if (vehicle==type.crawler)
		{
			action_battery_holder.localPosition=pos;
			action_tyres_holder.localPosition=pos+offset;
			action_ammo_holder.localPosition=hiddenPos;
			button_fire_holder.localPosition=hiddenPos;
		}
		else if (vehicle==type.drifter)
		{
			action_battery_holder.localPosition=pos;
			action_tyres_holder.localPosition=pos+offset;
			action_ammo_holder.localPosition=hiddenPos;
			button_fire_holder.localPosition=hiddenPos;
		}
	}
	
	// Activate and Deactivate the Button of the specified Point
	public void ActivateBattery(bool active)
	{
		// White with a live collider means usable; red with no collider means clicks pass it by.
		if (active)
		{
			button_battery.renderer.material.color=Color.white;
			button_battery_collider.gameObject.SetActive(true);
		}
		else
		{
			button_battery.renderer.material.color=Color.red;
			button_battery_collider.gameObject.SetActive(false);
		}
	}
	
	public void ActivateAmmo(bool active)
	{
		if (active)
		{
			button_ammo.renderer.material.color=Color.white;
			button_ammo_collider.gameObject.SetActive(true);
		}
		else
		{
			button_ammo.renderer.material.color=Color.red;
			button_ammo_collider.gameObject.SetActive(false);
		}
	}
	
	public void ActivateTyres(bool active)
	{
		if (active)
		{
			button_tyres.renderer.material.color=Color.white;
			button_tyres_collider.gameObject.SetActive(true);
		}
		else
		{
			button_tyres.renderer.material.color=Color.red;
			button_tyres_collider.gameObject.SetActive(false);
		}
	}
	
	public void ActivateFire(bool active)
	{
		if (active)
		{
			button_fire.renderer.material.color=Color.white;
			button_fire_collider.gameObject.SetActive(true);
		}
		else
		{
			button_fire.renderer.material.color=Color.red;
			button_fire_collider.gameObject.SetActive(false);
		}
	}
	
	
	public void SetTimeText(int time)
	{
		this.time_text.text=time.ToString("0");
		// Under 10 the timer turns red; at 10 or more it stays black.
		if (time<10)
			time_text.color=Color.red;
		else
			time_text.color=Color.black;
	}
	
	public void SetCheckpointText(int chp)
	{
		this.checkpoint_text.text=chp.ToString("0");
		checkpoint_text.color=Color.black;
	}
	
	public void SetActionText(string text)
	{
		bar_action_text.text=text;
	}
	
	public void SetPointText(string text)
	{
		bar_point_text.text=text;
	}
	
	public void SetFinalText(string input)
	{
		finalText.text=input;
	}
	
	// Position of checkpoints at minimap
	public void setTargetPos(int id, int type, Vector3 pos)
	{
		// Same world-to-minimap mapping as the car marker.
		targetPos[id].localPosition=new Vector3(offsetX+pos[0]*0.1f,offsetY+pos[2]*0.1f,0f);
		// Any type other than 0, 1 or 2 leaves the marker's color as it was.
		if (type==0)
			targetPos[id].renderer.material.color=Color.blue;
		else if (type==1)
			targetPos[id].renderer.material.color=Color.yellow;
		else if (type==2)
			targetPos[id].renderer.material.color=Color.red;
	}
	
	private static void SetScale(Transform target, int axis, float value)
	{
		// localScale and localPosition return Vector3 copies, so changing one axis needs copy,
		// edit and write back.
		Vector3 scale = target.localScale;
		scale[axis] = value;
		target.localScale = scale;
	}
	
	private static void SetPosition(Transform target, int axis, float value)
	{
		Vector3 position = target.localPosition;
		position[axis] = value;
		target.localPosition = position;
	}
}
