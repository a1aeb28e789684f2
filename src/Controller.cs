/*
 * Drives a four-wheel car from phone input: touches on the left or right half of the screen choose
 * throttle, brake or reverse, and accelerometer tilt steers the front wheels and rolls the camera.
 * Update reads input, takes speed and torque limits from the CarBehaviour component's battery and
 * tyre state, and sets the mode flags and throttle ramp. FixedUpdate turns those flags into motor
 * torque, brake torque, sideways friction and particles, and pushes the body with forces while it
 * is airborne. The doSwitch flag, set on touch changes, makes Backlight swap the rear light
 * material once. When CarBehaviour.useControlling is false, input is cleared and all four wheels
 * brake.
 */
using System;
using UnityEngine;

[Serializable]
public class Controller : MonoBehaviour
{
	private CarBehaviour theCarBehaviourScript;

	public WheelCollider flCollider;

	public WheelCollider frCollider;

	public WheelCollider rlCollider;

	public WheelCollider rrCollider;

	public Transform flWheel;

	public Transform frWheel;

	public Transform rlWheel;

	public Transform rrWheel;

	public Transform flWheelHolder;

	public Transform frWheelHolder;

	public ParticleSystem particles;

	public ParticleSystem particles_slip_left;

	public ParticleSystem particles_slip_right;

	private float maxSlip;

	private float currentTorque;

	public float maxTorque;

	private float brakeTorque;

	private float centerOfScreen;

	private bool fingerIsLeft;

	private bool throttleOn;

	private bool backwardOn;

	private bool brakesOn;

	private float nowThrottle;

	private float velo;

	private float maxSpeed;

	private float maxSpeedWithBatteries;

	private float backwardTimer;

	private float accelX;

	private Vector3 inputVector;

	private float accelCam;

	private float smoothTime;

	private float smoothTime2;

	private float currentAngle;

	private float currentAngleCam;

	public Quaternion rotAngle;

	private bool isGrounded;

	private float targetVolume;

	private float targetPitch;

	public GameObject backlight1;

	public GameObject backlight2;

	public bool doSwitch;

	public Material[] newMaterials;

	public Material matBacklightOn;

	public Material matBacklightOff;

	public Transform dirX1;

	public Transform dirX2;

	private float xRef;

	private bool rotStarted;

	private WheelHit leftHit;

	private WheelHit rightHit;

	private float maxTouchY;

	public Controller()
	{
		maxSlip = 5f;
		currentTorque = 70f;
		maxTorque = 70f;
		brakeTorque = 80f;
		maxSpeed = 140f;
		maxSpeedWithBatteries = 140f;
		smoothTime = 10f;
		smoothTime2 = 4f;
		rotAngle = Quaternion.identity;
	}

	public virtual void Start()
	{
		// centerOfMass is a struct property, so it is copied, edited and written back. A lower
		// centre of mass makes the body less prone to rolling.
		Vector3 centerOfMass = rigidbody.centerOfMass;
		centerOfMass.y = -0.2f;
		rigidbody.centerOfMass = centerOfMass;
		centerOfScreen = Screen.width / 2f;
		theCarBehaviourScript = (CarBehaviour)transform.GetComponent(typeof(CarBehaviour));
		particles.gameObject.SetActive(theCarBehaviourScript.theGameManagerScript.useParticles);
		particles_slip_left.gameObject.SetActive(theCarBehaviourScript.theGameManagerScript.useParticles);
		particles_slip_right.gameObject.SetActive(theCarBehaviourScript.theGameManagerScript.useParticles);
		maxSpeed *= theCarBehaviourScript.maxSpeedMulti;
		maxTorque *= theCarBehaviourScript.torqueMulti;
		brakeTorque *= theCarBehaviourScript.torqueMulti;
		// Touch y counts up from the bottom of the screen, so touches above 76% of the height are
		// ignored. For example, on a 1080 px screen the cut-off is 820.8.
		maxTouchY = 76f * Screen.height / 100f;
	}

	public virtual void FixedUpdate()
	{
		if (theCarBehaviourScript.useControlling)
		{
			// velo is in km/h and is set in Update, so FixedUpdate uses the last frame's value.
			// Below 5 km/h the full stiffness of 1 grips; above it, 0.022 lets the tyres slide
			// sideways.
			if (velo < 5f)
			{
				WheelFrictionCurve flFriction = flCollider.sidewaysFriction;
				flFriction.stiffness = 1f;
				flCollider.sidewaysFriction = flFriction;
				WheelFrictionCurve frFriction = frCollider.sidewaysFriction;
				frFriction.stiffness = 1f;
				frCollider.sidewaysFriction = frFriction;
				WheelFrictionCurve rlFriction = rlCollider.sidewaysFriction;
				rlFriction.stiffness = 1f;
				rlCollider.sidewaysFriction = rlFriction;
				WheelFrictionCurve rrFriction = rrCollider.sidewaysFriction;
				rrFriction.stiffness = 1f;
				rrCollider.sidewaysFriction = rrFriction;
			}
			else
			{
				WheelFrictionCurve flFriction = flCollider.sidewaysFriction;
				flFriction.stiffness = 0.022f;
				flCollider.sidewaysFriction = flFriction;
				WheelFrictionCurve frFriction = frCollider.sidewaysFriction;
				frFriction.stiffness = 0.022f;
				frCollider.sidewaysFriction = frFriction;
				WheelFrictionCurve rlFriction = rlCollider.sidewaysFriction;
				rlFriction.stiffness = 0.022f;
				rlCollider.sidewaysFriction = rlFriction;
				WheelFrictionCurve rrFriction = rrCollider.sidewaysFriction;
				rrFriction.stiffness = 0.022f;
				rrCollider.sidewaysFriction = rrFriction;
			}
			// The car counts as grounded if any one wheel touches.
			isGrounded = rlCollider.isGrounded || rrCollider.isGrounded || flCollider.isGrounded || frCollider.isGrounded;
			if (throttleOn)
			{
				if (isGrounded)
				{
					particles.Play();
				}
				else
				{
					particles.Stop();
				}
				if (rlCollider.isGrounded)
				{
					rlCollider.GetGroundHit(out leftHit);
					// Dust shows when sideways slip exceeds maxSlip, or while speed is under
					// 80/140 of the current limit. With a 140 km/h limit that is below 80 km/h, so
					// pulling away at low speed always shows it.
					if (!(Mathf.Abs(leftHit.sidewaysSlip) <= maxSlip) || Mathf.Abs(velo) < 80f * maxSpeedWithBatteries / 140f)
					{
						particles_slip_left.Play();
					}
					else
					{
						particles_slip_left.Stop();
					}
				}
				else
				{
					particles_slip_left.Stop();
				}
				if (rrCollider.isGrounded)
				{
					rrCollider.GetGroundHit(out rightHit);
					if (!(Mathf.Abs(rightHit.sidewaysSlip) <= maxSlip) || Mathf.Abs(velo) < 80f * maxSpeedWithBatteries / 140f)
					{
						particles_slip_right.Play();
					}
					else
					{
						particles_slip_right.Stop();
					}
				}
				else
				{
					particles_slip_right.Stop();
				}
				// Rear wheels get 75% of the front torque. For example, with currentTorque 70 and
				// nowThrottle 0.5, the front wheels get 35 and the rear wheels 26.25.
				rlCollider.motorTorque = nowThrottle * currentTorque * 0.75f;
				rrCollider.motorTorque = nowThrottle * currentTorque * 0.75f;
				flCollider.motorTorque = nowThrottle * currentTorque;
				frCollider.motorTorque = nowThrottle * currentTorque;
				rlCollider.brakeTorque = 0f;
				rrCollider.brakeTorque = 0f;
				flCollider.brakeTorque = 0f;
				frCollider.brakeTorque = 0f;
			}
			else if (brakesOn)
			{
				particles.Stop();
				particles_slip_left.Stop();
				particles_slip_right.Stop();
				rlCollider.motorTorque = 0f;
				rrCollider.motorTorque = 0f;
				flCollider.motorTorque = 0f;
				frCollider.motorTorque = 0f;
				// Braking removes all motor torque and applies the full brakeTorque to every
				// wheel.
				rlCollider.brakeTorque = brakeTorque;
				rrCollider.brakeTorque = brakeTorque;
				flCollider.brakeTorque = brakeTorque;
				frCollider.brakeTorque = brakeTorque;
			}
			else if (backwardOn)
			{
				particles.Stop();
				// Unlike the throttle branch, a rear wheel that leaves the ground keeps its slip
				// particles in their last state.
				if (rlCollider.isGrounded)
				{
					rlCollider.GetGroundHit(out leftHit);
					if (!(Mathf.Abs(leftHit.sidewaysSlip) <= maxSlip))
					{
						particles_slip_left.Play();
					}
					else
					{
						particles_slip_left.Stop();
					}
				}
				if (rrCollider.isGrounded)
				{
					rrCollider.GetGroundHit(out rightHit);
					if (!(Mathf.Abs(rightHit.sidewaysSlip) <= maxSlip))
					{
						particles_slip_right.Play();
					}
					else
					{
						particles_slip_right.Stop();
					}
				}
				// Reverse ignores nowThrottle and drives all four wheels at 60% of currentTorque,
				// for example -42 with a torque of 70.
				rlCollider.motorTorque = (0f - currentTorque) * 0.6f;
				rrCollider.motorTorque = (0f - currentTorque) * 0.6f;
				flCollider.motorTorque = (0f - currentTorque) * 0.6f;
				frCollider.motorTorque = (0f - currentTorque) * 0.6f;
				rlCollider.brakeTorque = 0f;
				rrCollider.brakeTorque = 0f;
				flCollider.brakeTorque = 0f;
				frCollider.brakeTorque = 0f;
			}
			else
			{
				particles.Stop();
				particles_slip_left.Stop();
				particles_slip_right.Stop();
				rlCollider.motorTorque = 0f;
				rrCollider.motorTorque = 0f;
				flCollider.motorTorque = 0f;
				frCollider.motorTorque = 0f;
				rlCollider.brakeTorque = 0f;
				rrCollider.brakeTorque = 0f;
				flCollider.brakeTorque = 0f;
				frCollider.brakeTorque = 0f;
			}
			flCollider.steerAngle = currentAngle;
			frCollider.steerAngle = currentAngle;
			if (isGrounded)
			{
				rotStarted = false;
			}
			// On leaving the ground, the current tilt inputVector.y is stored as a reference.
			// While airborne, tilting away from it pushes at dirX1 and dirX2 along their up axes
			// with 10000 times the difference, so a difference of 0.1 gives 1000 at each point.
			if (!isGrounded && !rotStarted)
			{
				rotStarted = true;
				xRef = inputVector.y;
			}
			if (!isGrounded && rotStarted)
			{
				rigidbody.AddForceAtPosition(10000f * (xRef - inputVector.y) * dirX1.up, dirX1.position);
				rigidbody.AddForceAtPosition(10000f * (xRef - inputVector.y) * dirX2.up, dirX2.position);
			}
		}
		else
		{
			// With controls off, the car is held by full brakes and no drive.
			particles.Stop();
			particles_slip_left.Stop();
			particles_slip_right.Stop();
			rlCollider.motorTorque = 0f;
			rrCollider.motorTorque = 0f;
			flCollider.motorTorque = 0f;
			frCollider.motorTorque = 0f;
			rlCollider.brakeTorque = brakeTorque;
			rrCollider.brakeTorque = brakeTorque;
			flCollider.brakeTorque = brakeTorque;
			frCollider.brakeTorque = brakeTorque;
		}
	}

	public virtual void Update()
	{
		if (theCarBehaviourScript.useControlling)
		{
			// The speed limit runs from 60% of maxSpeed at batteryState 0 to 100% at 1. For
			// example, 0.5 gives 0.8 × 140 = 112 km/h.
			maxSpeedWithBatteries = maxSpeed * (0.6f + 0.4f * theCarBehaviourScript.batteryState);
			maxSpeedWithBatteries = Mathf.Clamp(maxSpeedWithBatteries, 0f, maxSpeed);
			velo = GetVelocity();
			// Over the limit, motor torque is cut to zero until speed drops. Otherwise tyre state
			// scales it the same way, so tyresState 0.5 gives 56 of 70.
			if (velo > maxSpeedWithBatteries)
			{
				currentTorque = 0f;
			}
			else
			{
				currentTorque = maxTorque * (0.6f + 0.4f * theCarBehaviourScript.tyresState);
				currentTorque = Mathf.Clamp(currentTorque, 0f, maxTorque);
			}
			LowPassFilterAccelerometer();
			// Steering is 72 × accelX, clamped to ±30°, so it saturates at about 0.417. The camera
			// uses 90 × accelCam, clamped to ±30°, so it saturates at 1/3 and follows a slower
			// filter.
			currentAngle = 90f * accelX * 0.8f;
			currentAngleCam = 90f * accelCam;
			currentAngle = Mathf.Clamp(currentAngle, -30f, 30f);
			currentAngleCam = Mathf.Clamp(currentAngleCam, -30f, 30f);
			rotAngle = (theCarBehaviourScript.cameraObj.localRotation = Quaternion.Euler(0f, 0f, 0f - currentAngleCam));
			if (Input.touchCount > 0)
			{
				Touch[] touches = Input.touches;
				for (int i = 0; i < touches.Length; i++)
				{
					// Only touches between the action bar and maxTouchY are processed.
					if (touches[i].position.y > theCarBehaviourScript.theGUIScript.actionbarHeight && touches[i].position.y < maxTouchY)
					{
						fingerIsLeft = !(touches[i].position.x >= centerOfScreen);
						if (fingerIsLeft)
						{
							if (touches[i].phase == TouchPhase.Began)
							{
								throttleOn = true;
								theCarBehaviourScript.throttleOn = true;
								backwardOn = false;
								doSwitch = true;
							}
							if (touches[i].phase == TouchPhase.Stationary || touches[i].phase == TouchPhase.Moved)
							{
								theCarBehaviourScript.throttleOn = true;
							}
							if (touches[i].phase == TouchPhase.Ended)
							{
								throttleOn = false;
								doSwitch = true;
							}
						}
						if (!fingerIsLeft)
						{
							// A right-hand touch with no second finger cancels throttle and zeroes
							// the ramp at once. Throttle only survives alongside a brake touch
							// when two fingers are down.
							if (Input.touchCount < 2)
							{
								nowThrottle = 0f;
								throttleOn = false;
								doSwitch = true;
							}
							if (touches[i].phase == TouchPhase.Began)
							{
								brakesOn = true;
								doSwitch = true;
							}
							if (backwardOn && (touches[i].phase == TouchPhase.Stationary || touches[i].phase == TouchPhase.Moved))
							{
								theCarBehaviourScript.throttleOn = true;
							}
							// Lifting the brake finger ends both braking and reverse and resets
							// the reverse timer.
							if (touches[i].phase == TouchPhase.Ended)
							{
								brakesOn = false;
								backwardOn = false;
								backwardTimer = 0f;
								doSwitch = true;
							}
						}
					}
				}
			}
			// A brake held while the front-right wheel is fully stopped for more than 0.5 s
			// switches to reverse. The timer keeps counting across separate stops until it fires or
			// the brake finger lifts.
			if (brakesOn && frCollider.rpm == 0f)
			{
				backwardTimer += Time.deltaTime;
				if (backwardTimer > 0.5f)
				{
					brakesOn = false;
					backwardOn = true;
					theCarBehaviourScript.throttleOn = true;
					backwardTimer = 0f;
				}
			}
			if (throttleOn)
			{
				// The ramp moves at 2 per second, so full throttle comes after 0.5 s and release
				// takes as long.
				nowThrottle += Time.deltaTime * 2f;
			}
			else
			{
				nowThrottle -= Time.deltaTime * 2f;
			}
			nowThrottle = Mathf.Clamp(nowThrottle, 0f, 1f);
			ControlWheels();
			MotorSound();
			// Volume eases toward targetVolume and is then capped by currentAudioVolume_Throttle,
			// so a target of 1 ends up at that cap.
			audio.volume = Mathf.Lerp(audio.volume, targetVolume, Time.deltaTime * 1.5f);
			audio.volume = Mathf.Clamp(audio.volume, 0f, theCarBehaviourScript.currentAudioVolume_Throttle);
			audio.pitch = Mathf.Lerp(audio.pitch, targetPitch, Time.deltaTime * 2.5f);
			Backlight();
		}
		else
		{
			throttleOn = false;
			backwardOn = false;
			brakesOn = false;
			audio.volume = 0f;
			nowThrottle = 0f;
		}
		// rpm / 60 × 360 gives degrees per second, multiplied by the frame time. For example, 60
		// rpm over 0.02 s turns the wheel 7.2°. Left wheels use the negated angle. This runs even
		// with controls off, so the wheels keep turning while the car coasts.
		rlWheel.transform.rotation = rlWheel.transform.rotation * Quaternion.Euler(0f, 0f, (0f - rlCollider.rpm) / 60f * 360f * Time.deltaTime);
		rrWheel.transform.rotation = rrWheel.transform.rotation * Quaternion.Euler(0f, 0f, rrCollider.rpm / 60f * 360f * Time.deltaTime);
		flWheel.transform.Rotate(0f, 0f, (0f - flCollider.rpm) / 60f * 360f * Time.deltaTime);
		frWheel.transform.Rotate(0f, 0f, frCollider.rpm / 60f * 360f * Time.deltaTime);
	}

	public virtual void ControlWheels()
	{
		// Copies each front collider's steer angle onto its holder's local y rotation.
		// localEulerAngles is a struct, so each is copied, edited and assigned back.
		Vector3 flAngles = flWheelHolder.transform.localEulerAngles;
		flAngles.y = flCollider.steerAngle;
		flWheelHolder.transform.localEulerAngles = flAngles;
		Vector3 frAngles = frWheelHolder.transform.localEulerAngles;
		frAngles.y = frCollider.steerAngle;
		frWheelHolder.transform.localEulerAngles = frAngles;
	}

	private float GetVelocity()
	{
		// Converts the speed of the rigidbody from m/s to km/h.
		return 3.6f * rigidbody.velocity.magnitude;
	}

	public virtual void LowPassFilterAccelerometer()
	{
		// Exponential smoothing with t = rate × deltaTime. At 60 fps t is about 0.067 for the
		// camera and 0.167 for steering. Lerp clamps t to 1, so a long frame jumps straight to the
		// raw reading.
		accelCam = Mathf.Lerp(accelCam, Input.acceleration.x, smoothTime2 * Time.deltaTime);
		inputVector = Vector3.Lerp(inputVector, Input.acceleration, smoothTime * Time.deltaTime);
		accelX = inputVector.x;
	}

	public virtual void MotorSound()
	{
		if (throttleOn)
		{
			// Idle volume is 20% of the cap. The engine goes silent when airborne, or below 10
			// km/h, without throttle.
			targetVolume = 1f;
		}
		else
		{
			targetVolume = 0.2f * theCarBehaviourScript.currentAudioVolume_Throttle;
		}
		if (!isGrounded && !throttleOn)
		{
			targetVolume = 0f;
		}
		if (Mathf.Abs(velo) < 10f && !throttleOn)
		{
			targetVolume = 0f;
		}
		// For example, full throttle at half the speed limit gives a pitch of 0.75 + 1 + 0.5 =
		// 2.25.
		targetPitch = 0.75f + nowThrottle * 1f + velo / maxSpeedWithBatteries;
	}

	public virtual void Backlight()
	{
		// Acts only when doSwitch is set and then clears it. Throttle takes precedence over brake,
		// and only braking shows matBacklightOn. Both lights get the first light's material array
		// with slot 0 replaced, and it is written back because materials returns an array that
		// must be assigned to take effect.
		if (throttleOn && doSwitch)
		{
			newMaterials = backlight1.renderer.materials;
			newMaterials[0] = matBacklightOff;
			backlight1.renderer.materials = newMaterials;
			backlight2.renderer.materials = newMaterials;
			doSwitch = false;
		}
		else if (brakesOn && doSwitch)
		{
			newMaterials = backlight1.renderer.materials;
			newMaterials[0] = matBacklightOn;
			backlight1.renderer.materials = newMaterials;
			backlight2.renderer.materials = newMaterials;
			doSwitch = false;
		}
		else if (doSwitch)
		{
			newMaterials = backlight1.renderer.materials;
			newMaterials[0] = matBacklightOff;
			backlight1.renderer.materials = newMaterials;
			backlight2.renderer.materials = newMaterials;
			doSwitch = false;
		}
	}
}
