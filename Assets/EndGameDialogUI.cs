/*
 * Fills the end-of-game dialog's text fields from the static GameInfo counters and the completion
 * percent passed to Update. The class is serializable, so its Text references are assigned in the
 * inspector of the component that holds it, such as PlayScene.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class EndGameDialogUI
{

	public Text songTitle;

	public Text score;

	public Text completed;

	public Text success;

	public Text miss;

	public Text hitRate;

	public Text perfect;

	public Text greate;

	public Text good;

	public Text bad;

	public void Update(int completePercent)
	{
		songTitle.text = GameInfo.song.Title;
		score.text = "Score: " + GameInfo.score.ToString("N0");
		completed.text = "Completed:\t" + completePercent.ToString() + "%";
		success.text = "Success:\t\t" + GameInfo.numHitSuccess.ToString("N0");
		miss.text = "Miss:\t\t\t" + GameInfo.numHitMiss.ToString("N0");
		// The hit rate is floored successes over all hits, so 7 hits and 2 misses show 77%. When
		// there are no hits at all, it shows 0% instead of dividing by zero.
		int totalHits = GameInfo.numHitSuccess + GameInfo.numHitMiss;
		hitRate.text = "Hit rate:\t\t" + (totalHits > 0 ? Mathf.FloorToInt(100f * GameInfo.numHitSuccess / totalHits) : 0) + "%";
		perfect.text = "Perfect:\t\t\t " + GameInfo.numPerfect.ToString("N0");
		greate.text = "Greate:\t\t\t " + GameInfo.numGreat.ToString("N0");
		good.text = "Good:\t\t\t " + GameInfo.numGood.ToString("N0");
		bad.text = "Bad:\t\t\t " + GameInfo.numBad.ToString("N0");
	}
}
