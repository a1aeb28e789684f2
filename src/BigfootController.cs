/*
 * Turns touch and tilt input into driving for a four-wheel vehicle. Update reads the accelerometer
 * and on-screen touches into steering, throttle, brake and reverse state. FixedUpdate turns that
 * state into motor torque, brake torque, sideways friction and steer angles on the four
 * WheelColliders. Both read tuning and wear values from the CarBehaviour on the same object, whose
 * useControlling flag turns all control on or off. Update also keeps the wheel meshes, steering
 * holders and engine audio in step with the colliders. Start scales speed and torque by
 * CarBehaviour's multipliers once, so those must be set beforehand, as CarBehaviour.Awake does.
 */
using System;

[System.Serializable]
public class BigfootController : UnityEngine.MonoBehaviour
{
	private CarBehaviour theCarBehaviourScript;
	
	public UnityEngine.WheelCollider flCollider;
	
	public UnityEngine.WheelCollider frCollider;
	
	public UnityEngine.WheelCollider rlCollider;
	
	public UnityEngine.WheelCollider rrCollider;
	
	public UnityEngine.Transform flWheel;
	
	public UnityEngine.Transform frWheel;
	
	public UnityEngine.Transform rlWheel;
	
	public UnityEngine.Transform rrWheel;
	
	public UnityEngine.Transform flWheelHolder;
	
	public UnityEngine.Transform frWheelHolder;
	
	public UnityEngine.Transform rlWheelHolder;
	
	public UnityEngine.Transform rrWheelHolder;
	
	/// <summary>
	/// Drive torque for each front wheel at full throttle; Update recomputes it every frame from
	/// tyre wear, and sets it to 0 while the vehicle is above the battery speed cap.
	/// </summary>
	private float currentTorque;
	
	private float maxTorque;
	
	private float brakeTorque;
	
	private float maxSpeed;
	
	private float maxSpeedWithBatteries;
	
	private float velo;
	
	private bool throttleOn;
	
	private bool backwardOn;
	
	private bool brakesOn;
	
	/// <summary>
	/// Throttle ramp kept between 0 and 1; it moves by 2 per second, so going from released to full
	/// takes 0.5 s.
	/// </summary>
	private float nowThrottle;
	
	private float currentAngle;
	
	private float currentAngleCam;
	
	private float accelCam;
	
	private float centerOfScreen;
	
	private bool fingerIsLeft;
	
	/// <summary>
	/// Touches at or above this height are ignored, as are touches at or below the GUI action bar;
	/// Start sets it to 76% of the screen height.
	/// </summary>
	private float maxTouchY;
	
	private float accelX;
	
	private UnityEngine.Vector3 inputVector;
	
	public UnityEngine.Quaternion rotAngle = UnityEngine.Quaternion.identity;
	
	/// <summary>
	/// Seconds the brake has been held with the front-right wheel stopped; past 0.5 s it switches
	/// to reverse.
	/// </summary>
	private float backwardTimer;
	
	private bool isGrounded;
	
	private float targetVolume;
	
	private float targetPitch;
	
	/// <summary>
	/// Rates for LowPassFilterAccelerometer: 10 per second for steering, 4 per second for accelCam.
	/// </summary>
	private float smoothTime = 10f;
	
	private float smoothTime2 = 4f;
	
	/// <summary>
	/// Base values; Start multiplies maxSpeed by maxSpeedMulti and both torques by torqueMulti.
	/// maxSpeed uses the km/h scale of GetVelocity.
	/// </summary>
	public BigfootController()
	{
		this.currentTorque = 50f;
		this.maxTorque = 50f;
		this.brakeTorque = 60f;
		this.maxSpeed = 90f;
		this.maxSpeedWithBatteries = 90f;
	}
	
	public virtual void Start()
	{
		// Sets the centre of mass to local y = -0.2, which makes the body harder to tip over.
		UnityEngine.Vector3 centerOfMass = this.rigidbody.centerOfMass;
		centerOfMass.y = -0.2f;
		this.rigidbody.centerOfMass = centerOfMass;
		this.centerOfScreen = UnityEngine.Screen.width / 2f;
		this.theCarBehaviourScript = (CarBehaviour)this.transform.GetComponent(typeof(CarBehaviour));
		this.maxSpeed = this.maxSpeed * this.theCarBehaviourScript.maxSpeedMulti;
		this.maxTorque = this.maxTorque * this.theCarBehaviourScript.torqueMulti;
		this.brakeTorque = this.brakeTorque * this.theCarBehaviourScript.torqueMulti;
		// Example: on a 640-pixel-high screen maxTouchY is 486.4, so touches in the top 24% do
		// nothing.
		this.maxTouchY = (76f * UnityEngine.Screen.height) / 100f;
	}
	
	public virtual void Update()
	{
		if (this.theCarBehaviourScript.useControlling)
		{
			// Low battery lowers the speed cap to as little as 60% of maxSpeed; e.g. maxSpeed 90
			// with batteryState 0.5 gives 90 * 0.8 = 72. The clamp keeps the cap within
			// 0..maxSpeed if batteryState leaves 0..1.
			this.maxSpeedWithBatteries = this.maxSpeed * (0.6f + (0.4f * this.theCarBehaviourScript.batteryState));
			this.maxSpeedWithBatteries = UnityEngine.Mathf.Clamp(this.maxSpeedWithBatteries, 0, this.maxSpeed);
			this.velo = this.GetVelocity();
			// At or under the cap, torque is scaled by tyre wear in the same 60–100% way; above
			// the cap no drive torque is applied until the vehicle slows down.
			if (this.velo <= this.maxSpeedWithBatteries)
			{
				this.currentTorque = this.maxTorque * (0.6f + (0.4f * this.theCarBehaviourScript.tyresState));
				this.currentTorque = UnityEngine.Mathf.Clamp(this.currentTorque, 0, this.maxTorque);
			}
			else
			{
				this.currentTorque = 0;
			}
			this.LowPassFilterAccelerometer();
			// Steering is 72 degrees per unit of smoothed tilt, clamped to ±30; e.g. accelX 0.3
			// gives 21.6, and accelX 0.5 gives 36, clamped to 30.
			this.currentAngle = 90f * this.accelX * 0.8f;
			this.currentAngleCam = 90f * this.accelCam;
			this.currentAngle = UnityEngine.Mathf.Clamp(this.currentAngle, -30f, 30f);
			this.currentAngleCam = UnityEngine.Mathf.Clamp(this.currentAngleCam, -30f, 30f);
			this.rotAngle = UnityEngine.Quaternion.identity;
			if (UnityEngine.Input.touchCount > 0)
			{
				UnityEngine.Touch[] touches = UnityEngine.Input.touches;
				for (int i = 0; i < touches.Length; i++)
				{
					// Touches are only handled in the band between the action bar and maxTouchY;
					// positions are in pixels measured from the bottom of the screen.
					if (touches[i].position.y > this.theCarBehaviourScript.theGUIScript.actionbarHeight)
					{
						if (touches[i].position.y < this.maxTouchY)
						{
							this.fingerIsLeft = false;
							if (touches[i].position.x >= this.centerOfScreen)
							{
								this.fingerIsLeft = false;
							}
							else
							{
								this.fingerIsLeft = true;
							}
							// A finger on the left half is the throttle: pressing it also cancels
							// reverse.
							if (this.fingerIsLeft)
							{
								if (touches[i].phase == UnityEngine.TouchPhase.Began)
								{
									this.throttleOn = true;
									this.theCarBehaviourScript.throttleOn = true;
									this.backwardOn = false;
								}
								if (touches[i].phase == UnityEngine.TouchPhase.Stationary || touches[i].phase == UnityEngine.TouchPhase.Moved)
								{
									this.theCarBehaviourScript.throttleOn = true;
								}
								if (touches[i].phase == UnityEngine.TouchPhase.Ended)
								{
									this.throttleOn = false;
								}
							}
							if (!this.fingerIsLeft)
							{
								// A finger on the right half when it is the only touch cuts
								// throttle at once, with no ramp down; with a second finger down,
								// throttle is left to the other touch.
								if (UnityEngine.Input.touchCount < 2)
								{
									this.nowThrottle = 0;
									this.throttleOn = false;
								}
								if (touches[i].phase == UnityEngine.TouchPhase.Began)
								{
									this.brakesOn = true;
								}
								if (this.backwardOn && (touches[i].phase == UnityEngine.TouchPhase.Stationary || touches[i].phase == UnityEngine.TouchPhase.Moved))
								{
									this.theCarBehaviourScript.throttleOn = true;
								}
								if (touches[i].phase == UnityEngine.TouchPhase.Ended)
								{
									this.brakesOn = false;
									this.backwardOn = false;
									this.backwardTimer = 0;
								}
							}
						}
					}
				}
			}
			// Holding the brake while the front-right wheel reports 0 rpm for more than 0.5 s
			// turns the brake into reverse until that finger lifts.
			if (this.brakesOn && this.frCollider.rpm == 0)
			{
				this.backwardTimer += UnityEngine.Time.deltaTime;
				if (this.backwardTimer > 0.5f)
				{
					this.brakesOn = false;
					this.backwardOn = true;
					this.theCarBehaviourScript.throttleOn = true;
					this.backwardTimer = 0;
				}
			}
			// Ramps nowThrottle up or down here, after all touches have been read, so it follows
			// throttleOn as set this frame.
			if (this.throttleOn)
			{
				this.nowThrottle = this.nowThrottle + (UnityEngine.Time.deltaTime * 2f);
			}
			else
			{
				this.nowThrottle = this.nowThrottle - (UnityEngine.Time.deltaTime * 2f);
			}
			this.nowThrottle = UnityEngine.Mathf.Clamp(this.nowThrottle, 0, 1f);
			// Uses the steer angles that FixedUpdate last set on the colliders.
			this.ControlWheels();
			this.MotorSound();
			// Volume eases toward targetVolume but never exceeds CarBehaviour's throttle volume;
			// pitch eases toward targetPitch a little faster.
			this.audio.volume = UnityEngine.Mathf.Lerp(this.audio.volume, this.targetVolume, UnityEngine.Time.deltaTime * 1.5f);
			this.audio.volume = UnityEngine.Mathf.Clamp(this.audio.volume, 0, this.theCarBehaviourScript.currentAudioVolume_Throttle);
			this.audio.pitch = UnityEngine.Mathf.Lerp(this.audio.pitch, this.targetPitch, UnityEngine.Time.deltaTime * 2.5f);
		}
		else
		{
			// With control off, all drive state is cleared and the engine is muted; FixedUpdate
			// then holds every wheel with full brake torque.
			this.throttleOn = false;
			this.backwardOn = false;
			this.brakesOn = false;
			this.audio.volume = 0;
			this.nowThrottle = 0;
		}
		// Turns each wheel mesh by rpm / 60 * 360 degrees per second; e.g. 120 rpm is 720 degrees
		// per second, about 12 degrees in a 60 fps frame. This runs even when control is off.
		this.rlWheel.transform.Rotate((this.rlCollider.rpm / 60f) * 360f * UnityEngine.Time.deltaTime, 0, 0);
		this.rrWheel.transform.Rotate((this.rrCollider.rpm / 60f) * 360f * UnityEngine.Time.deltaTime, 0, 0);
		this.flWheel.transform.Rotate((this.flCollider.rpm / 60f) * 360f * UnityEngine.Time.deltaTime, 0, 0);
		this.frWheel.transform.Rotate((this.frCollider.rpm / 60f) * 360f * UnityEngine.Time.deltaTime, 0, 0);
	}
	
	/// <summary>
	/// Applies the state from Update to the colliders; velo is the value from the latest Update.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (this.theCarBehaviourScript.useControlling)
		{
			// The vehicle counts as grounded if any one wheel touches the ground; MotorSound uses
			// this.
			this.isGrounded = this.rlCollider.isGrounded || this.rrCollider.isGrounded || this.flCollider.isGrounded || this.frCollider.isGrounded;
			// Below 5 km/h the tyres grip sideways at full stiffness; above it, stiffness drops to
			// 0.029, so the vehicle slides much more freely when turning.
			if (this.velo < 5f)
			{
				UnityEngine.WheelFrictionCurve flFriction = this.flCollider.sidewaysFriction;
				flFriction.stiffness = 1f;
				this.flCollider.sidewaysFriction = flFriction;
				UnityEngine.WheelFrictionCurve frFriction = this.frCollider.sidewaysFriction;
				frFriction.stiffness = 1f;
				this.frCollider.sidewaysFriction = frFriction;
				UnityEngine.WheelFrictionCurve rlFriction = this.rlCollider.sidewaysFriction;
				rlFriction.stiffness = 1f;
				this.rlCollider.sidewaysFriction = rlFriction;
				UnityEngine.WheelFrictionCurve rrFriction = this.rrCollider.sidewaysFriction;
				rrFriction.stiffness = 1f;
				this.rrCollider.sidewaysFriction = rrFriction;
			}
			else
			{
				UnityEngine.WheelFrictionCurve flFriction = this.flCollider.sidewaysFriction;
				flFriction.stiffness = 0.029f;
				this.flCollider.sidewaysFriction = flFriction;
				UnityEngine.WheelFrictionCurve frFriction = this.frCollider.sidewaysFriction;
				frFriction.stiffness = 0.029f;
				this.frCollider.sidewaysFriction = frFriction;
				UnityEngine.WheelFrictionCurve rlFriction = this.rlCollider.sidewaysFriction;
				rlFriction.stiffness = 0.029f;
				this.rlCollider.sidewaysFriction = rlFriction;
				UnityEngine.WheelFrictionCurve rrFriction = this.rrCollider.sidewaysFriction;
				rrFriction.stiffness = 0.029f;
				this.rrCollider.sidewaysFriction = rrFriction;
			}
			// Order of priority: throttle, then brake, then reverse, then coasting with no torque
			// at all.
			if (this.throttleOn)
			{
				// Rear wheels get 75% of front torque; e.g. currentTorque 50 at full throttle
				// gives 50 at the front and 37.5 at the rear.
				this.rlCollider.motorTorque = this.nowThrottle * this.currentTorque * 0.75f;
				this.rrCollider.motorTorque = this.nowThrottle * this.currentTorque * 0.75f;
				this.flCollider.motorTorque = this.nowThrottle * this.currentTorque;
				this.frCollider.motorTorque = this.nowThrottle * this.currentTorque;
				this.rlCollider.brakeTorque = 0;
				this.rrCollider.brakeTorque = 0;
				this.flCollider.brakeTorque = 0;
				this.frCollider.brakeTorque = 0;
			}
			else
			{
				if (this.brakesOn)
				{
					this.rlCollider.motorTorque = 0;
					this.rrCollider.motorTorque = 0;
					this.flCollider.motorTorque = 0;
					this.frCollider.motorTorque = 0;
					this.rlCollider.brakeTorque = this.brakeTorque;
					this.rrCollider.brakeTorque = this.brakeTorque;
					this.flCollider.brakeTorque = this.brakeTorque;
					this.frCollider.brakeTorque = this.brakeTorque;
				}
				else
				{
					if (this.backwardOn)
					{
						// Reverse drives all four wheels at a fixed 60% of currentTorque, not
						// scaled by nowThrottle.
						this.rlCollider.motorTorque = -this.currentTorque * 0.6f;
						this.rrCollider.motorTorque = -this.currentTorque * 0.6f;
						this.flCollider.motorTorque = -this.currentTorque * 0.6f;
						this.frCollider.motorTorque = -this.currentTorque * 0.6f;
						this.rlCollider.brakeTorque = 0;
						this.rrCollider.brakeTorque = 0;
						this.flCollider.brakeTorque = 0;
						this.frCollider.brakeTorque = 0;
					}
					else
					{
						this.rlCollider.motorTorque = 0;
						this.rrCollider.motorTorque = 0;
						this.flCollider.motorTorque = 0;
						this.frCollider.motorTorque = 0;
						this.rlCollider.brakeTorque = 0;
						this.rrCollider.brakeTorque = 0;
						this.flCollider.brakeTorque = 0;
						this.frCollider.brakeTorque = 0;
					}
				}
			}
			this.flCollider.steerAngle = this.currentAngle;
			this.frCollider.steerAngle = this.currentAngle;
			// Rear wheels steer opposite to the front, which tightens the turning circle.
			this.rlCollider.steerAngle = -this.currentAngle;
			this.rrCollider.steerAngle = -this.currentAngle;
		}
		else
		{
			this.rlCollider.motorTorque = 0;
			this.rrCollider.motorTorque = 0;
			this.flCollider.motorTorque = 0;
			this.frCollider.motorTorque = 0;
			this.rlCollider.brakeTorque = this.brakeTorque;
			this.rrCollider.brakeTorque = this.brakeTorque;
			this.flCollider.brakeTorque = this.brakeTorque;
			this.frCollider.brakeTorque = this.brakeTorque;
		}
	}
	
	/// <summary>
	/// Copies each collider's steer angle onto the local yaw of its holder transform, keeping the
	/// other two axes, so the visible wheels turn with the physics.
	/// </summary>
	public virtual void ControlWheels()
	{
		UnityEngine.Vector3 flAngles = this.flWheelHolder.transform.localEulerAngles;
		flAngles.y = this.flCollider.steerAngle;
		this.flWheelHolder.transform.localEulerAngles = flAngles;
		UnityEngine.Vector3 frAngles = this.frWheelHolder.transform.localEulerAngles;
		frAngles.y = this.frCollider.steerAngle;
		this.frWheelHolder.transform.localEulerAngles = frAngles;
		UnityEngine.Vector3 rlAngles = this.rlWheelHolder.transform.localEulerAngles;
		rlAngles.y = this.rlCollider.steerAngle;
		this.rlWheelHolder.transform.localEulerAngles = rlAngles;
		UnityEngine.Vector3 rrAngles = this.rrWheelHolder.transform.localEulerAngles;
		rrAngles.y = this.rrCollider.steerAngle;
		this.rrWheelHolder.transform.localEulerAngles = rrAngles;
	}
	
	/// <summary>
	/// Speed in km/h: the rigidbody's speed in metres per second times 3.6; e.g. 25 m/s gives 90.
	/// </summary>
	private float GetVelocity()
	{
		return 3.6f * this.rigidbody.velocity.magnitude;
	}
	
	/// <summary>
	/// Exponential smoothing of tilt: each frame moves a fraction rate * deltaTime of the way to
	/// the raw reading. At 60 fps that is about 0.17 for steering and 0.07 for accelCam. Above 0.1
	/// s per frame the steering fraction reaches 1, Lerp clamps it, and the raw reading is used.
	/// </summary>
	public virtual void LowPassFilterAccelerometer()
	{
		this.accelCam = UnityEngine.Mathf.Lerp(this.accelCam, UnityEngine.Input.acceleration.x, this.smoothTime2 * UnityEngine.Time.deltaTime);
		this.inputVector = UnityEngine.Vector3.Lerp(this.inputVector, UnityEngine.Input.acceleration, this.smoothTime * UnityEngine.Time.deltaTime);
		this.accelX = this.inputVector.x;
	}
	
	/// <summary>
	/// Only sets targetVolume and targetPitch; Update does the easing.
	/// </summary>
	public virtual void MotorSound()
	{
		if (this.throttleOn)
		{
			this.targetVolume = 1f;
		}
		else
		{
			this.targetVolume = 0.2f * this.theCarBehaviourScript.currentAudioVolume_Throttle;
		}
		// When throttle is off, the engine goes silent if all wheels are off the ground or speed
		// is under 10 km/h.
		if (!this.isGrounded && !this.throttleOn)
		{
			this.targetVolume = 0;
		}
		if (UnityEngine.Mathf.Abs(this.velo) < 10f && !this.throttleOn)
		{
			this.targetVolume = 0;
		}
		// Pitch rises with throttle and with speed relative to the current cap; e.g. full throttle
		// at the cap gives 0.75 + 1 + 1 = 2.75, and idling at rest gives 0.75.
		this.targetPitch = 0.75f + (this.nowThrottle * 1f) + (this.velo / this.maxSpeedWithBatteries);
	}
}
