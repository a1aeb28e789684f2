/*
 * Runs a timed checkpoint round. A one-second clock in Update counts the time down and drains
 * battery and tyres while the car's throttle flag is set. The round ends at zero time, on escape,
 * or when the checkpoint count runs out. Three checkpoints are spawned at a time from CPSpawns
 * positions. Driving through one (CheckpointDetect) or shooting it (Fire, Shoot) calls Add for its
 * reward and then SetCheckPoints for the next three. Action points earned this way pay for
 * battery, ammo and tyre refills, and each counter is kept as two offset copies whose failed check
 * skips the update and calls Numbers.PostError.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {

public Hud theHudScript;
public bool escape = false;
public CPSpawns theCPSpawnScript;
/// <summary>
/// Drops once per Add call; once it reaches zero, SetCheckPoints ends the round instead of
/// spawning.
/// </summary>
private int checkpointsLeft = 10;

public GameObject[] checkpointArray;
public Transform checkpointHolder;
/// <summary>
/// The three live checkpoints from the last SetCheckPoints call; they are destroyed before the next
/// three spawn.
/// </summary>
private GameObject[] generatedCp = new GameObject[3];

public int timeStart;
/// <summary>
/// This pair has no public twin. Start sets it to 1, and it serves as the tick length in seconds
/// and as the per-tick drain of time, battery and tyres and the per-shot ammo use.
/// </summary>
private int actionMinSecure1;
private int actionMinSecure2;

public int timePlus;
private int timePlusSecure1;
private int timePlusSecure2;

public int pointPlus;
private int pointsPlusSecure1;
private int pointsPlusSecure2;

public int actionPointsPlus;
private int actionPointsPlusSecure1;
private int actionPointsPlusSecure2;

public int maxLocalPoints;
private int maxLocalPointsSecure1;
private int maxLocalPointsSecure2;

/// <summary>
/// Working copies only: each method reloads them from their paired fields before changing them, so
/// the pairs hold the values that count.
/// </summary>
private int currentTime;
private int currentTimeSecure1;
private int currentTimeSecure2;

private int localPoints;
private int localPointsSecure1;
private int localPointsSecure2;

private int currentActionPoints;
private int actionPointsSecure1;
private int actionPointsSecure2;

private int maxActionPoints = 10;
/// <summary>
/// Costs are compared with a strict &gt;, so at cost 2 a refill button is enabled only from 3
/// action points on.
/// </summary>
private int costs_battery = 2;
private int costs_ammo = 2;
private int costs_tyres = 2;

private float random;
private int globalPoints;
private int lastGlobalPoints;

private int battMulti;
/// <summary>
/// Base values before Start adds the car's multiplier; the floors are then recomputed, so 12 only
/// matches the base of 60.
/// </summary>
private int maxBattery = 60;
private int minBattery = 12;

private int currentBattery;
private int currentBatterySecure1;
private int currentBatterySecure2;
private int behaviour_battery_plus = 10;

private int maxAmmo = 10;
private int currentAmmo;
private int currentAmmoSecure1;
private int currentAmmoSecure2;
private int behaviour_ammo_plus = 2;

/// <summary>
/// Scratch slots for Shoot, filled with checkpoint hits and cleared at the end of each shot.
/// </summary>
private Transform[] targets = new Transform[3];

private int tyresMulti;
private int maxTyres = 60;
private int minTyres = 12;
private int currentTyres;
private int currentTyresSecure1;
private int currentTyresSecure2;
private int behaviour_tyres_plus = 10;

private float watch = 0;

public void Start (){
	// Copies the inspector values into their pairs; later code reads timePlus, pointPlus and
	// actionPointsPlus only through the pairs, so changing those fields after Start has no effect.
	LockTimePlus(timePlus);
	LockPointsPlus(pointPlus);
	LockActionPointsPlus(actionPointsPlus);
	LockMaxLocalPoints(maxLocalPoints);
		
	LockActionMin(1);
		
	maxBattery += theHudScript.theInitLevelScript.newCar.transform.GetComponent<CarBehaviour>().batteryMulti;
	// The floor is a fifth of the raised maximum, e.g. a batteryMulti of 20 gives a maximum of 80
	// and a floor of 16.
	minBattery = (int)Mathf.Round(0.2f * maxBattery);
	
	maxTyres += theHudScript.theInitLevelScript.newCar.transform.GetComponent<CarBehaviour>().tyresMulti;
	minTyres = (int)Mathf.Round(0.2f * maxTyres);
		
	// InitAction fills battery and tyres to their new maxima, so it has to follow the lines above.
	// The -1 tells SetCheckPoints there is no checkpoint to skip.
	InitAction();
	SetCheckPoints(-1);

	// The HUD bars take 0..1 fractions, and *1f avoids integer division: 5/10 would give 0.
	theHudScript.SetActionBar(currentActionPoints*1f/maxActionPoints);
	theHudScript.SetBatteryBar(currentBattery*1f/maxBattery);
	theHudScript.SetAmmoBar(currentAmmo*1f/maxAmmo);
	theHudScript.SetTyresBar(currentTyres*1f/maxTyres);
	theHudScript.ActivateBattery(currentActionPoints>costs_battery);
	theHudScript.ActivateAmmo(currentActionPoints>costs_ammo);
	theHudScript.ActivateTyres(currentActionPoints>costs_tyres);
}

public void Update (){
	if (CheckLockedActionMin () == true) {
		watch += Time.deltaTime;
		// Subtracting instead of zeroing keeps the overshoot, so a slow frame does not stretch the
		// next tick; a frame longer than two ticks still fires only one.
		if (watch >= GetUnlockedActionMin ()){
			watch -= GetUnlockedActionMin ();
			CheckTime ();
		}
	}
	else Numbers.PostError(0);
}

private void CheckTime () {
	if (
		CheckLockedCurrentTime () == true && 
		CheckLockedActionMin () == true
	){
		if (!theHudScript.gameOver){
			currentTime = GetUnlockedCurrentTime ();
			currentTime -= GetUnlockedActionMin ();
			// The clamp tops out at timeStart, so seconds added by Add beyond it are lost on the
			// next tick: with timeStart 60, 58 plus 5 gives 63, then 62 clamps to 60.
			currentTime = Mathf.Clamp (currentTime, 0, timeStart);
			// EndGame sets gameOver, so the guard above keeps this branch from running again; the
			// new time is still stored and shown.
			if (currentTime == 0 || escape == true) EndGame ();
			LockCurrentTime(currentTime);
			theHudScript.SetTimeText(currentTime);
		}
	}
	else Numbers.PostError(0);
	// The car raises throttleOn, and clearing it here means one unit of battery and tyres is
	// drained per tick that saw throttle, however often it was raised in between.
	if (theHudScript.theInitLevelScript.newCar.transform.GetComponent<CarBehaviour>().throttleOn){
		theHudScript.theInitLevelScript.newCar.transform.GetComponent<CarBehaviour>().throttleOn = false;
		if (CheckLockedBattery () == true && 
			CheckLockedActionMin () == true
		){
			currentBattery = GetUnlockedBattery ();
			currentBattery -= GetUnlockedActionMin ();
			currentBattery = Mathf.Clamp (currentBattery, minBattery, maxBattery);
			LockBattery (currentBattery);
			theHudScript.SetBatteryBar(currentBattery*1f/maxBattery);
			theHudScript.theInitLevelScript.newCar.transform.GetComponent<CarBehaviour>().batteryState = currentBattery*1f/maxBattery;
		}
		else Numbers.PostError(0);
		if (
			CheckLockedTyres () == true && 
			CheckLockedActionMin () == true
		){
			currentTyres = GetUnlockedTyres ();
			currentTyres -= GetUnlockedActionMin ();
			currentTyres = Mathf.Clamp (currentTyres, minTyres, maxTyres);
			LockTyres (currentTyres);
			theHudScript.SetTyresBar(currentTyres*1f/maxTyres);
			theHudScript.theInitLevelScript.newCar.transform.GetComponent<CarBehaviour>().tyresState = currentTyres*1f/maxTyres;
		}
		else Numbers.PostError(0);
	}
}

/// <summary>
/// Hides every live checkpoint through their parent, flags the HUD, and adds this round's points to
/// the saved total; if the points pair fails its check, the last working value of localPoints is
/// used.
/// </summary>
private void EndGame(){
	checkpointHolder.gameObject.SetActive(false);
	theHudScript.gameOver = true;
	globalPoints = Global.LoadGlobalPoints();
	if (CheckLockedLocalPoints ()) localPoints = GetUnlockedLocalPoints ();
	else Numbers.PostError(0);
	Global.SaveGlobalPoints(globalPoints + localPoints);
	theHudScript.SetFinalText("You got: "+localPoints+" Credits, Total: "+(globalPoints + localPoints).ToString("0"));
}

/// <summary>
/// t is a checkpointType cast to int: 0 points, 1 action points, 2 seconds; any other value only
/// uses up a checkpoint. The count drops before the switch whether or not the update passes its
/// check.
/// </summary>
public void Add (int t){
	checkpointsLeft--;
	switch (t){
		case 0:  //points
			if (
				CheckLockedLocalPoints () == true && 
				CheckLockedMaxLocalPoints () == true && 
				CheckLockedPointsPlus () == true
			){
				localPoints = GetUnlockedLocalPoints ();
				localPoints += GetUnlockedPointsPlus ();
				maxLocalPoints = GetUnlockedMaxLocalPoints ();
				// Points are capped, e.g. with a cap of 100, 95 plus a reward of 10 stores 100.
				localPoints = Mathf.Clamp (localPoints, 0, maxLocalPoints);
				LockLocalPoints (localPoints);
				theHudScript.SetPointBar(localPoints*1f/maxLocalPoints);
				theHudScript.SetPointText(localPoints+"/"+maxLocalPoints);
			}
			else Numbers.PostError(0);	
			break;
		case 2: //seconds
			if (
				CheckLockedCurrentTime () == true && 
				CheckLockedTimePlus () == true
			){
				currentTime = GetUnlockedCurrentTime ();
				// No clamp here; the next CheckTime tick limits the total to timeStart.
				currentTime += GetUnlockedTimePlus ();
				LockCurrentTime (currentTime);
				theHudScript.SetTimeText(currentTime);
			}
			else Numbers.PostError(0);
			break;
		case 1: //action
			if (
				CheckLockedActionPoints () == true && 
				CheckLockedActionPointsPlus () == true
			){
				currentActionPoints = GetUnlockedActionPoints ();
				currentActionPoints += GetUnlockedActionPointsPlus ();
				// With a maximum of 10, 8 plus a reward of 5 stores 10.
				currentActionPoints = Mathf.Clamp (currentActionPoints, 0, maxActionPoints);
				LockActionPoints (currentActionPoints);
				theHudScript.SetActionBar(currentActionPoints*1f/maxActionPoints);
				theHudScript.ActivateBattery(currentActionPoints>costs_battery);
				theHudScript.ActivateAmmo(currentActionPoints>costs_ammo);
				theHudScript.ActivateTyres(currentActionPoints>costs_tyres);
				theHudScript.SetActionText(currentActionPoints+"/"+maxActionPoints);
			}
			else Numbers.PostError (0);
			break;
	}
}


/// <summary>
/// Trades costs_battery action points for behaviour_battery_plus battery units, held within
/// minBattery..maxBattery.
/// </summary>
public void ActionBattery(){
	if (
		CheckLockedActionPoints () == true &&
		CheckLockedBattery () == true
	){
		currentActionPoints = GetUnlockedActionPoints ();
		currentBattery = GetUnlockedBattery ();
		
		// The action-point total is not clamped here, unlike in Add.
		currentActionPoints -= costs_battery;
		currentBattery += behaviour_battery_plus;
		currentBattery = Mathf.Clamp (currentBattery, minBattery, maxBattery);
		
		LockActionPoints (currentActionPoints);
		LockBattery (currentBattery);
		
		theHudScript.SetActionBar(currentActionPoints*1f/maxActionPoints);
		theHudScript.SetBatteryBar(currentBattery*1f/maxBattery);
		theHudScript.ActivateBattery(currentActionPoints>costs_battery);
		theHudScript.ActivateAmmo(currentActionPoints>costs_ammo);
		theHudScript.ActivateTyres(currentActionPoints>costs_tyres);
		theHudScript.SetActionText(currentActionPoints+"/"+maxActionPoints);
	}
	else Numbers.PostError(0);
}

public void ActionAmmo(){
	if (
		CheckLockedAmmo () == true &&  
		CheckLockedActionPoints () == true
	){
		currentActionPoints = GetUnlockedActionPoints ();
		currentAmmo = GetUnlockedAmmo ();
		
		currentActionPoints -= costs_ammo;
		currentAmmo += behaviour_ammo_plus;
		currentAmmo = Mathf.Clamp (currentAmmo, 0, maxAmmo);
		
		LockActionPoints (currentActionPoints);
		LockAmmo (currentAmmo);
		theHudScript.SetActionBar(currentActionPoints*1f/maxActionPoints);
		theHudScript.SetAmmoBar(currentAmmo*1f/maxAmmo);
		theHudScript.ActivateBattery(currentActionPoints>costs_battery);
		theHudScript.ActivateAmmo(currentActionPoints>costs_ammo);
		theHudScript.ActivateTyres(currentActionPoints>costs_tyres);
		// The fire button is re-enabled as soon as ammo is above zero.
		theHudScript.ActivateFire(currentAmmo>0);
		theHudScript.SetActionText(currentActionPoints+"/"+maxActionPoints);
	}
	else Numbers.PostError(0);
}

public void ActionTyres(){
	if (
		CheckLockedTyres () == true &&
		CheckLockedActionPoints () == true
	){
		currentActionPoints = GetUnlockedActionPoints ();
		currentTyres = GetUnlockedTyres ();
		
		currentActionPoints -= costs_tyres;
		currentTyres += behaviour_tyres_plus;
		// Tyres are floored at 2 here, not at minTyres as in CheckTime.
		currentTyres = Mathf.Clamp (currentTyres, 2, maxTyres);
		
		LockActionPoints (currentActionPoints);
		LockTyres (currentTyres);
		theHudScript.SetTyresBar(currentTyres*1f/maxTyres);
		theHudScript.SetActionBar(currentActionPoints*1f/maxActionPoints);
		theHudScript.ActivateBattery(currentActionPoints>costs_battery);
		theHudScript.ActivateAmmo(currentActionPoints>costs_ammo);
		theHudScript.ActivateTyres(currentActionPoints>costs_tyres);
		theHudScript.SetActionText(currentActionPoints+"/"+maxActionPoints);
	}
	else Numbers.PostError(0);
}

/// <summary>
/// Uses one unit of ammo per shot, the same value as the clock tick, before casting the shot.
/// </summary>
public void Fire () {
	if (
		CheckLockedAmmo () == true && 
		CheckLockedActionMin () == true
	){
		currentAmmo = GetUnlockedAmmo ();
		currentAmmo -= GetUnlockedActionMin ();
		currentAmmo = Mathf.Clamp (currentAmmo, 0, maxAmmo);
		LockAmmo (currentAmmo);
		Shoot ();
		theHudScript.ActivateFire(currentAmmo>0);
		theHudScript.SetAmmoBar(currentAmmo*1f/maxAmmo);
	}
	else Numbers.PostError(0);
}

/// <summary>
/// Starting state of a round: 0 points, 5 action points, full time, full battery and tyres, 5 ammo.
/// </summary>
private void InitAction (){
	LockLocalPoints (0);
	theHudScript.SetPointText(0+"/"+maxLocalPoints);

	currentActionPoints = 5;
	LockActionPoints (currentActionPoints);
	theHudScript.SetActionText(currentActionPoints+"/"+maxActionPoints);

	currentTime = timeStart;
	LockCurrentTime (currentTime);
	theHudScript.SetTimeText(currentTime);

	currentBattery = maxBattery;
	LockBattery (currentBattery);

	currentAmmo = 5;
	LockAmmo (currentAmmo);
	
	currentTyres = maxTyres;
	LockTyres (currentTyres);
}

/// <summary>
/// Casts 100 units along the car's forward axis through all colliders and keeps the hits tagged
/// checkpoint. The nearest of them is rewarded as if driven through; RaycastAll returns hits in no
/// set order, hence the distance comparisons.
/// </summary>
private void Shoot (){
	RaycastHit[] hits = Physics.RaycastAll(theHudScript.theInitLevelScript.newCar.transform.position,
		theHudScript.theInitLevelScript.newCar.transform.forward, 100f);
	
	int closestIndex = 0;
	int iterate = 0;
	foreach (RaycastHit hit in hits){
		if (hit.transform.tag == "checkpoint"){
			targets[iterate] = hit.transform;
			iterate++;
		}
	}
	
	// Picks the nearest filled slot: with slot 0 alone it is chosen, and with all three the
	// closest wins. For distances 30, 12 and 20, 30<12 fails and 12<20 holds, so slot 1 is picked.
	if (targets[0] != null && targets[1] != null){
		if (Vector3.Distance(theHudScript.theInitLevelScript.newCar.transform.position, targets[0].position) <
			(Vector3.Distance(theHudScript.theInitLevelScript.newCar.transform.position, targets[1].position))){
			if (targets[2] != null){
				if (Vector3.Distance(theHudScript.theInitLevelScript.newCar.transform.position, targets[0].position) <
					(Vector3.Distance(theHudScript.theInitLevelScript.newCar.transform.position, targets[2].position))){
					closestIndex = 0;
				}
				else closestIndex = 2;
			}
			else closestIndex = 0;
		}
		else {
			if (targets[2] != null){
				if (Vector3.Distance(theHudScript.theInitLevelScript.newCar.transform.position, targets[1].position) <
					(Vector3.Distance(theHudScript.theInitLevelScript.newCar.transform.position, targets[2].position))){
					closestIndex = 1;
				}
				else closestIndex = 2;
			}
			else closestIndex = 1;
		}
	}
	
	else closestIndex = 0;
	
	// If no checkpoint was hit, slot 0 is empty and the shot gives nothing.
	if (targets[closestIndex] != null){
		Add((int)targets[closestIndex].GetComponent<CheckpointDetect>().currentType);
		SetCheckPoints(targets[closestIndex].GetComponent<CheckpointDetect>().id);
	}
	
	// Clearing the slots keeps this shot's hits out of the next one.
	targets[0] = targets[1] = targets[2] = null;
}

/// <summary>
/// Shows the count, then either ends the round or replaces the live checkpoints with three at
/// different spawn points.
/// </summary>
public void SetCheckPoints (int id){
	theHudScript.SetCheckpointText(checkpointsLeft);
	if (checkpointsLeft > 0){
		for (int a = 0; a < generatedCp.Length; a++){
			if (generatedCp [a] != null) Destroy(generatedCp[a].gameObject);
		}
		var checkpointArrayNumber = new int [3];
		// The integer Random.Range excludes its maximum, so the index is always valid.
		checkpointArrayNumber[0] = Random.Range(0, theCPSpawnScript.checkpoints.Length);
		if (id == -1) {
			// First call: three consecutive spawn indices from a random start, wrapping, e.g. with
			// 5 points a start of 4 gives 4, 0, 1.
			checkpointArrayNumber[1] = (checkpointArrayNumber[0]+1) % theCPSpawnScript.checkpoints.Length;
			checkpointArrayNumber[2] = (checkpointArrayNumber[1]+1) % theCPSpawnScript.checkpoints.Length;
		}
		else{
			// Each step moves one index on, or two when one would land on id, so the checkpoint
			// just taken is not chosen again. With 5 points and id 3, a random 1 gives 1, 2, 4; a
			// random 3 gives 4, 0, 1.
			checkpointArrayNumber[0] = (checkpointArrayNumber[0] + ((checkpointArrayNumber[0] != id)?0:1)) % theCPSpawnScript.checkpoints.Length;
			checkpointArrayNumber[1] = (checkpointArrayNumber[0] + (((checkpointArrayNumber[0]+1)%theCPSpawnScript.checkpoints.Length) != id?1:2)) 
				% theCPSpawnScript.checkpoints.Length;
			checkpointArrayNumber[2] = (checkpointArrayNumber[1] + (((checkpointArrayNumber[1]+1)%theCPSpawnScript.checkpoints.Length) != id?1:2)) 
				% theCPSpawnScript.checkpoints.Length;
		}
		for (int i = 0; i < checkpointArrayNumber.Length; i++){
			// The prefab is chosen at random for each slot, and the checkpointType set on it
			// decides the reward.
			generatedCp[i] = (GameObject)Instantiate(
				checkpointArray[Random.Range(0,checkpointArray.Length)],
				theCPSpawnScript.checkpoints[checkpointArrayNumber[i]].position, Quaternion.identity);
			generatedCp[i].transform.GetComponent<CheckpointDetect>().theCheckPointScript = this;
			generatedCp[i].transform.GetComponent<CheckpointDetect>().id = checkpointArrayNumber[i];
			// Parenting under checkpointHolder lets EndGame hide all live checkpoints at once.
			generatedCp[i].transform.parent = checkpointHolder;
			theHudScript.setTargetPos(i, (int)generatedCp[i].transform.GetComponent<CheckpointDetect>().currentType, generatedCp[i].transform.position);
		}	
	}
	else EndGame();
}

//////////////////////////////
//CheckPoint & Locked Numbers/
//////////////////////////////

private bool CheckLockedCurrentTime (){
	// Lock writes the value shifted down into one copy and up into the other, so their difference
	// is fixed: (a - 324) - (a + 157) = -481 for any a. A change to either copy alone breaks that,
	// and callers skip their update and call Numbers.PostError.
	return ((currentTimeSecure1-currentTimeSecure2) == -481) ? true : false;
}
/// <summary>
/// Only the first copy is read back; the second exists for the check.
/// </summary>
private int GetUnlockedCurrentTime () {
	return currentTimeSecure1 + 324;
}
private void LockCurrentTime (int a){//324//157
	currentTimeSecure1 = a - 324;
	currentTimeSecure2 = a + 157;
}

/// <summary>
/// Every counter below follows the same scheme, each with its own pair of offsets.
/// </summary>
private bool CheckLockedBattery (){
	return ((currentBatterySecure1-currentBatterySecure2) == -661) ? true : false;
}
private int GetUnlockedBattery () {
	return currentBatterySecure1 + 438;
}
private void LockBattery (int a){//438//223
	currentBatterySecure1 = a - 438;
	currentBatterySecure2 = a + 223;
}

private bool CheckLockedTyres (){
	return ((currentTyresSecure1-currentTyresSecure2) == -564) ? true : false;
}
private int GetUnlockedTyres () {
	return currentTyresSecure1 + 375;
}
private void LockTyres (int a){//375//189
	currentTyresSecure1 = a - 375;
	currentTyresSecure2 = a + 189;
}

private bool CheckLockedAmmo (){
	return ((currentAmmoSecure1-currentAmmoSecure2) == -393) ? true : false;
}
private int GetUnlockedAmmo () {
	return currentAmmoSecure1 + 114;
}
private void LockAmmo (int a){//114//279
	currentAmmoSecure1 = a - 114;
	currentAmmoSecure2 = a + 279;
}

private bool CheckLockedLocalPoints (){
	return ((localPointsSecure1-localPointsSecure2) == -632) ? true : false;
}
private int GetUnlockedLocalPoints () {
	return localPointsSecure1 + 338;
}
private void LockLocalPoints (int a){//338//294
	localPointsSecure1 = a - 338;
	localPointsSecure2 = a + 294;
}

private bool CheckLockedActionPoints (){
	return ((actionPointsSecure1-actionPointsSecure2) == -551) ? true : false;
}
private int GetUnlockedActionPoints () {
	return actionPointsSecure1 + 187;
}
private void LockActionPoints (int a){//187//364
	actionPointsSecure1 = a - 187;
	actionPointsSecure2 = a + 364;
}

/// <summary>
/// Only Start locks this, with 1, so it reads back 1.
/// </summary>
private bool CheckLockedActionMin (){
	return ((actionMinSecure1-actionMinSecure2) == -380) ? true : false;
}
private int GetUnlockedActionMin () {
	return actionMinSecure1 + 125;
}
private void LockActionMin (int a){//125//255
	actionMinSecure1 = a - 125;
	actionMinSecure2 = a + 255;
}

private bool CheckLockedTimePlus (){
	return ((timePlusSecure1-timePlusSecure2) == -378) ? true : false;
}
private int GetUnlockedTimePlus () {
	return timePlusSecure1 + 205;
}
private void LockTimePlus (int a){//205//173
	timePlusSecure1 = a - 205;
	timePlusSecure2 = a + 173;
}
private bool CheckLockedPointsPlus (){
	return ((pointsPlusSecure1-pointsPlusSecure2) == -402) ? true : false;
}
private int GetUnlockedPointsPlus () {
	return pointsPlusSecure1 + 95;
}
private void LockPointsPlus (int a){//95//307
	pointsPlusSecure1 = a - 95;
	pointsPlusSecure2 = a + 307;
}
private bool CheckLockedActionPointsPlus (){
	return ((actionPointsPlusSecure1-actionPointsPlusSecure2) == -255) ? true : false;
}
private int GetUnlockedActionPointsPlus () {
	return actionPointsPlusSecure1 + 157;
}
private void LockActionPointsPlus (int a){//157//98
	actionPointsPlusSecure1 = a - 157;
	actionPointsPlusSecure2 = a + 98;
}
private bool CheckLockedMaxLocalPoints (){
	return ((maxLocalPointsSecure1-maxLocalPointsSecure2) == -405) ? true : false;
}
private int GetUnlockedMaxLocalPoints () {
	return maxLocalPointsSecure1 + 137;
}
private void LockMaxLocalPoints (int a){//137//268
	maxLocalPointsSecure1 = a - 137;
	maxLocalPointsSecure2 = a + 268;
}
}
