using UnityEngine;

/// <summary>
/// A ride's destination: when the taxi with a passenger arrives while this point is the ride's
/// destination, the ride ends (once each time it becomes the destination).
/// </summary>
public class FinishPoint : MonoBehaviour
{
	public Transform minimap_point;
	public Transform exact_point;
	public float radius = 12f;
	private MainGameplay main;
	private bool entered;

	void OnEnable ()
	{
		main = FindObjectOfType<MainGameplay> ();
	}

	void Update ()
	{
		if (main == null || main.active_finish_point < 0 || main.map.finish_points [main.active_finish_point] != this) {
			entered = false;
			return;
		}
		if (!entered && main.vehicle != null && main.passenger_onboard && Vector3.Distance (main.vehicle.transform.position, transform.position) < radius) {
			entered = true;
			main.EnteredFinish ();
		}
	}
}
