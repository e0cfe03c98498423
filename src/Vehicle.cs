/*
 * Holds the taxi state that other code reads and switches. Each frame Update adds the distance
 * moved since the last frame and, while main reports the engine on, burns fuel for both time and
 * distance, stopping the engine through main when the tank runs dry. Cruise control, hazards and
 * turn signals also recolour widgets on main, so main must be set before they are called.
 */
using UnityEngine;

/// <summary>
/// The player's taxi: fuel, distance, lights, signals, horn, wipers, doors and the passenger it
/// carries. Burns fuel while the engine runs and counts the distance driven.
/// </summary>
public class Vehicle : MonoBehaviour
{
	[HideInInspector]
	public MainGameplay main;

	public float fuel_tank_capacity = 60f;
	[HideInInspector]
	public float current_fuel_left;
	// Fuel burnt each second with the engine on, and for each unit driven
	public float fuel_idle_consumption = 0.005f;
	public float fuel_distance_consumption = 0.004f;
	[HideInInspector]
	public float distance = 0f;

	[HideInInspector]
	public bool cruiseControl = false;
	[HideInInspector]
	public bool leftBlinkers = false;
	[HideInInspector]
	public bool rightBlinkers = false;
	[HideInInspector]
	public bool hazards = false;
	[HideInInspector]
	public bool wipers = false;
	[HideInInspector]
	public bool wet = false;
	[HideInInspector]
	public int headlights = 0;
	[HideInInspector]
	public int[] doors = new int[4];

	[HideInInspector]
	public bool pass_is_entering = false;
	[HideInInspector]
	public AI_Human current_human;

	public UILabel money_text;
	public GameObject taxi_sign;
	public GameObject headlights_low;
	public GameObject headlights_high;
	public GameObject blinker_left;
	public GameObject blinker_right;
	public Transform arrow_ext;
	public Transform arrow_int;
	public Camera RearCamL;
	public Camera RearCamR;

	public AudioSource start_engine;
	public AudioSource stop_engine;
	public AudioSource sound_start_no_fuel;
	public AudioSource sound_handbrake_on;
	public AudioSource sound_handbrake_off;
	public AudioSource sound_horn;
	public AudioSource sound_door;

	public float normalmode_decrease_factor = 0.8f;
	public float shift_up_normalmode = 4000f;
	public float shift_down_normalmode = 2000f;

	private Vector3 last_position;

	/// <summary>
	/// A fraction, not a percentage: 30 left in the 60 tank gives 0.5.
	/// </summary>
	public float fuel_percent {
		get { return current_fuel_left / fuel_tank_capacity; }
	}

	/// <summary>
	/// A world unit counts as a metre here: 2500 units driven reads 2.5.
	/// </summary>
	public float distance_in_game_km {
		get { return distance / 1000f; }
	}

	void Awake ()
	{
		current_fuel_left = fuel_tank_capacity;
		// Without this the first Update would add the whole distance from the origin to the spawn
		// point.
		last_position = transform.position;
	}

	void Update ()
	{
		float moved = Vector3.Distance (transform.position, last_position);
		last_position = transform.position;
		distance += moved;
		if (main != null && main.engine_on && current_fuel_left > 0) {
			// With the defaults, a second of idling burns 0.005 and 100 units driven burn 0.4
			// more; the tank is held at 0, never below.
			current_fuel_left = Mathf.Max (0f, current_fuel_left - fuel_idle_consumption * Time.deltaTime - fuel_distance_consumption * moved);
			if (current_fuel_left <= 0) {
				// Reached only on the frame the tank empties, since the check above skips an empty
				// tank.
				main.StartStopEngine (false);
			}
		}
	}

	public void CruiseControl (bool on)
	{
		// Switching on with the engine off leaves cruise off and lights the off LED.
		cruiseControl = on && main.engine_on;
		main.led_cruisecontrol_on.SetActive (cruiseControl);
		main.led_cruisecontrol_off.SetActive (!cruiseControl);
	}

	public void Horn (bool on)
	{
		if (on) {
			sound_horn.Play ();
		} else {
			sound_horn.Stop ();
		}
	}

	public void Hazards ()
	{
		hazards = !hazards;
		main.hazards.color = hazards ? main.color_red : main.color_white;
		ShowBlinkers ();
	}

	public void WiperSwitch ()
	{
		wipers = !wipers;
	}

	// -1 left, 0 off, 1 right
	public void TurnSignals (int dir)
	{
		// Any dir other than -1 or 1 turns both signals off.
		leftBlinkers = dir == -1;
		rightBlinkers = dir == 1;
		main.blink_left.color = leftBlinkers ? main.color_green : main.color_white;
		main.blink_right.color = rightBlinkers ? main.color_green : main.color_white;
		ShowBlinkers ();
	}

	void ShowBlinkers ()
	{
		// Hazards light both sides over the signal flags, which are kept, so a signal still set
		// shows again when hazards go off.
		blinker_left.SetActive (leftBlinkers || hazards);
		blinker_right.SetActive (rightBlinkers || hazards);
	}

	// 0 off, 1 low beam, 2 high beam
	public void Headlights (int phase)
	{
		headlights = phase;
		headlights_low.SetActive (phase >= 1);
		headlights_high.SetActive (phase == 2);
	}

	public void Door (int door, int state)
	{
		// door must be 0 to 3 for the four-entry array; the sound plays on every call, whatever
		// the state.
		doors [door] = state;
		sound_door.Play ();
	}

	public void TaxiSign (bool on)
	{
		taxi_sign.SetActive (on);
	}

	public void Raining (bool on)
	{
		wet = on;
	}
}
