using UnityEngine;

/// <summary>
/// Bike traffic: the car traffic's rules with the Bikes pool, never on highway speed.
/// </summary>
public class AI_BikeTraffic : AI_Traffic
{
	public void Go (MainGameplay m, GameObject waypoints, GameObject player_go, int min_distance, int max_distance, bool closed_route, int cars_count)
	{
		pool_name = "Bikes";
		prefab_prefix = "bike";
		prefab_count = 2;
		speed = 6f;
		Go (m, waypoints, player_go, min_distance, max_distance, closed_route, false, cars_count, false, false);
	}
}
