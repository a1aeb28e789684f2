/*
 * Drives an eight-wheeled, skid-steered vehicle from touch and tilt, and sets its engine sound,
 * start smoke and camera roll. Update splits touches above the action bar by screen half: left is
 * throttle, right is brake, and a brake held at a standstill becomes reverse. It also filters the
 * accelerometer and ramps nowThrottle and the audio volumes. FixedUpdate turns those flags and the
 * filtered tilt into wheel torque and steer angles, and it measures each side's speed for the next
 * Update. Awake must create the audio sources before Update runs, and Start must fetch
 * CarBehaviour before either update loop runs.
 */
using System;
using UnityEngine;

[Serializable]
public class TankController : MonoBehaviour
{
	private CarBehaviour theCarBehaviourScript;

	public Gamemanager theGameManagerScript;

	private float maxMotorT;

	private float maxBrakeT;

	private float mTorque;

	private float bTorque;

	private float currentSpeed;

	private float dampVelocity;

	public WheelCollider rCollider1;

	public WheelCollider rCollider2;

	public WheelCollider rCollider3;

	public WheelCollider rCollider4;

	public WheelCollider lCollider1;

	public WheelCollider lCollider2;

	public WheelCollider lCollider3;

	public WheelCollider lCollider4;

	private float rSpeed;

	private float lSpeed;

	private float maxSpeed;

	private float maxSpeedWithBatteries;

	private bool lThrottleOn;

	private bool lBrakesOn;

	private bool lBackwardOn;

	private bool rThrottleOn;

	private bool rBrakesOn;

	private bool rBackwardOn;

	private bool throttleOn;

	private bool backwardOn;

	private bool brakesOn;

	/// <summary>
	/// Smoothed sideways tilt kept in -1..1. FixedUpdate uses it to split torque between the sides
	/// and to set the steer angles.
	/// </summary>
	private float accelX;

	private Vector3 inputVector;

	private float accelCam;

	private float smoothTime;

	private float smoothTime2;

	private float currentAngle;

	private float currentAngleCam;

	public Quaternion rotAngle;

	private float centerOfScreen;

	private bool fingerIsLeft;

	public bool doSwitch;

	/// <summary>
	/// Throttle ramp in 0..1 that eases the motor torque in and out and drives the engine pitch.
	/// </summary>
	private float nowThrottle;

	private float backwardTimer;

	private float rTorque;

	private float lTorque;

	public AudioClip clipIdle;

	public AudioClip clipGo;

	public AudioClip clipMax;

	public AudioClip clipDown;

	private AudioSource audioIdle;

	private AudioSource audioMax;

	private AudioSource audioDown;

	/// <summary>
	/// Set when the throttle or reverse finger lifts, and cleared once the tracks slow below 5,
	/// which triggers the return to idle sound.
	/// </summary>
	private bool checkMax;

	/// <summary>
	/// Lerp factors for the engine and idle volume fades. They are reset to 0 whenever a fade
	/// target changes.
	/// </summary>
	private float maxTimer;

	private float audioMaxStart;

	private float audioMaxPos;

	private float idleTimer;

	private float audioIdlePos;

	public ParticleSystem smokeParticles;

	private float sidewaysStiffness;

	public Transform frontPoint;

	public Transform rearPoint;

	/// <summary>
	/// Base values before scaling. Start multiplies the torque and speed values by CarBehaviour's
	/// multipliers.
	/// </summary>
	public TankController()
	{
		maxMotorT = 20f;
		maxBrakeT = 30f;
		mTorque = 20f;
		bTorque = 30f;
		maxSpeed = 100f;
		maxSpeedWithBatteries = 100f;
		smoothTime = 10f;
		smoothTime2 = 4f;
		rotAngle = Quaternion.identity;
	}

	public virtual void Start()
	{
		// Places the center of mass 0.2 below the body origin, which makes the rigidbody harder to
		// tip over.
		Vector3 centerOfMass = rigidbody.centerOfMass;
		centerOfMass.y = -0.2f;
		rigidbody.centerOfMass = centerOfMass;
		centerOfScreen = Screen.width / 2f;
		sidewaysStiffness = rCollider1.sidewaysFriction.stiffness;
		theCarBehaviourScript = (CarBehaviour)transform.GetComponent(typeof(CarBehaviour));
		// maxMotorT itself is scaled, so FixedUpdate's clamp uses the scaled value. maxBrakeT is
		// left unscaled. With torqueMulti 1.5, maxMotorT and mTorque become 30 and bTorque becomes
		// 45.
		mTorque = (maxMotorT *= theCarBehaviourScript.torqueMulti);
		bTorque = maxBrakeT * theCarBehaviourScript.torqueMulti;
		maxSpeed *= theCarBehaviourScript.maxSpeedMulti;
	}

	public virtual void Awake()
	{
		// The engine loop starts silent and the idle loop starts at full volume, and both play
		// from the start. The spin-down clip plays only on demand.
		audioIdle = AddAudio(clipIdle, true, true, 1f);
		audioMax = AddAudio(clipMax, true, true, 0f);
		audioDown = AddAudio(clipDown, false, false, 1f);
		audioIdle.Play();
		audioMax.Play();
	}

	public virtual void Update()
	{
		// An empty battery gives 60% of top speed and a full battery gives 100%. With maxSpeed 100
		// and batteryState 0.5, the result is 80.
		maxSpeedWithBatteries = maxSpeed * (0.6f + 0.4f * theCarBehaviourScript.batteryState);
		maxSpeedWithBatteries = Mathf.Clamp(maxSpeedWithBatteries, 0f, maxSpeed);
		if (theCarBehaviourScript.useControlling)
		{
			// rSpeed and lSpeed are in m/s, so the factor 3.6 turns their average into km/h, which
			// is the same unit as maxSpeed.
			currentSpeed = Mathf.SmoothDamp(currentSpeed, (3.6f * Mathf.Abs(rSpeed) + 3.6f * Mathf.Abs(lSpeed)) / 2f, ref dampVelocity, Time.deltaTime * 2f);
			// Pitch comes 80% from the throttle ramp and 20% from the fraction of top speed. With
			// nowThrottle 0.5 at 50 of 100, it is 0.4 + 0.1 = 0.5, and the clamp raises that to
			// 0.6.
			audioMax.pitch = nowThrottle * 0.8f + 0.2f * currentSpeed / maxSpeedWithBatteries;
			audioMax.pitch = Mathf.Clamp(audioMax.pitch, 0.6f, 1f);
			// This check compares the raw side speeds in m/s against 5, not currentSpeed in km/h.
			// It fades the engine back toward audioMaxStart and the idle sound back to full.
			if ((Mathf.Abs(lSpeed) + Mathf.Abs(rSpeed)) / 2f < 5f && checkMax)
			{
				maxTimer = 0f;
				audioMaxPos = audioMaxStart;
				idleTimer = 0f;
				audioIdlePos = 1f;
				checkMax = false;
			}
			// The timers grow by one tenth of a unit per second. Mathf.Lerp clamps its t to 1, so
			// each fade completes within 10 s, and the cap of 3 only stops further growth.
			if (!(idleTimer >= 3f))
			{
				idleTimer += Time.deltaTime / 10f;
			}
			if (!(maxTimer >= 3f))
			{
				maxTimer += Time.deltaTime / 10f;
			}
			audioMax.volume = Mathf.Lerp(audioMax.volume, audioMaxPos, maxTimer);
			audioMax.volume = Mathf.Clamp(audioMax.volume, 0f, theCarBehaviourScript.currentAudioVolume_Throttle);
			audioIdle.volume = Mathf.Lerp(audioIdle.volume, audioIdlePos, idleTimer);
			audioIdle.volume = Mathf.Clamp(audioIdle.volume, 0f, theCarBehaviourScript.currentAudioVolume_Throttle);
			audioDown.volume = Mathf.Clamp(audioDown.volume, 0f, theCarBehaviourScript.currentAudioVolume_Throttle);
			LowPassFilterAccelerometer();
			// The camera rolls 90 degrees per unit of smoothed tilt, so any tilt beyond 0.5
			// saturates at ±45 degrees.
			currentAngleCam = 90f * accelCam;
			currentAngleCam = Mathf.Clamp(currentAngleCam, -45f, 45f);
			rotAngle = (theCarBehaviourScript.cameraObj.localRotation = Quaternion.Euler(0f, 0f, (0f - currentAngleCam) * 1f));
			if (Input.touchCount > 0)
			{
				int i = 0;
				Touch[] touches = Input.touches;
				while (i < touches.Length)
				{
					// Touch y counts up from the bottom of the screen, so touches on the action
					// bar strip are skipped.
					if (touches[i].position.y <= theCarBehaviourScript.theGUIScript.actionbarHeight)
					{
						i++;
						continue;
					}
					fingerIsLeft = false;
					// A touch exactly on the center line counts as right-hand, that is, as brake.
					if (!(touches[i].position.x >= centerOfScreen))
					{
						fingerIsLeft = true;
					}
					else
					{
						fingerIsLeft = false;
					}
					if (fingerIsLeft)
					{
						if (touches[i].phase == TouchPhase.Began)
						{
							throttleOn = true;
							theCarBehaviourScript.throttleOn = true;
							backwardOn = false;
							doSwitch = true;
							audioDown.Stop();
							maxTimer = 0f;
							audioMaxPos = 1f;
							idleTimer = 0f;
							audioIdlePos = 0f;
							checkMax = false;
							// Smoke plays only when the throttle starts below 5 km/h.
							if (currentSpeed < 5f)
							{
								smokeParticles.Play();
							}
						}
						// Only Stationary reasserts CarBehaviour's throttle flag. A Moved phase
						// does not, and lifting the finger never clears it here.
						if (touches[i].phase == TouchPhase.Stationary)
						{
							theCarBehaviourScript.throttleOn = true;
						}
						if (touches[i].phase == TouchPhase.Ended)
						{
							throttleOn = false;
							doSwitch = true;
							checkMax = true;
							// The spin-down clip plays only if the engine pitch was above 0.7 when
							// the finger lifted.
							if (audioMax.pitch > 0.7f)
							{
								audioDown.Play();
							}
							audioMaxPos = 0.5f * theCarBehaviourScript.currentAudioVolume_Throttle;
							maxTimer = 0f;
						}
					}
					// Right-hand touches are ignored while three or more fingers are down.
					if (!fingerIsLeft && Input.touchCount < 3)
					{
						doSwitch = true;
						if (touches[i].phase == TouchPhase.Began)
						{
							brakesOn = true;
							doSwitch = true;
						}
						if (backwardOn && touches[i].phase == TouchPhase.Stationary)
						{
							theCarBehaviourScript.throttleOn = true;
						}
						// Lifting the brake finger ends both braking and reverse, so reverse lasts
						// only as long as the finger stays down.
						if (touches[i].phase == TouchPhase.Ended)
						{
							if (backwardOn)
							{
								checkMax = true;
								if (audioMax.pitch > 0.7f)
								{
									audioDown.Play();
								}
							}
							brakesOn = false;
							backwardOn = false;
							backwardTimer = 0f;
							doSwitch = true;
						}
					}
					i++;
				}
			}
			else
			{
				// With no touches at all, every drive flag clears at once.
				throttleOn = false;
				brakesOn = false;
				backwardOn = false;
			}
			// Reverse engages only after the brake has been held for more than 1.5 s with throttle
			// off and the rear right wheel reading exactly 0 rpm. The timer is not reset if the
			// wheel moves again, only when the brake finger lifts.
			if (brakesOn && rCollider4.rpm == 0f && !throttleOn)
			{
				backwardTimer += Time.deltaTime;
				if (!(backwardTimer <= 1.5f))
				{
					brakesOn = false;
					backwardOn = true;
					theCarBehaviourScript.throttleOn = true;
					backwardTimer = 0f;
					audioDown.Stop();
					maxTimer = 0f;
					audioMaxPos = 1f;
					idleTimer = 0f;
					audioIdlePos = 0f;
					checkMax = false;
					if (currentSpeed < 5f)
					{
						smokeParticles.Play();
					}
				}
			}
			if (throttleOn || backwardOn)
			{
				// The ramp takes 1.2 s to go from 0 to full and 3 s to fall back to 0.
				nowThrottle += Time.deltaTime / 1.2f;
			}
			else
			{
				nowThrottle -= Time.deltaTime / 3f;
			}
			nowThrottle = Mathf.Clamp(nowThrottle, 0f, 1f);
		}
		else
		{
			nowThrottle = 0f;
			throttleOn = false;
			backwardOn = false;
			brakesOn = false;
			audioMax.volume = 0f;
			audioIdle.volume = 0f;
			audioDown.volume = 0f;
		}
	}

	public virtual void FixedUpdate()
	{
		if (theCarBehaviourScript.useControlling)
		{
			// Recomputed every physics step from the battery: 80% of maxMotorT (scaled by the torque
			// multiplier in Start) at empty, 100% at full. With batteryState 0 that is 16 from 20.
			mTorque = maxMotorT * (0.8f + 0.2f * theCarBehaviourScript.batteryState);
			mTorque = Mathf.Clamp(mTorque, 0f, maxMotorT);
			// In forward drive, positive tilt moves torque from the right track to the left. With
			// nowThrottle 1, mTorque 20 and accelX 0.5, the right side gets 10 and the left gets
			// 30.
			if (throttleOn && !brakesOn)
			{
				rCollider1.motorTorque = (rCollider2.motorTorque = (rCollider3.motorTorque = (rCollider4.motorTorque = nowThrottle * (mTorque * (1f - accelX)))));
				rCollider1.brakeTorque = (rCollider2.brakeTorque = (rCollider3.brakeTorque = (rCollider4.brakeTorque = 0f)));
				lCollider1.motorTorque = (lCollider2.motorTorque = (lCollider3.motorTorque = (lCollider4.motorTorque = nowThrottle * (mTorque * (1f + accelX)))));
				lCollider1.brakeTorque = (lCollider2.brakeTorque = (lCollider3.brakeTorque = (lCollider4.brakeTorque = 0f)));
			}
			else if (brakesOn && !throttleOn)
			{
				rCollider1.motorTorque = (rCollider2.motorTorque = (rCollider3.motorTorque = (rCollider4.motorTorque = 0f)));
				// Braking is stronger on the right track under positive tilt, up to twice bTorque
				// at full tilt.
				rCollider1.brakeTorque = (rCollider2.brakeTorque = (rCollider3.brakeTorque = (rCollider4.brakeTorque = bTorque * (1f + accelX))));
				lCollider1.motorTorque = (lCollider2.motorTorque = (lCollider3.motorTorque = (lCollider4.motorTorque = 0f)));
				lCollider1.brakeTorque = (lCollider2.brakeTorque = (lCollider3.brakeTorque = (lCollider4.brakeTorque = bTorque * (1f - accelX))));
			}
			else if (backwardOn)
			{
				// Reverse applies the full negative torque at once, because it is not scaled by
				// nowThrottle.
				rCollider1.motorTorque = (rCollider2.motorTorque = (rCollider3.motorTorque = (rCollider4.motorTorque = (0f - mTorque) * (1f - accelX))));
				rCollider1.brakeTorque = (rCollider2.brakeTorque = (rCollider3.brakeTorque = (rCollider4.brakeTorque = 0f)));
				lCollider1.motorTorque = (lCollider2.motorTorque = (lCollider3.motorTorque = (lCollider4.motorTorque = (0f - mTorque) * (1f + accelX))));
				lCollider1.brakeTorque = (lCollider2.brakeTorque = (lCollider3.brakeTorque = (lCollider4.brakeTorque = 0f)));
			}
			else if (throttleOn && brakesOn)
			{
				// In pivot mode, with both fingers down and no reverse, mTorque 20 and accelX 0.5
				// give 0 on the right and 40 clamped to 20 on the left. At accelX 1 the sides get
				// -20 and 20, and the tank spins in place.
				rTorque = Mathf.Clamp(mTorque - 2f * accelX * mTorque, 0f - mTorque, mTorque);
				lTorque = Mathf.Clamp(mTorque + 2f * accelX * mTorque, 0f - mTorque, mTorque);
				rCollider1.motorTorque = (rCollider2.motorTorque = (rCollider3.motorTorque = (rCollider4.motorTorque = rTorque)));
				rCollider1.brakeTorque = (rCollider2.brakeTorque = (rCollider3.brakeTorque = (rCollider4.brakeTorque = 0f)));
				lCollider1.motorTorque = (lCollider2.motorTorque = (lCollider3.motorTorque = (lCollider4.motorTorque = lTorque)));
				lCollider1.brakeTorque = (lCollider2.brakeTorque = (lCollider3.brakeTorque = (lCollider4.brakeTorque = 0f)));
			}
			else
			{
				rCollider1.motorTorque = (rCollider2.motorTorque = (rCollider3.motorTorque = (rCollider4.motorTorque = 0f)));
				// When coasting, half the brake torque holds the tracks, still split by tilt.
				rCollider1.brakeTorque = (rCollider2.brakeTorque = (rCollider3.brakeTorque = (rCollider4.brakeTorque = 0.5f * bTorque * (1f + accelX))));
				lCollider1.motorTorque = (lCollider2.motorTorque = (lCollider3.motorTorque = (lCollider4.motorTorque = 0f)));
				lCollider1.brakeTorque = (lCollider2.brakeTorque = (lCollider3.brakeTorque = (lCollider4.brakeTorque = 0.5f * bTorque * (1f - accelX))));
			}
			if (throttleOn && brakesOn)
			{
				// For the pivot, the wheels are set in an X pattern of ±45 degrees. Otherwise the
				// front pairs steer with the tilt and the rear pairs steer opposite, at 30 degrees
				// per unit of tilt.
				rCollider1.steerAngle = (rCollider2.steerAngle = -45f);
				rCollider3.steerAngle = (rCollider4.steerAngle = 45f);
				lCollider1.steerAngle = (lCollider2.steerAngle = 45f);
				lCollider3.steerAngle = (lCollider4.steerAngle = -45f);
			}
			else
			{
				rCollider1.steerAngle = (rCollider2.steerAngle = accelX * 30f);
				rCollider3.steerAngle = (rCollider4.steerAngle = (0f - accelX) * 30f);
				lCollider1.steerAngle = (lCollider2.steerAngle = accelX * 30f);
				lCollider3.steerAngle = (lCollider4.steerAngle = (0f - accelX) * 30f);
			}
			// Summing four rpm values and dividing by 240 gives the average revolutions per
			// second. Multiplying by the circumference of the first wheel gives the side speed in
			// m/s.
			rSpeed = 2f * Mathf.PI * rCollider1.radius * (rCollider1.rpm + rCollider2.rpm + rCollider3.rpm + rCollider4.rpm) / 240f;
			lSpeed = 2f * Mathf.PI * lCollider1.radius * (lCollider1.rpm + lCollider2.rpm + lCollider3.rpm + lCollider4.rpm) / 240f;
			// Above the speed cap, only motor torque is cut for this step and the brake values
			// stay. currentSpeed comes from the last Update.
			if (currentSpeed > maxSpeedWithBatteries)
			{
				rCollider1.motorTorque = (rCollider2.motorTorque = (rCollider3.motorTorque = (rCollider4.motorTorque = 0f)));
				lCollider1.motorTorque = (lCollider2.motorTorque = (lCollider3.motorTorque = (lCollider4.motorTorque = 0f)));
			}
		}
		else
		{
			rCollider1.motorTorque = (rCollider2.motorTorque = (rCollider3.motorTorque = (rCollider4.motorTorque = 0f)));
			lCollider1.motorTorque = (lCollider2.motorTorque = (lCollider3.motorTorque = (lCollider4.motorTorque = 0f)));
			// When control is off, every wheel is held with the full brake torque.
			rCollider1.brakeTorque = (rCollider2.brakeTorque = (rCollider3.brakeTorque = (rCollider4.brakeTorque = bTorque)));
			lCollider1.brakeTorque = (lCollider2.brakeTorque = (lCollider3.brakeTorque = (lCollider4.brakeTorque = bTorque)));
		}
	}

	public virtual void LowPassFilterAccelerometer()
	{
		// The camera value smooths at rate 4 and the steering at rate 10. At 60 fps those are Lerp
		// steps of about 0.067 and 0.167, so the camera lags the steering.
		accelCam = Mathf.Lerp(accelCam, Input.acceleration.x, smoothTime2 * Time.deltaTime);
		inputVector = Vector3.Lerp(inputVector, Input.acceleration, smoothTime * Time.deltaTime);
		accelX = Mathf.Clamp(inputVector.x, -1f, 1f);
	}

	public virtual AudioSource AddAudio(AudioClip clip, bool loop, bool playAwake, float vol)
	{
		// Each call adds a new AudioSource component to the same GameObject. Awake calls it three
		// times, once for each clip.
		AudioSource audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		audioSource.clip = clip;
		audioSource.loop = loop;
		audioSource.playOnAwake = playAwake;
		audioSource.volume = vol;
		return audioSource;
	}
}
