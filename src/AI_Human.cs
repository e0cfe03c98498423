using UnityEngine;
using PathologicalGames;

/// <summary>
/// A pedestrian: walks its path, waves for the taxi when chosen, walks over and boards once the
/// taxi stops near, and gets out at the end of the ride.
/// </summary>
public class AI_Human : MonoBehaviour
{
	[HideInInspector]
	public MainGameplay main;
	public int sex = 0;
	[HideInInspector]
	public bool hit = false;
	[HideInInspector]
	public bool been_taken = false;
	[HideInInspector]
	public bool waving = false;
	public float walk_speed = 1.5f;
	// Hailed passengers hurry over to the taxi
	public float run_speed = 4f;
	// A taxi stopped closer than this is walked to; closer than board_distance, the human boards
	public float call_distance = 25f;
	public float board_distance = 3f;

	private Transform[] path;
	private int curr_wp;
	private int path_dir = 1;
	private bool path_closed;
	private Transform taxi;
	private bool going_to_taxi = false;
	private bool leaving = false;
	private Vector3 leave_target;

	public void Initiate (Transform vehicle)
	{
		taxi = vehicle;
		hit = false;
		been_taken = false;
		waving = false;
		going_to_taxi = false;
		leaving = false;
		path = null;
	}

	public void SetPath (Transform[] waypoints, int start, bool closed)
	{
		path = waypoints;
		curr_wp = start;
		path_closed = closed;
	}

	public void WaveTaxi (Transform t, bool on_path)
	{
		taxi = t;
		waving = true;
	}

	public void StopWavingAndContinuePath ()
	{
		if (going_to_taxi) {
			main.vehicle.pass_is_entering = false;
		}
		waving = false;
		going_to_taxi = false;
	}

	// Gets out where the car stands and walks off
	public void ExitCar ()
	{
		Leave (main.vehicle.transform.position + main.vehicle.transform.rotation * new Vector3 (6f, 0f, 0f));
	}

	// Gets out and walks to the finish point
	public void ExitCar (FinishPoint finish)
	{
		Leave (finish.transform.position);
	}

	void Leave (Vector3 target)
	{
		transform.position = main.vehicle.transform.position + main.vehicle.transform.rotation * new Vector3 (2f, 0f, 0f);
		main.vehicle.current_human = null;
		leaving = true;
		leave_target = target;
		gameObject.SetActive (true);
	}

	void Board ()
	{
		Vehicle v = main.vehicle;
		waving = false;
		going_to_taxi = false;
		been_taken = true;
		v.pass_is_entering = false;
		v.current_human = this;
		v.Door (1, 1);
		main.passenger_onboard = true;
		main.search_finish_point = true;
		v.TaxiSign (true);
		main.PlayRandomHumanSound ();
		main.passenger_waving = false;
		gameObject.SetActive (false);
	}

	bool WalkTo (Vector3 p)
	{
		p.y = transform.position.y;
		transform.position = Vector3.MoveTowards (transform.position, p, (going_to_taxi ? run_speed : walk_speed) * Time.deltaTime);
		return Vector3.Distance (transform.position, p) < 0.5f;
	}

	void Update ()
	{
		if (leaving) {
			if (WalkTo (leave_target)) {
				leaving = false;
				PoolManager.Pools ["Humans"].Despawn (transform);
			}
		} else if (waving) {
			float d = Vector3.Distance (transform.position, taxi.position);
			bool stopped = main.vController.vehicleSpeed_Km < 1f;
			if (!going_to_taxi && d < call_distance && stopped && !main.vehicle.pass_is_entering) {
				going_to_taxi = true;
				main.vehicle.pass_is_entering = true;
			} else if (going_to_taxi && !stopped && d > call_distance) {
				going_to_taxi = false;
				main.vehicle.pass_is_entering = false;
			}
			if (going_to_taxi && (WalkTo (taxi.position) || d < board_distance)) {
				Board ();
			}
		} else if (path != null && path.Length > 1) {
			if (WalkTo (path [curr_wp].position)) {
				if (curr_wp + path_dir >= path.Length || curr_wp + path_dir < 0) {
					if (path_closed) {
						curr_wp = 0;
					} else {
						path_dir = -path_dir;
					}
				} else {
					curr_wp += path_dir;
				}
			}
		}
	}
}
