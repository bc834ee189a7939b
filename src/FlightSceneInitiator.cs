/*
 * Stops the background music when the flight scene starts.
 */
using UnityEngine;
using Data;

public class FlightSceneInitiator : MonoBehaviour {

    void Start() {
        SoundManager.StopBackgroundMusic();
    }
}
