/*
 * Drives a four-wheel vehicle from touch and tilt input. Update turns the filtered accelerometer
 * into a steer angle and the screen touches into throttle, brake and reverse flags. FixedUpdate
 * turns those flags into motor and brake torque on the WheelColliders. Each main wheel collider
 * has a forward and a backward helper collider, and their grounding decides how each corner's
 * drive torque is split among the three. Torque and top speed are scaled once in Start by
 * CarBehaviour multipliers and every frame by its battery and tyre state. Nothing is driven while
 * CarBehaviour.useControlling is false.
 */
using UnityEngine;
 
public class CrawlerController : MonoBehaviour {
	private CarBehaviour theCarBehaviourScript;
	
	public Gamemanager theGameManagerScript;
	
	public WheelCollider flCollider;
	public WheelCollider frCollider;
	public WheelCollider rlCollider;
	public WheelCollider rrCollider;
	
	public WheelCollider flWcForward;
	public WheelCollider flWcBackward;
	public WheelCollider frWcForward;
	public WheelCollider frWcBackward;
	public WheelCollider rlWcForward;
	public WheelCollider rlWcBackward;
	public WheelCollider rrWcForward;
	public WheelCollider rrWcBackward;
	
	public Transform flWheel;
	public Transform frWheel;
	public Transform rlWheel;
	public Transform rrWheel;

	public Transform frWheelKpl;
	public Transform flWheelKpl;

	public float force;
	private float maxSlip = 5.0f;
	/// <summary>
	/// Only a starting value; Update recomputes it every frame from maxTorque and tyre state, or
	/// sets it to zero above the speed limit.
	/// </summary>
	private float currentTorque = 10.0f;
	private float maxTorque = 20.0f;
	private float brakeTorque = 30.0f;
	/// <summary>
	/// Half the screen width in pixels; touches left of it count as throttle, touches right of it
	/// as brake or reverse.
	/// </summary>
	private float centerOfScreen;
	
	private bool fingerIsLeft;
	private bool throttleOn;
	private bool backwardOn;
	private bool brakesOn;
	
	/// <summary>
	/// Throttle amount in the range 0 to 1, ramped in Update and multiplied into every forward
	/// motor torque.
	/// </summary>
	private float nowThrottle;
	private float velo;
	
	private float maxSpeed = 60.0f;
	private float maxSpeedWithBatteries = 60.0f;
	/// <summary>
	/// Seconds spent braking with the front-right wheel at zero rpm; once past 1 it switches
	/// braking into reverse.
	/// </summary>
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

	private WheelHit leftHit;
	private WheelHit rightHit;
	
	// Forward - backward calculations
	private float flf;
	/// <summary>
	/// Per-corner torque weights rebuilt every physics step: the f value feeds the forward helper,
	/// the m value the main collider and the r value the backward helper.
	/// </summary>
	private float flm;
	private float flr;
	
	private float frf;
	private float frm;
	private float frr;
	
	private float rlf;
	private float rlm;
	private float rlr;
	
	private float rrf;
	private float rrm;
	private float rrr;
	
	/// <summary>
	/// Set to true whenever the throttle or brake state changes.
	/// </summary>
	public bool doSwitch;
	
	public void Start (){
		// Moving the centre of mass down to y -0.5 makes the body harder to tip over on rough
		// ground.
		Vector3 centerOfMass = rigidbody.centerOfMass;
		centerOfMass.y = -0.50f;
		rigidbody.centerOfMass = centerOfMass;	
		centerOfScreen = Screen.width / 2f;
		
		// CarBehaviour must sit on the same GameObject; without it, every later method fails on
		// the null reference.
		theCarBehaviourScript = (CarBehaviour)GetComponent(typeof(CarBehaviour));
		
		// The multipliers apply once, so with maxSpeedMulti 1.5 the 60 limit becomes 90 for the
		// whole session.
		maxSpeed = maxSpeed * theCarBehaviourScript.maxSpeedMulti;
		maxTorque = maxTorque * theCarBehaviourScript.torqueMulti;
		brakeTorque = brakeTorque * theCarBehaviourScript.torqueMulti;
	}
	
	public void FixedUpdate (){	
		if(theCarBehaviourScript.useControlling){
		
			// Example for one corner: both helpers grounded give 0.5 forward, 0.5 backward and 0.1
			// main. Only the forward helper grounded gives 1 forward and 0.1 main. Neither helper
			// grounded puts the full 1 on the main collider, if it touches ground.
			flf = 1.0f * (flWcForward.isGrounded ? 1 : 0) * (flWcBackward.isGrounded ? 0.5f : 1.0f);
			flm = 1.0f * (flCollider.isGrounded ? 1 : 0) * ((!flWcForward.isGrounded && !flWcBackward.isGrounded) ? 1.0f : 0.1f);
			flr = 1.0f * (flWcBackward.isGrounded ? 1 : 0) * (flWcForward.isGrounded ? 0.5f : 1.0f);
			
			frf = 1.0f * (frWcForward.isGrounded ? 1 : 0) * (frWcBackward.isGrounded ? 0.5f : 1.0f);
			frm = 1.0f * (frCollider.isGrounded ? 1 : 0) * ((!frWcForward.isGrounded && !frWcBackward.isGrounded) ? 1.0f : 0.1f);
			frr = 1.0f * (frWcBackward.isGrounded ? 1 : 0) * (frWcForward.isGrounded ? 0.5f : 1.0f);
			
			rlf = 1.0f * (rlWcForward.isGrounded ? 1 : 0) * (rlWcBackward.isGrounded ? 0.5f : 1.0f);
			rlm = 1.0f * (rlCollider.isGrounded ? 1 : 0) * ((!rlWcForward.isGrounded && !rlWcBackward.isGrounded) ? 1.0f : 0.1f);
			rlr = 1.0f * (rlWcBackward.isGrounded ? 1 : 0) * (rlWcForward.isGrounded ? 0.5f : 1.0f);
			
			rrf = 1.0f * (rrWcForward.isGrounded ? 1 : 0) * (rrWcBackward.isGrounded ? 0.5f : 1.0f);
			rrm = 1.0f * (rrCollider.isGrounded ? 1 : 0) * ((!rrWcForward.isGrounded && !rrWcBackward.isGrounded) ? 1.0f : 0.1f);
			rrr = 1.0f * (rrWcBackward.isGrounded ? 1 : 0) * (rrWcForward.isGrounded ? 0.5f : 1.0f);
			
			// Read by MotorSound to silence the idle engine while airborne.
			isGrounded = rlCollider.isGrounded || rrCollider.isGrounded || flCollider.isGrounded || frCollider.isGrounded;
			
			// Throttle wins over brakes and brakes over reverse, so a left-hand touch overrides a
			// held brake.
			if (throttleOn) {
				
				// Rear main wheels get 75% of the front share. Example: nowThrottle 0.5,
				// currentTorque 20 and rlm 1 give 7.5 at the rear and 10 at the front.
				rlCollider.motorTorque = nowThrottle * currentTorque * 0.75f * rlm;
	        	rrCollider.motorTorque = nowThrottle * currentTorque * 0.75f * rrm;
	        	flCollider.motorTorque = nowThrottle * currentTorque * flm;
	        	frCollider.motorTorque = nowThrottle * currentTorque * frm;
	        	
	        	flWcForward.motorTorque = nowThrottle * currentTorque * flf;
				flWcBackward.motorTorque = nowThrottle * currentTorque * flr;
				
				frWcForward.motorTorque = nowThrottle * currentTorque * frf;
				frWcBackward.motorTorque = nowThrottle * currentTorque * frr;
				
				rlWcForward.motorTorque = nowThrottle * currentTorque * rlf;
				rlWcBackward.motorTorque = nowThrottle * currentTorque * rlr;
				
				rrWcForward.motorTorque = nowThrottle * currentTorque * rrf;
				rrWcBackward.motorTorque = nowThrottle * currentTorque * rrr;

	        	// Only the main colliders carry brake torque; the helper colliders' brakeTorque is
	        	// never set here.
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
	        	flWcForward.motorTorque = 0;
				flWcBackward.motorTorque = 0;
				frWcForward.motorTorque = 0;
				frWcBackward.motorTorque = 0;
				
				rlWcForward.motorTorque = 0;
				rlWcBackward.motorTorque = 0;
				rrWcForward.motorTorque = 0;
				rrWcBackward.motorTorque = 0;
				
	        	rlCollider.brakeTorque = brakeTorque;
	        	rrCollider.brakeTorque = brakeTorque;
	        	flCollider.brakeTorque = brakeTorque;
	        	frCollider.brakeTorque = brakeTorque;
	    	}
	    	else if(backwardOn){
	    		if (rlCollider.isGrounded) {
					rlCollider.GetGroundHit(out leftHit);
				}
				if( rrCollider.isGrounded) {
					rrCollider.GetGroundHit(out rightHit);
				}
	    		// In reverse the main colliders take the full negative torque without nowThrottle,
	    		// with 75% at the front, while the helpers are still scaled by nowThrottle.
	    		rlCollider.motorTorque = -currentTorque * rlm;
	        	rrCollider.motorTorque = -currentTorque * rrm;
	        	flCollider.motorTorque = -currentTorque * 0.75f * flm;
	        	frCollider.motorTorque = -currentTorque * 0.75f * frm;

	        	flWcForward.motorTorque = -nowThrottle * currentTorque * flf;
				flWcBackward.motorTorque = -nowThrottle * currentTorque * flr;
				
				frWcForward.motorTorque = -nowThrottle * currentTorque * frf;
				frWcBackward.motorTorque = -nowThrottle * currentTorque * frr;
				
				rlWcForward.motorTorque = -nowThrottle * currentTorque * rlf;
				rlWcBackward.motorTorque = -nowThrottle * currentTorque * rlr;
				
				rrWcForward.motorTorque = -nowThrottle * currentTorque * rrf;
				rrWcBackward.motorTorque = -nowThrottle * currentTorque * rrr;
	    	
	    	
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
	        	flWcForward.motorTorque = 0;
				flWcBackward.motorTorque = 0;
				frWcForward.motorTorque = 0;
				frWcBackward.motorTorque = 0;
				
				rlWcForward.motorTorque = 0;
				rlWcBackward.motorTorque = 0;
				rrWcForward.motorTorque = 0;
				rrWcBackward.motorTorque = 0;

	        	rlCollider.brakeTorque = 0;
	        	rrCollider.brakeTorque = 0;
	        	flCollider.brakeTorque = 0;
	        	frCollider.brakeTorque = 0;
	    	}
	    	// Only the front main colliders steer; the helper colliders keep their own angle.
	    	flCollider.steerAngle = currentAngle;
	    	frCollider.steerAngle = currentAngle;
		} 
		else {
			// With control disabled, all wheels are held with full brake torque so the vehicle
			// cannot roll away.
			rlCollider.motorTorque = 0;
	        rrCollider.motorTorque = 0;
	        flCollider.motorTorque = 0;
	        frCollider.motorTorque = 0;
	        
	        rlCollider.brakeTorque = brakeTorque;
	        rrCollider.brakeTorque = brakeTorque;
	        flCollider.brakeTorque = brakeTorque;
	        frCollider.brakeTorque = brakeTorque;
	        
	        flWcForward.motorTorque = 0;
			flWcBackward.motorTorque = 0;
			frWcForward.motorTorque = 0;
			frWcBackward.motorTorque = 0;
			rlWcForward.motorTorque = 0;
			rlWcBackward.motorTorque = 0;
			rrWcForward.motorTorque = 0;
			rrWcBackward.motorTorque = 0;
		}
	}
	public void Update () {
		if(theCarBehaviourScript.useControlling){
			// Example: batteryState 0.5 gives 60 * (0.6 + 0.2) = 48 km/h; the clamp caps it at
			// maxSpeed if batteryState goes above 1.
			maxSpeedWithBatteries = maxSpeed * (0.6f + 0.4f*theCarBehaviourScript.batteryState);
			maxSpeedWithBatteries = Mathf.Clamp(maxSpeedWithBatteries, 0, maxSpeed);
			
			velo = GetVelocity();
			
			// Above the limit, drive torque is zero and the vehicle coasts until it drops back
			// under the limit.
			if (velo > maxSpeedWithBatteries)
				currentTorque = 0.0f;
			else {
				// Example: maxTorque 20 and tyresState 0 give 12, so worn tyres still leave 60% of
				// the torque.
				currentTorque = maxTorque * (0.6f + 0.4f*theCarBehaviourScript.tyresState);
				currentTorque = Mathf.Clamp(currentTorque, 0, maxTorque);
			}

			// tilt
			LowPassFilterAccelerometer();

			// Example: accelX 0.3 gives 90 * 0.3 * 0.8 = 21.6 degrees of steering; 0.5 would give
			// 36 and is clamped to 30.
			currentAngle = 90.0f * accelX * 0.8f;
			currentAngleCam = 90.0f * accelCam;

			currentAngle = Mathf.Clamp(currentAngle, -30, 30);
			currentAngleCam = Mathf.Clamp(currentAngleCam, -30, 30);

			// The camera rolls against the tilt, and the same rotation is kept in rotAngle for
			// other readers.
			rotAngle = theCarBehaviourScript.cameraObj.localRotation = Quaternion.Euler(0,0,-currentAngleCam);
			
			if(Input.touchCount > 0){
				for(int i = 0 ; i < Input.touches.Length; i++){
					// Only touches above the action bar count, so a press on a GUI button steers
					// nothing.
					if (Input.touches[i].position.y > theCarBehaviourScript.theGUIScript.actionbarHeight){ // Prevents 'steering away' from button when pressing them
						fingerIsLeft = false;
						
						if(Input.touches[i].position.x < centerOfScreen)
							fingerIsLeft = true;
						else fingerIsLeft = false;
						
						// Left hand side of screen = gas
						if (fingerIsLeft == true){
						
							// A new left touch starts throttle and cancels reverse; a held still
							// finger keeps re-asserting CarBehaviour's throttle flag.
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
							// A right-hand touch with no second finger cuts throttle at once, not
							// through the ramp-down.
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
							
								// Lifting the brake finger ends braking and reverse together and
								// restarts the standstill timer.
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
			
			// The check needs the front-right rpm at exactly 0, so braking must have fully stopped
			// that wheel for over a second before reverse engages.
			if (brakesOn == true && frCollider.rpm == 0){
				backwardTimer += Time.deltaTime;
				if (backwardTimer > 1.0f){
					brakesOn = false;
					backwardOn = true;
					theCarBehaviourScript.throttleOn = true;
					backwardTimer = 0;
				}
			}
			
			// Throttle rises at 10 per second (full in 0.1 s) and falls at 4 per second (empty in
			// 0.25 s).
			if (throttleOn)
				nowThrottle += Time.deltaTime * 10.0f;
			else
				nowThrottle -= Time.deltaTime * 4.0f;
			
			nowThrottle = Mathf.Clamp(nowThrottle, 0 , 1.0f);
			
			
			ControlWheels();
			
			MotorSound();
			
			// Volume and pitch ease toward MotorSound's targets instead of jumping; volume never
			// exceeds CarBehaviour's throttle volume.
			audio.volume = Mathf.Lerp(audio.volume, targetVolume, Time.deltaTime * 1.5f);
			audio.volume = Mathf.Clamp(audio.volume, 0, theCarBehaviourScript.currentAudioVolume_Throttle);
			audio.pitch = Mathf.Lerp(audio.pitch, targetPitch, Time.deltaTime * 2.5f);
		}
		else {
			// Flags are cleared so no stale input drives the car when control returns.
			throttleOn = false;
			backwardOn = false;
			brakesOn = false;
			audio.volume = 0;
			nowThrottle = 0;
		}
		
		// rpm / 60 * 360 is degrees per second. Example: 120 rpm gives 720 deg/s, which is 14.4
		// degrees in a 0.02 s frame.
		rlWheel.transform.rotation *= Quaternion.Euler((rlCollider.rpm / 60.0f) * 360.0f * Time.deltaTime, 0, 0);
		rrWheel.transform.rotation *= Quaternion.Euler((rrCollider.rpm / 60.0f) * 360.0f * Time.deltaTime, 0, 0);
		flWheel.transform.Rotate((flCollider.rpm / 60.0f) * 360.0f * Time.deltaTime, 0 ,0);
		frWheel.transform.Rotate((frCollider.rpm / 60.0f) * 360.0f * Time.deltaTime, 0 ,0);
	}
	
	/// <summary>
	/// Copies each front collider's steer angle onto the yaw of its steering transform and keeps
	/// that transform's pitch and roll.
	/// </summary>
	public void ControlWheels () {
		Vector3 flAngles = flWheelKpl.localEulerAngles;
		flAngles.y = flCollider.steerAngle;
		flWheelKpl.localEulerAngles = flAngles;
		Vector3 frAngles = frWheelKpl.localEulerAngles;
		frAngles.y = frCollider.steerAngle;
		frWheelKpl.localEulerAngles = frAngles;
	}
	
	/// <summary>
	/// Converts metres per second to km/h, so 10 m/s reads as 36.
	/// </summary>
	private float GetVelocity() {
		return 3.6f*rigidbody.velocity.magnitude;
	}
	
	/// <summary>
	/// Two exponential smoothers over the raw accelerometer. At deltaTime 0.02 the camera value
	/// moves 8% toward the input per frame and the steering vector 20%, so the camera lags the
	/// steering.
	/// </summary>
	public void LowPassFilterAccelerometer() {
	    accelCam = Mathf.Lerp(accelCam, Input.acceleration.x, smoothTime2 * Time.deltaTime);
	    inputVector = Vector3.Lerp (inputVector, Input.acceleration, smoothTime * Time.deltaTime);
	    accelX = inputVector.x;
	}
	
	/// <summary>
	/// Engine volume is full under throttle and otherwise a fifth of CarBehaviour's throttle
	/// volume. It drops to zero when coasting airborne or below 10 km/h.
	/// </summary>
	public void MotorSound() {
		if (throttleOn == true)
			targetVolume = 1.0f;
		else
			targetVolume = 0.2f*theCarBehaviourScript.currentAudioVolume_Throttle;
		if (!isGrounded && !throttleOn)
			targetVolume = 0;
		if (Mathf.Abs(velo) < 10.0f && !throttleOn)
			targetVolume = 0;
			
		// Example: nowThrottle 1 at the battery speed limit gives 0.65 + 0.8 + 0.25 = 1.7.
		targetPitch = 0.65f + nowThrottle*0.8f + 0.25f*velo/maxSpeedWithBatteries;
		
	}
}
