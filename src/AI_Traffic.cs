/*
 * Spawns pooled cars on one waypoint route and moves them each frame. Go reads the route from the
 * container's children and takes the settings, then Refresh despawns cars farther than max_dist
 * from the player and fills up to max_cars from random waypoints between min_dist and max_dist.
 * Update steps each car toward its target waypoint, advances the target on arrival, despawns a car
 * that runs off an open route, and calls Refresh again once update_interval seconds have passed.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Keeps up to max_cars cars from the pool driving one route, between min and max distance from
/// the player.
/// </summary>
public class AI_Traffic : MonoBehaviour
{
	public string pool_name = "Cars";
	public string prefab_prefix = "car_ai";
	public int prefab_count = 4;
	public float speed = 10f;
	public float highway_speed = 20f;
	public float update_interval = 1f;

	private List<Transform> route = new List<Transform> ();
	private GameObject player;
	private int min_dist, max_dist, max_cars;
	private bool closed, reverse, parked;
	private float drive_speed;
	[HideInInspector]
	public List<Transform> cars = new List<Transform> ();
	/// <summary>
	/// Parallel to cars: the route index each car is heading for; Despawn removes from both lists
	/// so the indices stay aligned.
	/// </summary>
	private List<int> targets = new List<int> ();
	private float last_update = 0f;

	public void Go (MainGameplay m, GameObject waypoints, GameObject player_go, int min_distance, int max_distance, bool closed_route, bool highway, int cars_count, bool reverse_route, bool parked_cars)
	{
		route.Clear ();
		foreach (Transform t in waypoints.transform) {
			route.Add (t);
		}
		player = player_go;
		min_dist = min_distance;
		max_dist = max_distance;
		closed = closed_route;
		max_cars = cars_count;
		reverse = reverse_route;
		parked = parked_cars;
		// Parked cars get speed 0, so they stay where they spawned.
		drive_speed = parked ? 0f : (highway ? highway_speed : speed);
		Refresh ();
	}

	int Next (int i)
	{
		int n = i + (reverse ? -1 : 1);
		if (closed) {
			// A closed route wraps around: with 5 waypoints, reversed, 0 goes to 4. On an open
			// route the index can leave 0..Count-1, which callers treat as the end of the route.
			return (n + route.Count) % route.Count;
		}
		return n;
	}

	void Update ()
	{
		if (player == null || route.Count < 2) {
			return;
		}
		// Walks backwards so that Despawn's RemoveAt does not shift cars not yet visited.
		for (int i = cars.Count - 1; i >= 0; i--) {
			Vector3 target = route [targets [i]].position;
			cars [i].position = Vector3.MoveTowards (cars [i].position, target, drive_speed * Time.deltaTime);
			if (Vector3.Distance (cars [i].position, target) < 0.5f) {
				targets [i] = Next (targets [i]);
				if (targets [i] < 0 || targets [i] >= route.Count) {
					Despawn (i);
					continue;
				}
				cars [i].rotation = Quaternion.LookRotation (route [targets [i]].position - cars [i].position);
			}
		}
		if (Time.time - last_update > update_interval) {
			Refresh ();
		}
	}

	void Despawn (int i)
	{
		PoolManager.Pools [pool_name].Despawn (cars [i]);
		cars.RemoveAt (i);
		targets.RemoveAt (i);
	}

	void Refresh ()
	{
		last_update = Time.time;
		if (route.Count < 2) {
			return;
		}
		Vector3 p = player.transform.position;
		for (int i = cars.Count - 1; i >= 0; i--) {
			if (Vector3.Distance (cars [i].position, p) > max_dist) {
				Despawn (i);
			}
		}
		List<int> free = new List<int> ();
		for (int w = 0; w < route.Count; w++) {
			float d = Vector3.Distance (route [w].position, p);
			// Skips a waypoint whose next one is off an open route, so a new car always has a
			// waypoint to head for and face.
			if (d >= min_dist && d <= max_dist && Next (w) >= 0 && Next (w) < route.Count) {
				free.Add (w);
			}
		}
		while (cars.Count < max_cars && free.Count > 0) {
			int w = free [Random.Range (0, free.Count)];
			free.Remove (w);
			Quaternion rot = Quaternion.LookRotation (route [Next (w)].position - route [w].position);
			cars.Add (PoolManager.Pools [pool_name].Spawn (prefab_prefix + Random.Range (0, prefab_count), route [w].position, rot));
			targets.Add (Next (w));
		}
	}
}
