using UnityEngine;
using Prime31;

/// <summary>
/// Leaderboard and achievements through Play Games; signs in first when not signed in.
/// </summary>
public class AchievementsWrapper : MonoBehaviour
{
	public string leaderboard_id = "leaderboard_total_xp";

	bool SignedIn ()
	{
		if (!PlayGameServices.isSignedIn ()) {
			PlayGameServices.authenticate ();
		}
		return PlayGameServices.isSignedIn ();
	}

	public void ShowScores ()
	{
		if (SignedIn ()) {
			PlayGameServices.showLeaderboard (leaderboard_id);
		}
	}

	public void SubmitScores ()
	{
		if (SignedIn ()) {
			PlayGameServices.submitScore (leaderboard_id, Level.GetTotalXP ());
		}
	}

	public void ShowAchievements ()
	{
		if (SignedIn ()) {
			PlayGameServices.showAchievements ();
		}
	}
}
