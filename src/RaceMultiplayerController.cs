/*
 * Builds the split-screen race at start. It initialises the pool, then spawns one pooled "RaceSet"
 * for each player in the persistent player data, up to four. Each set is moved to its own quadrant
 * by PlayerDistance, placed on its player's "Cull n" layer with its UI on the "UI" layer,
 * numbered, coloured, given its scanner origin and material, and added to RaceManager's racing
 * list. Camera viewports are then laid out by player count, and the unfinished list is seeded as a
 * copy of the racing list.
 */
using UnityEngine;

public class RaceMultiplayerController : MonoBehaviour
{
	/// <summary>
	/// When true, a single full-screen set is spawned and the player count is ignored.
	/// </summary>
	public bool Testing;
	public int NumberOfPlayer;
	/// <summary>
	/// The signs place each set: x is negated for players 1 and 3 and positive for 2 and 4, while y
	/// is positive for 1 and 2 and negated for 3 and 4. For example, (100, 50) moves player 1 by
	/// (-100, 50) and player 4 by (100, -50).
	/// </summary>
	public Vector3 PlayerDistance;
	/// <summary>
	/// Indexed by playerID minus one, so this array and ScannerMaterial need an entry for each
	/// player.
	/// </summary>
	public Transform[] ScannerOrigins;
	public Material[] ScannerMaterial;
	// Use this for initialization
	void Start () {
		// The pool has to be initialised before any InstantiateAPS call below.
		PoolingSystem.Instance.Init();	
		// The player count comes from the number of player records.
		StartSplitScreen(Data.PersistentDictionary.Instance.LifePlayerData.Count);
	}
	
	public void StartSplitScreen(int nPlayer) 
	{
		if (RaceManager.Instance.RacingBats == null)
		{
			RaceManager.Instance.RacingBats = new System.Collections.Generic.List<BatFlightControl> ();
		}

        if (Testing)
        {
            GameObject Race1Player = PoolingSystem.Instance.InstantiateAPS("RaceSet");
            LegrandUtility.SetLayer(Race1Player, LayerMask.NameToLayer("Cull 1"));
            // The whole set is put on "Cull 1" first, and only then is the bat UI moved to "UI";
            // reversing these two calls would overwrite the UI layer.
            LegrandUtility.SetLayer(Race1Player.GetComponentInChildren<BatFlightControl>().BatUI.gameObject, LayerMask.NameToLayer("UI"));
            Race1Player.transform.Translate(new Vector3(PlayerDistance.x * -1, PlayerDistance.y * 1));

            Race1Player.GetComponentInChildren<BatFlightControl>().playerNum = 1;

            RaceManager.Instance.RacingBats.Add(Race1Player.GetComponentInChildren<BatFlightControl>());

            Race1Player.GetComponentInChildren<ScannerEffect>().ScannerOrigin = ScannerOrigins[0];
            Race1Player.GetComponentInChildren<ScannerEffect>().EffectMaterial = ScannerMaterial[0];

            Camera cam1_pl = Race1Player.GetComponentInChildren<Camera>();

            cam1_pl.rect = new Rect(0, 0, 1, 1);
            // Returning here also skips the seeding of UnfinishedBats at the end.
            return;
        }
		// A count of zero or less spawns nothing, and counts above four spawn four sets.
		if (nPlayer >= 1)
		{
			GameObject Player1 = PoolingSystem.Instance.InstantiateAPS ("RaceSet");
			Player1.transform.Translate (new Vector3 (PlayerDistance.x * -1, PlayerDistance.y * 1));

            SetRaceSet(Player1, 1);

            // Viewports are assigned only once the total count is known, in the innermost branch
            // that applies.
            Camera cam1 = Player1.GetComponentInChildren<Camera> ();


			if (nPlayer >= 2) 
			{
				GameObject Player2 = PoolingSystem.Instance.InstantiateAPS ("RaceSet");
				Player2.transform.Translate (new Vector3 (PlayerDistance.x * 1, PlayerDistance.y * 1));

                SetRaceSet(Player2, 2);

                Camera cam2 = Player2.GetComponentInChildren<Camera> ();

				if (nPlayer >= 3)
				{
					GameObject Player3 = PoolingSystem.Instance.InstantiateAPS ("RaceSet");
					Player3.transform.Translate (new Vector3 (PlayerDistance.x * -1, PlayerDistance.y * -1));

                    SetRaceSet(Player3, 3);
                    
                    Camera cam3 = Player3.GetComponentInChildren<Camera> ();

					if (nPlayer >= 4) 
					{
						GameObject Player4 = PoolingSystem.Instance.InstantiateAPS ("RaceSet");
						Player4.transform.Translate (new Vector3 (PlayerDistance.x * 1, PlayerDistance.y * -1));

                        SetRaceSet(Player4, 4);

						Camera cam4 = Player4.GetComponentInChildren<Camera> ();

						// Four players get quadrants: player 1 top-left, 2 top-right, 3
						// bottom-left and 4 bottom-right. Rect values are normalised, with y
						// measured from the bottom.
						cam1.rect = new Rect (0f, 0.5f, 0.5f, 0.5f);
						// Each camera's first child is given the same viewport, so both draw into
						// one screen region; child 0 must have a Camera.
						cam1.transform.GetChild (0).GetComponent<Camera> ().rect = cam1.rect;

						cam2.rect = new Rect (0.5f, 0.5f, 0.5f, 0.5f);
						cam2.transform.GetChild (0).GetComponent<Camera> ().rect = cam2.rect;

						cam3.rect = new Rect (0f, 0f, 0.5f, 0.5f);
						cam3.transform.GetChild (0).GetComponent<Camera> ().rect = cam3.rect;

						cam4.rect = new Rect (0.5f, 0f, 0.5f, 0.5f);
						cam4.transform.GetChild (0).GetComponent<Camera> ().rect = cam4.rect;
					}
					else 
					{
						// With three players, player 1 takes the full-height left half, and
						// players 2 and 3 take the top-right and bottom-right quarters.
						cam1.rect = new Rect (0f, 0f, 0.5f, 1f);
						cam2.rect = new Rect (0.5f, 0.5f, 0.5f, 0.5f);
						cam3.rect = new Rect (0.5f, 0f, 0.5f, 0.5f);

						cam1.transform.GetChild (0).GetComponent<Camera> ().rect = cam1.rect;
						cam2.transform.GetChild (0).GetComponent<Camera> ().rect = cam2.rect;
						cam3.transform.GetChild (0).GetComponent<Camera> ().rect = cam3.rect;
					}
				} else 
				{
					// With two players, the screen is split into left and right halves.
					cam1.rect = new Rect (0f, 0f, 0.5f, 1f);
					cam2.rect = new Rect (0.5f, 0f, 0.5f, 1f);

					cam1.transform.GetChild (0).GetComponent<Camera> ().rect = cam1.rect;
					cam2.transform.GetChild (0).GetComponent<Camera> ().rect = cam2.rect;
				}
			}
			else 
			{
				cam1.rect = new Rect (0f, 0f, 1f, 1f);
				cam1.transform.GetChild (0).GetComponent<Camera> ().rect = cam1.rect;
			}
		}
		// A separate copy, so removing finished bats does not shrink RacingBats.
		RaceManager.Instance.UnfinishedBats = new System.Collections.Generic.List<BatFlightControl>(RaceManager.Instance.RacingBats);
	}

    void SetRaceSet(GameObject RaceSet, int playerID)
    {
        // The layer name is built from the ID, for example 2 → "Cull 2", matching the names that
        // CameraLightFilter and LightBehavior test.
        LegrandUtility.SetLayer(RaceSet, LayerMask.NameToLayer("Cull " + playerID));
        RaceSet.GetComponentInChildren<BatFlightControl>().playerNum = playerID;
        LegrandUtility.SetLayer(RaceSet.GetComponentInChildren<BatFlightControl>().BatUI.gameObject, LayerMask.NameToLayer("UI"));
        RaceManager.Instance.RacingBats.Add(RaceSet.GetComponentInChildren<BatFlightControl>());
        // The colour is taken from PlayerDictionary at playerID minus one and applied to the first
        // Light found in the set.
        RaceSet.GetComponentInChildren<Light>().color = Data.PersistentDictionary.Instance.PlayerDictionary[playerID - 1].Color;
        RaceSet.GetComponentInChildren<ScannerEffect>().ScannerOrigin = ScannerOrigins[playerID-1];
        RaceSet.GetComponentInChildren<ScannerEffect>().EffectMaterial = ScannerMaterial[playerID - 1];

    }

}
