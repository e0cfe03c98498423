using UnityEngine;

/// <summary>
/// A fuel station: driving in offers the refill.
/// </summary>
public class FuelStation : MonoBehaviour
{
	public float radius = 10f;
	private MainGameplay main;
	private bool inside;

	void Start ()
	{
		main = FindObjectOfType<MainGameplay> ();
	}

	void Update ()
	{
		if (main == null || main.vehicle == null) {
			return;
		}
		bool now = Vector3.Distance (main.vehicle.transform.position, transform.position) < radius;
		if (now && !inside) {
			main.PointFuel ();
		}
		inside = now;
	}
}
