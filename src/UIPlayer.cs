using UnityEngine;

/// <summary>
/// Another player of a multiplayer session, carried from the lobby into the session.
/// </summary>
public class UIPlayer : MonoBehaviour
{
	public string p_id;
	public string p_name;
	public int veh_cat;
	public int veh_id;
	public string plate_text;

	public void Setup (string id, string player_name, int cat, int veh, string plate)
	{
		p_id = id;
		p_name = player_name;
		veh_cat = cat;
		veh_id = veh;
		plate_text = plate;
	}
}
