using UnityEngine;

/// <summary>
/// The root of a map scene: where the taxi starts, the rides' finish and pickup points, and the
/// car, bike and pedestrian routes.
/// </summary>
public class Map : MonoBehaviour
{
	public Transform spawn_point;
	public FinishPoint[] finish_points;
	public Transform[] pickup_points;
	public bool isHighway;
	public WaypointsContainer[] waypoints;
	public WaypointsContainer[] bike_waypoints;
	public WaypointsContainer[] humans_waypoints;
}
