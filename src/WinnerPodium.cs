/*
 * Shows the winner. It switches the background music to "Win", activates the podium, moves the
 * winning bat to WinnerSpot's position and rotation, and fires the "DABZ" animator trigger.
 */
using UnityEngine;

public class WinnerPodium : MonoBehaviour {

	public Camera Camera;
	public BatFlightControl Winner;

	public Transform WinnerSpot;

	public void StartWinnerPose(BatFlightControl winner)
    {
        SoundManager.StopBackgroundMusic(false);
        SoundManager.PlayBackgroundMusic("Win", true);
        gameObject.SetActive(true);
        Winner = winner;
		Winner.transform.position = WinnerSpot.transform.position;
		Winner.transform.rotation = WinnerSpot.transform.rotation;
		Winner.GetComponentInChildren<Animator>().SetTrigger("DABZ");
	}
}
