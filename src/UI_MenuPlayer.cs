/*
 * A lobby row: Setup stores the id, shows the name and hides both marks; Ready (which also sets
 * isReady) and Host each switch one mark on, and nothing here turns either off again. Setup leaves
 * the vehicle, plate and spawn fields untouched.
 */
using UnityEngine;

/// <summary>
/// A row of the lobby's players list (the "player" prefab).
/// </summary>
public class UI_MenuPlayer : MonoBehaviour
{
	[HideInInspector]
	public string p_id;
	public UILabel val_name;
	public UITexture pic;
	public GameObject ready_mark;
	public GameObject host_mark;
	[HideInInspector]
	public int veh_cat;
	[HideInInspector]
	public int veh_id;
	[HideInInspector]
	public string plate_text;
	[HideInInspector]
	public int spawn_pos;
	[HideInInspector]
	public bool isReady = false;

	public void Setup (string id, string player_name)
	{
		p_id = id;
		val_name.text = player_name;
		ready_mark.SetActive (false);
		host_mark.SetActive (false);
	}

	public void Ready ()
	{
		isReady = true;
		ready_mark.SetActive (true);
	}

	public void Host ()
	{
		host_mark.SetActive (true);
	}
}
