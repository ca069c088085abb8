/*
 * Fills a statistics panel of Text labels from the GameManager singleton each time the panel is
 * enabled. A serialized flag picks the source: the career counters in playerStats or the online
 * counters in onlineStats, which share the same field names. OnEnable first asks GameManager to
 * recompute its statistics, then runs one of two copy methods that write every counter into its
 * label with ToString. Only play time gets a suffix. The two methods mirror each other line for
 * line, so a new statistic needs a field here and a line in both.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsCanvasController : MonoBehaviour
{
	// Private Serialized Fields.
	[SerializeField]
	private bool isOnline;
	[SerializeField]
	private Text playTimeValue;
	[SerializeField]
	private Text matchesValue;
	[SerializeField]
	private Text matchWinsValue;
	[SerializeField]
	private Text matchLossesValue;
	[SerializeField]
	private Text killsValue;
	[SerializeField]
	private Text trailKillsValue;
	[SerializeField]
	private Text cutoffKillsValue;
	[SerializeField]
	private Text shieldKillsValue;
	[SerializeField]
	private Text discKillsValue;
	[SerializeField]
	private Text bombKillsValue;
	[SerializeField]
	private Text roundsValue;
	[SerializeField]
	private Text roundWinsValue;
	[SerializeField]
	private Text roundLossesValue;
	[SerializeField]
	private Text roundDrawsValue;
	[SerializeField]
	private Text powerupsValue;
	[SerializeField]
	private Text powerupBoostValue;
	[SerializeField]
	private Text powerupShieldValue;
	[SerializeField]
	private Text powerupDiscValue;
	[SerializeField]
	private Text powerupBombValue;
	[SerializeField]
	private Text deathsValue;
	[SerializeField]
	private Text trailDeathsValue;
	[SerializeField]
	private Text wallDeathsValue;
	[SerializeField]
	private Text headonDeathsValue;
	[SerializeField]
	private Text cutoffDeathsValue;
	[SerializeField]
	private Text shieldDeathsValue;
	[SerializeField]
	private Text discDeathsValue;
	[SerializeField]
	private Text bombDeathsValue;

	// Set text values to player stats variables.
	void OnEnable()
	{
		// Recomputes first so the stats objects hold current totals before they are copied. The
		// panel refreshes on every enable, not just the first.
		GameManager.gameManager.CalculateStats();
		// A false flag, the default for a bool field, takes the career path.
		if (!isOnline)
			UpdatePlayerStats();
		else
			UpdateOnlineStats();
	}

	// Update from player stats.
	void UpdatePlayerStats()
	{
		// Play time is the stored number with "m" appended; no unit conversion or rounding happens
		// here.
		playTimeValue.text = GameManager.gameManager.playerStats.playTime.ToString() + "m";

		// Matches, rounds, kills, power-ups and deaths are copied as raw integers, so the panel
		// shows exactly what the stats object holds at this moment.
		matchesValue.text = GameManager.gameManager.playerStats.matches.ToString();
		matchWinsValue.text = GameManager.gameManager.playerStats.matchWins.ToString();
		matchLossesValue.text = GameManager.gameManager.playerStats.matchLosses.ToString();

		// Total kills comes from its own field and is not summed from the per-type counts that
		// follow.
		killsValue.text = GameManager.gameManager.playerStats.kills.ToString();
		trailKillsValue.text = GameManager.gameManager.playerStats.trailKills.ToString();
		cutoffKillsValue.text = GameManager.gameManager.playerStats.cutoffKills.ToString();
		shieldKillsValue.text = GameManager.gameManager.playerStats.shieldKills.ToString();
		discKillsValue.text = GameManager.gameManager.playerStats.discKills.ToString();
		bombKillsValue.text = GameManager.gameManager.playerStats.bombKills.ToString();

		roundsValue.text = GameManager.gameManager.playerStats.rounds.ToString();
		roundWinsValue.text = GameManager.gameManager.playerStats.roundWins.ToString();
		roundLossesValue.text = GameManager.gameManager.playerStats.roundLosses.ToString();
		roundDrawsValue.text = GameManager.gameManager.playerStats.roundDraws.ToString();

		// The power-up total is likewise its own field, shown beside the boost, shield, disc and
		// bomb use counts.
		powerupsValue.text = GameManager.gameManager.playerStats.powerups.ToString();
		powerupBoostValue.text = GameManager.gameManager.playerStats.powerupBoost.ToString();
		powerupShieldValue.text = GameManager.gameManager.playerStats.powerupShield.ToString();
		powerupDiscValue.text = GameManager.gameManager.playerStats.powerupDisc.ToString();
		powerupBombValue.text = GameManager.gameManager.playerStats.powerupBomb.ToString();

		// Deaths also shows its own total beside seven per-cause counts, including wall and
		// head-on deaths, which have no kill counterpart.
		deathsValue.text = GameManager.gameManager.playerStats.deaths.ToString();
		trailDeathsValue.text = GameManager.gameManager.playerStats.trailDeaths.ToString();
		wallDeathsValue.text = GameManager.gameManager.playerStats.wallDeaths.ToString();
		headonDeathsValue.text = GameManager.gameManager.playerStats.headonDeaths.ToString();
		cutoffDeathsValue.text = GameManager.gameManager.playerStats.cutoffDeaths.ToString();
		shieldDeathsValue.text = GameManager.gameManager.playerStats.shieldDeaths.ToString();
		discDeathsValue.text = GameManager.gameManager.playerStats.discDeaths.ToString();
		bombDeathsValue.text = GameManager.gameManager.playerStats.bombDeaths.ToString();
	}

	// Update from online stats.
	void UpdateOnlineStats()
	{
		// Same layout as UpdatePlayerStats, reading onlineStats instead. A label added to one
		// method must be added to the other, or the other panel keeps its scene text.
		playTimeValue.text = GameManager.gameManager.onlineStats.playTime.ToString() + "m";

		matchesValue.text = GameManager.gameManager.onlineStats.matches.ToString();
		matchWinsValue.text = GameManager.gameManager.onlineStats.matchWins.ToString();
		matchLossesValue.text = GameManager.gameManager.onlineStats.matchLosses.ToString();

		killsValue.text = GameManager.gameManager.onlineStats.kills.ToString();
		trailKillsValue.text = GameManager.gameManager.onlineStats.trailKills.ToString();
		cutoffKillsValue.text = GameManager.gameManager.onlineStats.cutoffKills.ToString();
		shieldKillsValue.text = GameManager.gameManager.onlineStats.shieldKills.ToString();
		discKillsValue.text = GameManager.gameManager.onlineStats.discKills.ToString();
		bombKillsValue.text = GameManager.gameManager.onlineStats.bombKills.ToString();

		roundsValue.text = GameManager.gameManager.onlineStats.rounds.ToString();
		roundWinsValue.text = GameManager.gameManager.onlineStats.roundWins.ToString();
		roundLossesValue.text = GameManager.gameManager.onlineStats.roundLosses.ToString();
		roundDrawsValue.text = GameManager.gameManager.onlineStats.roundDraws.ToString();

		// Online power-up and death counts follow the same order as the career method, so both
		// panels can share one label layout.
		powerupsValue.text = GameManager.gameManager.onlineStats.powerups.ToString();
		powerupBoostValue.text = GameManager.gameManager.onlineStats.powerupBoost.ToString();
		powerupShieldValue.text = GameManager.gameManager.onlineStats.powerupShield.ToString();
		powerupDiscValue.text = GameManager.gameManager.onlineStats.powerupDisc.ToString();
		powerupBombValue.text = GameManager.gameManager.onlineStats.powerupBomb.ToString();

		deathsValue.text = GameManager.gameManager.onlineStats.deaths.ToString();
		trailDeathsValue.text = GameManager.gameManager.onlineStats.trailDeaths.ToString();
		wallDeathsValue.text = GameManager.gameManager.onlineStats.wallDeaths.ToString();
		headonDeathsValue.text = GameManager.gameManager.onlineStats.headonDeaths.ToString();
		cutoffDeathsValue.text = GameManager.gameManager.onlineStats.cutoffDeaths.ToString();
		shieldDeathsValue.text = GameManager.gameManager.onlineStats.shieldDeaths.ToString();
		discDeathsValue.text = GameManager.gameManager.onlineStats.discDeaths.ToString();
		bombDeathsValue.text = GameManager.gameManager.onlineStats.bombDeaths.ToString();
	}
}
