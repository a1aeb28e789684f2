/*
 * Drives a four-wheel car from touch and tilt input. Update turns screen touches into throttle,
 * brake and reverse flags and the filtered accelerometer into a steer angle. FixedUpdate applies
 * those flags as motor and brake torque on four WheelColliders. While all four wheels touch
 * ground, it also pushes the body sideways with an impulse scaled by velocitySensor's speed. Each
 * input change sets doSwitch, which Backlight consumes to swap the rear light material once. Start
 * multiplies speed and torque by CarBehaviour's factors, and battery and tyre state scale them
 * every frame.
 */
using UnityEngine;
 
public class DriftController : MonoBehaviour {
	public Gamemanager theGameManagerScript;
	private CarBehaviour theCarBehaviourScript;
	
	public WheelCollider flCollider;
	public WheelCollider frCollider;
	public WheelCollider rlCollider;
	public WheelCollider rrCollider;
	
	public Transform flWheelKpl;
	public Transform frWheelKpl;
	
	public Transform flWheel;
	public Transform frWheel;
	public Transform rlWheel;
	public Transform rrWheel;
	
	/// <summary>
	/// Its currentSpeed sets the strength and side of the sideways impulse.
	/// </summary>
	public VSensor2 velocitySensor;

	private float currentTorque = 70.0f;
	private float maxTorque = 120.0f;
	private float brakeTorque = 150.0f;
	private float centerOfScreen;
	
	private bool fingerIsLeft;
	private bool throttleOn;
	private bool backwardOn;
	private bool brakesOn;
	
	private float nowThrottle;
	private float velo;
	
	private float maxSpeed = 180.0f;
	private float maxSpeedWithBatteries = 140.0f;
	private float backwardTimer;
	
	private float accelX;
	private Vector3 inputVector;
	private float accelCam;
	private float smoothTime = 10.0f;
	private float smoothTime2 = 4.0f;
	private float currentAngle;
	private float currentAngleCam;
	public Quaternion rotAngle = Quaternion.identity;
	
	private bool isGrounded;
	
	private float targetVolume;
	private float targetPitch;
	
	public GameObject backlight1;
	/// <summary>
	/// Working copy of the backlight renderer's materials, refilled before each swap.
	/// </summary>
	public Material[] newMaterials;
	public Material matBacklightOn;
	public Material matBacklightOff;
	
	/// <summary>
	/// Raised on every throttle or brake change; Backlight clears it after one material swap so the
	/// renderer is only rewritten on changes.
	/// </summary>
	public bool doSwitch;
	
	
	private float xRef;
	/// <summary>
	/// Latched on the first airborne physics step, when xRef records the filtered tilt's y value;
	/// any grounded step clears it.
	/// </summary>
	private bool rotStarted = false;
	
	private WheelHit leftHit; 
	private WheelHit rightHit;
	
	public void Start (){
		Vector3 centerOfMass = rigidbody.centerOfMass;
		// A centre of mass lowered to y -0.2 reduces body roll in hard cornering.
		centerOfMass.y = -0.20f;
		rigidbody.centerOfMass = centerOfMass;	
		centerOfScreen = Screen.width / 2f;
		
		theCarBehaviourScript = (CarBehaviour)GetComponent(typeof(CarBehaviour));
		
		maxSpeed = maxSpeed * theCarBehaviourScript.maxSpeedMulti;
		maxTorque = maxTorque * theCarBehaviourScript.torqueMulti;
		brakeTorque = brakeTorque * theCarBehaviourScript.torqueMulti;
	}
	
	public void FixedUpdate (){
		if(theCarBehaviourScript.useControlling){
			isGrounded = rlCollider.isGrounded || rrCollider.isGrounded || flCollider.isGrounded || frCollider.isGrounded;
			
			if (throttleOn) {
				// Rear wheels get 75% of the front torque. Example: nowThrottle 1 and
				// currentTorque 120 give 90 at the rear and 120 at the front.
				rlCollider.motorTorque = nowThrottle * currentTorque*0.75f;
	        		rrCollider.motorTorque = nowThrottle * currentTorque*0.75f;
	        		flCollider.motorTorque = nowThrottle * currentTorque;
	        		frCollider.motorTorque = nowThrottle * currentTorque;
	        		rlCollider.brakeTorque = 0;
	        		rrCollider.brakeTorque = 0;
	        		flCollider.brakeTorque = 0;
	        		frCollider.brakeTorque = 0;
	        }
	        else if(brakesOn){
				rlCollider.motorTorque = 0;
	        		rrCollider.motorTorque = 0;
	        		flCollider.motorTorque = 0;
	        		frCollider.motorTorque = 0;
	        		// Rear wheels brake at 75% strength, which biases stopping force to the front.
	        		rlCollider.brakeTorque = brakeTorque*0.75f;
	        		rrCollider.brakeTorque = brakeTorque*0.75f;
	        		flCollider.brakeTorque = brakeTorque;
	        		frCollider.brakeTorque = brakeTorque;
	    	}
	    	else if(backwardOn){
			// Reverse drives all four wheels at 60% of currentTorque, whatever nowThrottle is.
			rlCollider.motorTorque = -currentTorque*0.6f;
	        		rrCollider.motorTorque = -currentTorque*0.6f;
	        		flCollider.motorTorque = -currentTorque*0.6f;
	        		frCollider.motorTorque = -currentTorque*0.6f;
	        		rlCollider.brakeTorque = 0;
	        		rrCollider.brakeTorque = 0;
	        		flCollider.brakeTorque = 0;
	        		frCollider.brakeTorque = 0;
	        }
			else {
				rlCollider.motorTorque = 0;
	        		rrCollider.motorTorque = 0;
	        		flCollider.motorTorque = 0;
	        		frCollider.motorTorque = 0;
	        		rlCollider.brakeTorque = 0;
	        		rrCollider.brakeTorque = 0;
	        		flCollider.brakeTorque = 0;
	        		frCollider.brakeTorque = 0;
	    	}
	    	
	    	flCollider.steerAngle = currentAngle;
	    	frCollider.steerAngle = currentAngle;
	    	
	    	if (isGrounded){
				rotStarted = false;
			}
		
			if (!isGrounded && !rotStarted){
				rotStarted = true;
				xRef = inputVector.y;
			}
			
			// Add extra sideways 'push':
			if(flCollider.isGrounded && frCollider.isGrounded && rlCollider.isGrounded && rrCollider.isGrounded)
				rigidbody.AddRelativeForce(velocitySensor.currentSpeed * Vector3.right * 40.0f, ForceMode.Impulse);
			
		} 
		else {
			rlCollider.motorTorque = 0;
	        rrCollider.motorTorque = 0;
	        flCollider.motorTorque = 0;
	        frCollider.motorTorque = 0;
        
	        // With control disabled, full brake torque holds the car in place.
	        rlCollider.brakeTorque = brakeTorque;
	        rrCollider.brakeTorque = brakeTorque;
	        flCollider.brakeTorque = brakeTorque;
	        frCollider.brakeTorque = brakeTorque;
		}
	}
	
public void Update () {
	if(theCarBehaviourScript.useControlling){	
		// Example: maxSpeed 180 and batteryState 0.5 give 180 * 0.8 = 144 km/h.
		maxSpeedWithBatteries = maxSpeed * (0.6f + 0.4f*theCarBehaviourScript.batteryState);
		maxSpeedWithBatteries = Mathf.Clamp(maxSpeedWithBatteries, 0, maxSpeed);
		
		velo = GetVelocity();
		
		if (velo > maxSpeedWithBatteries)
			currentTorque = 0.0f;
		else {
			currentTorque = maxTorque * (0.6f + 0.4f*theCarBehaviourScript.tyresState);
			currentTorque = Mathf.Clamp(currentTorque, 0, maxTorque);
		}

		// tilt
		LowPassFilterAccelerometer();

		currentAngle = 90.0f * accelX * 0.8f;
		currentAngleCam = 90.0f * accelCam;

		currentAngle = Mathf.Clamp(currentAngle, -30, 30);
		currentAngleCam = Mathf.Clamp(currentAngleCam, -30, 30);

		rotAngle = theCarBehaviourScript.cameraObj.localRotation = Quaternion.Euler(0,0,-currentAngleCam);


		
		if(Input.touchCount > 0){
		
			for(int i = 0 ; i < Input.touches.Length; i++){
	
				if (Input.touches[i].position.y > theCarBehaviourScript.theGUIScript.actionbarHeight){ // Prevents 'steering away' from button when pressing them
					fingerIsLeft = false;
					
					if(Input.touches[i].position.x < centerOfScreen)
						fingerIsLeft = true;
					else
						fingerIsLeft = false;
					
					// Left hand side of screen = gas
					if (fingerIsLeft == true){
					
						if (Input.touches[i].phase == TouchPhase.Began){ // Throttle
							throttleOn = true;
							theCarBehaviourScript.throttleOn = true;
							backwardOn = false;
							doSwitch = true;
						}
						
						if (Input.touches[i].phase == TouchPhase.Stationary){ // Throttle
							theCarBehaviourScript.throttleOn = true;
						}
						
						if (Input.touches[i].phase == TouchPhase.Ended){ // Throttle
							throttleOn = false;
							doSwitch = true;
						}
					}
	
					// Right hand side of screen = brakes
					if (fingerIsLeft == false){
						if (Input.touchCount < 2){ // If no second finger -> throttle off
							nowThrottle = 0;
							throttleOn = false;
							doSwitch = true;
						}
						if (Input.touches[i].phase == TouchPhase.Began){ // Brakes
							brakesOn = true;
							doSwitch = true;
						}
						
						if (backwardOn == true) {
							if (Input.touches[i].phase == TouchPhase.Stationary){ // Throttle
								theCarBehaviourScript.throttleOn = true;
							}
						}
						
							if (Input.touches[i].phase == TouchPhase.Ended){
								brakesOn = false;
								backwardOn = false;
								backwardTimer = 0;
								doSwitch = true;
							}
					} 
				}
			}
		}
		else {
			throttleOn = false;
			brakesOn = false;
			backwardOn = false;
		}
		
		if (brakesOn == true && frCollider.rpm == 0){
			backwardTimer += Time.deltaTime;
			// Braking at zero front-right rpm for half a second switches into reverse.
			if (backwardTimer > 0.5f){
				brakesOn = false;
				backwardOn = true;
				theCarBehaviourScript.throttleOn = true;
				backwardTimer = 0;
			}
		}
		
		// Throttle rises and falls at 2 per second, so a full ramp takes 0.5 s either way.
		if (throttleOn)
			nowThrottle += Time.deltaTime * 2.0f;
		else
			nowThrottle -= Time.deltaTime * 2.0f;
		
		nowThrottle = Mathf.Clamp(nowThrottle, 0 , 1.0f);
		
		MotorSound();
		
		audio.volume = Mathf.Lerp(audio.volume, targetVolume, Time.deltaTime * 1.5f);
		audio.volume = Mathf.Clamp(audio.volume, 0, theCarBehaviourScript.currentAudioVolume_Throttle);
		audio.pitch = Mathf.Lerp(audio.pitch, targetPitch, Time.deltaTime * 2.5f);
		
		// Runs after the flags are settled for this frame, so the light matches the current state.
		Backlight();
		ControlWheels();
	}
	else {
		throttleOn = false;
		backwardOn = false;
		brakesOn = false;
		audio.volume = 0;
		nowThrottle = 0;
	}
	
	// Wheel meshes spin about their local y axis, with the right-side wheels using negated rpm.
	// Each front mesh copies the rpm of the rear collider on its side.
	rlWheel.transform.rotation *= Quaternion.Euler(0,(rlCollider.rpm / 60.0f) * 360.0f * Time.deltaTime, 0);
	rrWheel.transform.rotation *= Quaternion.Euler(0,(-rrCollider.rpm / 60.0f) * 360.0f * Time.deltaTime, 0);
	flWheel.transform.rotation *= Quaternion.Euler(0,(rlCollider.rpm / 60.0f) * 360.0f * Time.deltaTime, 0);
	frWheel.transform.rotation *= Quaternion.Euler(0,(-rrCollider.rpm / 60.0f) * 360.0f * Time.deltaTime, 0);
}
	/// <summary>
	/// Copies each front collider's steer angle onto the yaw of its steering transform and keeps
	/// pitch and roll.
	/// </summary>
	public void ControlWheels () {
		Vector3 flAngles = flWheelKpl.transform.localEulerAngles;
		flAngles.y = flCollider.steerAngle;
		flWheelKpl.transform.localEulerAngles = flAngles;
		Vector3 frAngles = frWheelKpl.transform.localEulerAngles;
		frAngles.y = frCollider.steerAngle;
		frWheelKpl.transform.localEulerAngles = frAngles;
	}
	
	private float GetVelocity() {
		return 3.6f*rigidbody.velocity.magnitude;
	}
	
	public void LowPassFilterAccelerometer() {
	    accelCam = Mathf.Lerp(accelCam, Input.acceleration.x, smoothTime2 * Time.deltaTime);
	    inputVector = Vector3.Lerp (inputVector, Input.acceleration, smoothTime * Time.deltaTime);
	    accelX = inputVector.x;
	}
	
	public void MotorSound() {
		if (throttleOn == true)
			targetVolume = 1.0f;
		else
			targetVolume = 0.2f*theCarBehaviourScript.currentAudioVolume_Throttle;
		if (!isGrounded && !throttleOn)
			targetVolume = 0;
		if (Mathf.Abs(velo) < 10.0f && !throttleOn)
			targetVolume = 0;
			
		// Example: nowThrottle 0.5 at 70 km/h with a 140 limit gives 0.75 + 0.5 + 0.5 = 1.75.
		targetPitch = 0.75f + nowThrottle*1.0f + velo/maxSpeedWithBatteries;
		
	}
	
	/// <summary>
	/// Throttle wins over brakes. Throttle and the idle case set slot 0 to the off material;
	/// braking sets it on. The array is edited and then assigned back, because Unity's
	/// renderer.materials hands out a copy.
	/// </summary>
	public void Backlight(){
		
		if (throttleOn && doSwitch){
			newMaterials = backlight1.renderer.materials;
			newMaterials[0] = matBacklightOff;
			backlight1.renderer.materials = newMaterials;
			doSwitch = false;
		}
		else if (brakesOn && doSwitch){
			newMaterials = backlight1.renderer.materials;
			newMaterials[0] = matBacklightOn;
			backlight1.renderer.materials = newMaterials;
			doSwitch = false;
		}
		else if (doSwitch){
			newMaterials = backlight1.renderer.materials;
			newMaterials[0] = matBacklightOff;
			backlight1.renderer.materials = newMaterials;
			doSwitch = false;
		}
	}
}
