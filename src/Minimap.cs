/*
 * Draws the GPS route: NewDestination takes each child of map_transform as a node, runs a Dijkstra
 * shortest-path search between the nodes nearest the player and the target, and draws a 3D line
 * from the start node through the path to the exact point. SetMinimapTransform must run first to
 * supply the nodes, and ChangeZoom cycles the camera's size through zooms.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

/// <summary>
/// The GPS: the player's marker, the route line through the map's minimap nodes (each linked to
/// its near neighbours) and the destination marker.
/// </summary>
public class Minimap : MonoBehaviour
{
	public Transform gps_player;
	[HideInInspector]
	public Transform map_transform;
	public VectorLine myLine;
	public GameObject finish_marker;
	public Camera minimap_camera;
	public float[] zooms = { 150f, 300f, 600f };
	// Nodes closer than this are linked
	public float link_distance = 260f;
	private int curr_zoom = 0;

	public void SetMinimapTransform (Transform t)
	{
		map_transform = t;
		finish_marker.SetActive (false);
		minimap_camera.orthographicSize = zooms [curr_zoom];
	}

	// Routes from the node nearest the player to the node at minimap_point, then to exact_point.
	public void NewDestination (Vector3 minimap_point, Vector3 exact_point)
	{
		List<Transform> nodes = new List<Transform> ();
		foreach (Transform child in map_transform) {
			nodes.Add (child);
		}
		int start = Nearest (nodes, gps_player.position);
		int end = Nearest (nodes, minimap_point);

		float[] dist = new float[nodes.Count];
		int[] prev = new int[nodes.Count];
		bool[] done = new bool[nodes.Count];
		for (int i = 0; i < nodes.Count; i++) {
			dist [i] = float.MaxValue;
			prev [i] = -1;
		}
		dist [start] = 0f;
		// Each pass settles the unsettled node with the smallest distance; edges are not stored
		// but taken as any pair within link_distance, so nodes 200 apart are linked and nodes 300
		// apart are not.
		for (int n = 0; n < nodes.Count; n++) {
			int u = -1;
			for (int i = 0; i < nodes.Count; i++) {
				if (!done [i] && dist [i] < float.MaxValue && (u == -1 || dist [i] < dist [u])) {
					u = i;
				}
			}
			// Stops when no reachable node is left or the end is settled; an unreachable end keeps
			// prev -1, so the line runs straight from that node to exact_point.
			if (u == -1 || u == end) {
				break;
			}
			done [u] = true;
			for (int v = 0; v < nodes.Count; v++) {
				float d = Vector3.Distance (nodes [u].position, nodes [v].position);
				if (!done [v] && d <= link_distance && dist [u] + d < dist [v]) {
					dist [v] = dist [u] + d;
					prev [v] = u;
				}
			}
		}

		List<Vector3> points = new List<Vector3> ();
		points.Add (exact_point);
		// Follows prev back from the end, inserting at the front so the points run from start to
		// end.
		for (int i = end; i != -1; i = prev [i]) {
			points.Insert (0, nodes [i].position);
		}
		DestroyLine ();
		myLine = new VectorLine ("route", points, 4f);
		myLine.Draw3D ();
		finish_marker.transform.position = exact_point;
		finish_marker.SetActive (true);
	}

	int Nearest (List<Transform> nodes, Vector3 p)
	{
		int best = 0;
		for (int i = 1; i < nodes.Count; i++) {
			if (Vector3.Distance (nodes [i].position, p) < Vector3.Distance (nodes [best].position, p)) {
				best = i;
			}
		}
		return best;
	}

	public void DestroyLine ()
	{
		if (myLine != null) {
			VectorLine.Destroy (ref myLine);
		}
	}

	public void DisableFinishPoint ()
	{
		finish_marker.SetActive (false);
	}

	public void ChangeZoom ()
	{
		curr_zoom = (curr_zoom + 1) % zooms.Length;
		minimap_camera.orthographicSize = zooms [curr_zoom];
	}
}
