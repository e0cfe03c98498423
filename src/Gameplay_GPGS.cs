using UnityEngine;

/// <summary>
/// Multiplayer side of a driving session: lists the other players in the MP stats panel and
/// puts this player's car at its spawn point of the multiplayer level. The lobby's MP_Players
/// object, once read, is destroyed.
/// </summary>
public class Gameplay_GPGS : MonoBehaviour
{
	public MainGameplay main;
	public UIGrid stats_grid;

	public void SetupPlayers (GameObject mp_players)
	{
		if (mp_players != null) {
			foreach (UIPlayer p in mp_players.GetComponents<UIPlayer> ()) {
				GameObject row = new GameObject ("player_" + p.p_id);
				MpPlayerStats stats = row.AddComponent<MpPlayerStats> ();
				stats.id = p.p_id;
				stats.username = new GameObject ("username").AddComponent<UILabel> ();
				stats.username.text = p.p_name;
				stats.username.transform.parent = row.transform;
				stats.money = new GameObject ("money").AddComponent<UILabel> ();
				stats.money.text = "0 $";
				stats.money.transform.parent = row.transform;
				stats_grid.AddChild (row.transform, true);
			}
			// Read once: a later game's lobby makes its own
			Destroy (mp_players);
		}
		GameObject spawn = GameObject.Find ("spawn" + Level.mp_spawnpos);
		if (spawn != null) {
			main.spawnPos = spawn.transform;
		}
	}
}
