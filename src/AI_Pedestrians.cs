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
		if (paths != null && Time.time - last_update > update_interval) {
			Refresh ();
		}
	}

	void Refresh ()
	{
		last_update = Time.time;
		if (paths.Count == 0) {
			return;
		}
		SpawnPool pool = PoolManager.Pools [pool_name];
		Vector3 p = player.transform.position;
		for (int i = humans.Count - 1; i >= 0; i--) {
			AI_Human h = humans [i];
			if (h.been_taken || !h.gameObject.activeSelf) {
				humans.RemoveAt (i);
			} else if (!h.waving && Vector3.Distance (h.transform.position, p) > max_dist) {
				pool.Despawn (h.transform);
				humans.RemoveAt (i);
			}
		}
		for (int tries = 0; humans.Count < max_humans && tries < 30; tries++) {
			int r = Random.Range (0, paths.Count);
			Transform[] wps = paths [r].waypoints;
			int w = Random.Range (0, wps.Length);
			float d = Vector3.Distance (wps [w].position, p);
			if (d >= min_dist && d <= max_dist) {
				Transform t = pool.Spawn ("human" + Random.Range (0, human_prefabs), wps [w].position, wps [w].rotation);
				AI_Human h = t.GetComponent<AI_Human> ();
				h.main = main;
				h.Initiate (player.transform);
				h.SetPath (wps, w, closed_paths [r]);
				humans.Add (h);
			}
		}
	}
}
