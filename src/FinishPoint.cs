using UnityEngine;

/// <summary>
/// A ride's destination: when the taxi with a passenger arrives, the ride ends (once).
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
		entered = false;
		main = FindObjectOfType<MainGameplay> ();
	}

	void Update ()
	{
		if (!entered && main != null && main.vehicle != null && main.passenger_onboard && Vector3.Distance (main.vehicle.transform.position, transform.position) < radius) {
			entered = true;
			main.EnteredFinish ();
		}
	}
}
