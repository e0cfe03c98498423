/*
 * Keeps a crowd of pooled pedestrians walking the pedestrian paths in a ring around the player. Go
 * stores the paths, the distance ring and the head count, then calls Refresh at once; after that,
 * Update repeats Refresh every update_interval seconds. Refresh first drops humans that boarded,
 * were deactivated or wandered too far. It then spawns new ones on random waypoints inside the
 * ring until the count is reached. Each new human gets the gameplay script, the player as its taxi
 * and a path that starts at its spawn waypoint.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Keeps up to max_humans pedestrians from the Humans pool walking the pedestrian paths, between
/// min and max distance from the player.
/// </summary>
public class AI_Pedestrians : MonoBehaviour
{
	public string pool_name = "Humans";
	/// <summary>
	/// Random.Range with int bounds excludes the maximum, so 16 picks human0 to human15, matching
	/// the prefab names the Humans pool is built with.
	/// </summary>
	public int human_prefabs = 16;
	public float update_interval = 1f;

	private MainGameplay main;
	private List<SWS.PathManager> paths;
	private List<bool> closed_paths;
	private GameObject player;
	private int min_dist, max_dist, max_humans;
	private List<AI_Human> humans = new List<AI_Human> ();
	private float last_update = 0f;

	public void Go (MainGameplay m, List<SWS.PathManager> path_managers, List<GameObject> containers, GameObject player_go, int min_distance, int max_distance, List<bool> closed, int count)
	{
		main = m;
		paths = path_managers;
		closed_paths = closed;
		player = player_go;
		min_dist = min_distance;
		max_dist = max_distance;
		max_humans = count;
		Refresh ();
	}

	void Update ()
	{
		// paths is null until Go runs, so Update does nothing before that.
		if (paths != null && Time.time - last_update > update_interval) {
			Refresh ();
		}
	}

	void Refresh ()
	{
		// The timestamp is set before the empty check, so an empty path list also waits a full
		// interval.
		last_update = Time.time;
		if (paths.Count == 0) {
			return;
		}
		SpawnPool pool = PoolManager.Pools [pool_name];
		Vector3 p = player.transform.position;
		// Walking backwards keeps RemoveAt from skipping the next entry.
		for (int i = humans.Count - 1; i >= 0; i--) {
			AI_Human h = humans [i];
			// Humans in the taxi are only forgotten, not despawned; they are inactive while aboard
			// and despawn themselves after walking off.
			if (h.been_taken || !h.gameObject.activeSelf) {
				humans.RemoveAt (i);
			} else if (!h.waving && Vector3.Distance (h.transform.position, p) > max_dist) {
				pool.Despawn (h.transform);
				humans.RemoveAt (i);
			}
		}
		List<int[]> free = new List<int[]> ();
		for (int r = 0; r < paths.Count; r++) {
			for (int w = 0; w < paths [r].waypoints.Length; w++) {
				float d = Vector3.Distance (paths [r].waypoints [w].position, p);
				// The ring is inclusive; with min 30 and max 100, a waypoint 30 away counts and
				// one 20 away does not.
				if (d >= min_dist && d <= max_dist) {
					free.Add (new int[] { r, w });
				}
			}
		}
		while (humans.Count < max_humans && free.Count > 0) {
			int[] pick = free [Random.Range (0, free.Count)];
			// Each waypoint is used at most once per Refresh.
			free.Remove (pick);
			Transform[] wps = paths [pick [0]].waypoints;
			int w = pick [1];
			Transform t = pool.Spawn ("human" + Random.Range (0, human_prefabs), wps [w].position, wps [w].rotation);
			AI_Human h = t.GetComponent<AI_Human> ();
			h.main = main;
			h.Initiate (player.transform);
			// closed_paths is indexed like paths, so the two lists must line up.
			h.SetPath (wps, w, closed_paths [pick [0]]);
			humans.Add (h);
		}
	}
}
