/*
 * Runs a race. Update counts down 5.5 seconds and then starts every racing bat. During the race it
 * re-ranks the unfinished bats by z position once per second and writes each placement to the
 * bat's UI and to the matching player record. Finish moves a bat from the unfinished list to the
 * finished list and records its finishing order. When every racing bat has finished, the ending
 * fader's fade-out triggers a teardown that shows the winner on the podium and, three seconds
 * later, the result panel.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class RaceManager : MonoBehaviour {

	public static RaceManager Instance;

	/// <summary>
	/// The key is the zero-based finishing order and the value is the zero-based player number,
	/// which is playerNum minus one.
	/// </summary>
	public Dictionary<int, int> PlayerPlace;

	public List <BatFlightControl> RacingBats;
	public List <BatFlightControl> FinishedBats;
	public List <BatFlightControl> UnfinishedBats;
    public UI.RaceUI raceUI;
    /// <summary>
    /// Seconds until the next placement refresh.
    /// </summary>
    float placementDelay = 1f;
	float startCountdown;
	RaceState state;
    public ScreenFader EndingFader;
    public WinnerPodium Podium;
    public GameObject Arena;
    void OnEnable()
    {
		Instance = this;
	}

	void Start () {
		UpdatePosition ();
		startCountdown = 5.5f;
		FinishedBats = new List<BatFlightControl> ();
		PlayerPlace = new Dictionary<int, int> ();
    }
	void Update () {

		if(state == RaceState.Pending)
		{
			if (startCountdown > 0) 
			{
				startCountdown -= Time.deltaTime;
			} 
			else 
			{
				RaceStart ();
			}
		}

		if(state == RaceState.Ongoing)
		{
			if(placementDelay > 0)
			{
				placementDelay -= Time.deltaTime;
			}
			// Once the countdown goes below zero, the ranks are recomputed and the delay restarts
			// at one second.
			if(placementDelay < 0)
			{
				UpdatePosition ();
				placementDelay = 1f;
			}
		}
	}

	void UpdatePosition()
	{
        // The comparison is negated, so bats further along z sort first. For example, z values 10,
        // 30, 20 end up ordered 30, 20, 10.
        UnfinishedBats.Sort(
            (BatFlightControl x, BatFlightControl y) => { return -1 * x.transform.position.z.CompareTo(y.transform.position.z);  }
        );
        for (int i = 0; i < UnfinishedBats.Count; i++)
        {
            // Places continue after the bats that have finished. For example, with two finished,
            // index 0 gets place 3.
            UnfinishedBats[i].BatUI.UpdatePlacement(i+1+FinishedBats.Count);
            // The player record is found by matching its Id against the bat's playerNum.
            Data.PersistentDictionary.Instance.LifePlayerData.Find(x => x.Id == UnfinishedBats[i].playerNum).CurrentPlace = i + 1 + FinishedBats.Count;
        }	
	}

	public void RaceStart()
	{
		for (int i = 0; i < RacingBats.Count; i++) 
		{
			RacingBats [i].StartRace ();
		}
		state = RaceState.Ongoing;
	}



	public void Finish(BatFlightControl finishedBat)
	{
		finishedBat.ScreenFader.EndScene();
		FinishedBats.Add (finishedBat);
		finishedBat.isStop = true;
		UnfinishedBats.Remove (finishedBat);
        // For example, a first finisher with playerNum 3 is stored as entry 0 → 2.
        PlayerPlace.Add(FinishedBats.Count - 1, finishedBat.playerNum - 1);
		// The ending fade is hooked up only after the last racing bat finishes.
		if (FinishedBats.Count == RacingBats.Count) {
            EndingFader.OnFadeOut += EndingScreenFaded;
            EndingFader.EndScene();
		}
	}

    void EndingScreenFaded()
    {
        // Unsubscribing keeps any later fade-out from running this teardown again.
        EndingFader.OnFadeOut -= EndingScreenFaded;
        foreach(var fBat in FinishedBats)
        {
            fBat.Batcam.GetComponent<Camera>().enabled = false;
            fBat.PlayerLightColor.enabled = false;
            fBat.RainEffect.SetActive(false);
            fBat.GetComponent<Rigidbody>().isKinematic = true;
        }
        Arena.SetActive(false);
        // FinishedBats[0] is the first bat to finish.
        Podium.StartWinnerPose(FinishedBats[0]);
        EndingFader.StartScene();
        // Invoke finds the method by its string name, so renaming ShowResultScreen breaks this
        // call.
        Invoke("ShowResultScreen", 3);
    }

    void ShowResultScreen()
    {
        raceUI.ShowResultPanel(Data.PersistentDictionary.Instance.LifePlayerData);
    }
}
