/*
 * Fills the pause dialog's song title and completion percent.
 */
using UnityEngine;

[System.Serializable]
public class PauseGameDialogUI
{
	public UnityEngine.UI.Text songTitle;
	public UnityEngine.UI.Text completed;

	public void Update(int completePercent)
	{
		songTitle.text = GameInfo.song.Title;
		completed.text = "Completed:\t" + completePercent.ToString() + "%";
	}
}
