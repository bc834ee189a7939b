/*
 * Hands any Player-tagged collider that enters this trigger to RaceManager.Instance.Finish as its
 * BatFlightControl.
 */
using UnityEngine;

public class FinishLine : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            RaceManager.Instance.Finish(other.GetComponent<BatFlightControl>());
        }
    }
}
