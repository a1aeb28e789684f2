/*
 * Reads the upgrade level of each item for the selected vehicle in Awake, then turns the first
 * four levels into speed, torque, battery and tyre multipliers. BigfootController reads these
 * multipliers in its Start, and reads the wear states every frame. It also shares the GUI
 * reference, the control switch and throttle flags with that script.
 */
using System;

[System.Serializable]
public class CarBehaviour : UnityEngine.MonoBehaviour
{
	public type vehicle;
	
	public GUIScript theGUIScript;
	
	public Gamemanager theGameManagerScript;
	
	public UnityEngine.Transform cameraObj;
	
	public UnityEngine.Transform carCamPos;
	
	public float currentAudioVolume_Throttle = 1f;
	
	public bool useControlling = true;
	
	public float torqueMulti = 1f;
	
	public float maxSpeedMulti = 1f;
	
	public int batteryMulti = 1;
	
	public int tyresMulti = 1;
	
	/// <summary>
	/// Wear level read by BigfootController; between 0 and 1 it scales the speed cap, and
	/// tyresState the torque, from 60% to 100%.
	/// </summary>
	public float batteryState = 1f;
	
	public float tyresState = 1f;
	
	public bool throttleOn;
	
	public int[] activeItemArray;
	
	public UnityEngine.ParticleSystem cannonParticles;
	
	public UnityEngine.AudioSource cannonAudio;
	
	public virtual void Awake()
	{
		// One slot per itemType value; indices 0 to 3 are read below, so the enum needs at least
		// four values.
		this.activeItemArray = new int[System.Enum.GetValues(typeof(itemType)).Length];
		this.LoadItemArrays();
		// Example: speed level 2 gives 0.6 + 0.3 = 0.9, and torque level 3 gives 0.7 + 0.3 = 1.0.
		this.maxSpeedMulti = (0.6f + (this.activeItemArray[0] * 0.15f));
		this.torqueMulti = (0.7f + (this.activeItemArray[1] * 0.1f));
		// A higher speed level lowers the battery and tyre values, and can make them negative;
		// e.g. battery level 1 with speed level 2 gives 10 - 30 = -20.
		this.batteryMulti = this.activeItemArray[2] * 10 - this.activeItemArray[0] * 15;
		this.tyresMulti = this.activeItemArray[3] * 10 - this.activeItemArray[0] * 12;
	}
	
	public virtual void Start()
	{
	}
	
	private void LoadItemArrays()
	{
		for (int i = 0; i < System.Enum.GetValues(typeof(itemType)).Length; i++)
		{
			// For item i, reads two keys from the vehicle's row at positions 2i + 2n and 2i + 2n +
			// 1, where n is the itemType count; e.g. n = 4 and i = 0 gives keys 8 and 9. The row
			// therefore needs at least 4n entries. Each level read is clamped to 0..31.
			this.activeItemArray[i] = Numbers.GetInt(Keys.keyArray[((int)this.vehicle)][2 * i + 2 * System.Enum.GetValues(typeof(itemType)).Length], Keys.keyArray[((int)this.vehicle)][2 * i + 1 + 2 * System.Enum.GetValues(typeof(itemType)).Length]);
			this.activeItemArray[i] = UnityEngine.Mathf.Clamp(this.activeItemArray[i], 0, 31);
		}
	}
}
