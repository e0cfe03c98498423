/*
 * Each frame turns the inputs into a forward speed and a yaw, then sets the rigidbody's velocity
 * from them instead of applying forces. Steering is read from the controller axis or the tilt
 * sensor by the mode RefreshSteeringMode loads; otherwise steer keeps what other code writes.
 * Throttle is eased from gas or cruise control's demand, turned into a push by the drivetrain,
 * then slowed by brakes and drag.
 */
using UnityEngine;

/// <summary>
/// Drives the car from its inputs: throttle through the drivetrain, brakes, steering by the
/// chosen mode, and cruise control holding the speed it was set at.
/// </summary>
public class VehicleController : MonoBehaviour
{
	[HideInInspector]
	public float gas, brakeValue, handbrakeValue, clutch, steer;
	[HideInInspector]
	public bool start_engine;
	public float throttleTime = 0.1f;
	public Drivetrain drivetrain;
	[HideInInspector]
	public float vehicleSpeed, vehicleSpeed_Km;

	public float brake_deceleration = 9f;
	public float handbrake_deceleration = 7f;
	public float rolling_resistance = 0.3f;
	public float air_drag = 0.0015f;
	public float turn_rate = 45f;
	public float tilt_sensitivity = 2f;

	private Vehicle vehicle;
	private Rigidbody body;
	private float speed = 0f;
	private float throttle = 0f;
	private float cruise_speed = -1f;
	private int steering_mode = 0;

	void Awake ()
	{
		vehicle = GetComponent<Vehicle> ();
		body = GetComponent<Rigidbody> ();
		if (drivetrain == null) {
			drivetrain = GetComponent<Drivetrain> ();
		}
	}

	void Start ()
	{
		RefreshSteeringMode ();
	}

	void Update ()
	{
		float dt = Time.deltaTime;
		// A zero frame time, as while paused, leaves everything unchanged.
		if (dt <= 0f) {
			return;
		}
		if (vehicle.main == null || !vehicle.main.engine_on) {
			drivetrain.Stop ();
		}
		drivetrain.startEngine = start_engine;

		if (MainGameplay.controller_connected) {
			steer = Input.GetAxis ("Horizontal");
		} else if (steering_mode == 0 || steering_mode == 3) {
			steer = Mathf.Clamp (Input.acceleration.x * tilt_sensitivity, -1f, 1f);
		}

		float wanted_gas = gas;
		if (vehicle.cruiseControl) {
			if (cruise_speed < 0f) {
				// The set speed is taken on the first frame cruise is on and cleared to -1 when it
				// goes off.
				cruise_speed = Mathf.Abs (speed);
			}
			wanted_gas = Mathf.Abs (speed) < cruise_speed ? 1f : 0f;
		} else {
			cruise_speed = -1f;
		}
		// Throttle moves at most dt/throttleTime a frame: with 0.1 it goes from 0 to 1 in a tenth
		// of a second.
		throttle = Mathf.MoveTowards (throttle, wanted_gas, dt / throttleTime);
		drivetrain.throttle = throttle;
		drivetrain.clutch = clutch;
		float push = drivetrain.Drive (Mathf.Abs (speed), dt);

		if (body.isKinematic) {
			speed = 0f;
		} else {
			speed += push * dt;
			float slow = brakeValue * brake_deceleration + handbrakeValue * handbrake_deceleration + rolling_resistance + air_drag * speed * speed;
			// Slowing never reverses the car: at 10 m/s with no brakes it is 0.3 + 0.0015 × 100 =
			// 0.45 m/s².
			speed = Mathf.MoveTowards (speed, 0f, slow * dt);
			// Turning grows with speed up to 5 m/s and flips in reverse: at 2.5 m/s full steer
			// turns 22.5° a second.
			float grip = Mathf.Min (1f, Mathf.Abs (speed) / 5f) * Mathf.Sign (speed);
			// Building the rotation from yaw alone keeps the car level.
			transform.eulerAngles = new Vector3 (0f, transform.eulerAngles.y + steer * turn_rate * grip * dt, 0f);
		}
		body.velocity = transform.forward * speed;

		vehicleSpeed_Km = Mathf.Abs (speed) * 3.6f;
		vehicleSpeed = Level.GetSpeed () == 0 ? vehicleSpeed_Km : vehicleSpeed_Km * 0.621371f;
	}

	public void GearForward ()
	{
		drivetrain.gear = 2;
	}

	public void GearReverse ()
	{
		drivetrain.gear = 0;
	}

	public void ManualUp ()
	{
		if (drivetrain.gear < drivetrain.gearRatios.Length - 1) {
			drivetrain.gear++;
		}
	}

	public void ManualDown ()
	{
		if (drivetrain.gear > 0) {
			drivetrain.gear--;
		}
	}

	// Takes the saved driving mode and gearbox: tilt in modes 0 and 3, buttons in 1, wheel in 2.
	public void RefreshSteeringMode ()
	{
		steering_mode = Level.GetDrivingMode ();
		steer = 0f;
		// Mode 3 always drives a manual gearbox with a manual clutch; other modes go automatic
		// only when the saved gear setting is 0.
		drivetrain.automatic = steering_mode != 3 && Level.GetGear () == 0;
		drivetrain.autoClutch = steering_mode != 3;
		if (drivetrain.automatic && drivetrain.gear == 1) {
			drivetrain.gear = 2;
		} else if (steering_mode == 3) {
			// The H-shifter starts in neutral
			drivetrain.gear = 1;
		}
	}
}
