using UnityEngine;

/// <summary>
/// A route: its children are the waypoints in order. A closed route loops.
/// </summary>
public class WaypointsContainer : MonoBehaviour
{
	public bool closed;
	public bool Highway;
	public int max_cars = 4;
}
