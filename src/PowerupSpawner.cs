/*
 * Keeps one pooled pickup per spawn spot and re-arms it half a second after it has been collected,
 * picking a new random type each time.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerupSpawner : MonoBehaviour {

    public List<Transform> PUSpawnSpots;
    List<PUSpawnDelay> spawnDelays;

    void Start() {
        // Each entry pairs with the spot at the same index, and starts with no pickup and a
        // half-second timer.
        spawnDelays = new List<PUSpawnDelay>();
        for (int i = 0; i < PUSpawnSpots.Count; i++) {
            spawnDelays.Add(new PUSpawnDelay(null, .5f));
        }
    }

    void Update() {
        for (int i = 0; i < spawnDelays.Count; i++) {
            // The first frame fills every spot, because each entry starts with no pickup.
            if (spawnDelays[i].powerup == null) {
                GameObject pwrup = PoolingSystem.Instance.InstantiateAPS("Powerup", PUSpawnSpots[i].position, Quaternion.identity, gameObject);
                Powerup pu = pwrup.GetComponent<Powerup>();
                // The integer form of Random.Range excludes the maximum, so this yields 1, 2, 3 or
                // 4.
                pu.SetType((PowerupType)Random.Range(1, 5));
                spawnDelays[i].powerup = pu;
            }

            // A collected powerup is hidden, so its spot waits out the delay again.
            if (spawnDelays[i].time <= 0 && !spawnDelays[i].powerup.gameObject.activeSelf) {
                spawnDelays[i].time = .5f;
            }

            if (spawnDelays[i].time > 0) {
                spawnDelays[i].time -= Time.deltaTime;
                // When the delay ends, the pickup is shown again with a new type and the timer
                // parks at 0 until it is collected again.
                if (spawnDelays[i].time <= 0 && spawnDelays[i].powerup != null) {
                    spawnDelays[i].powerup.gameObject.SetActive(true);
                    spawnDelays[i].powerup.SetType((PowerupType)Random.Range(1, 5));
                    spawnDelays[i].time = 0;
                }
            }
        }

    }

    void SpawnPowerup(Transform targetTransform,bool alreadyexist) {
        GameObject pwrup = PoolingSystem.Instance.InstantiateAPS("Powerup", targetTransform.position, Quaternion.identity, gameObject);
        Powerup pu = pwrup.GetComponent<Powerup>();
        pu.SetType((PowerupType)Random.Range(1, 5));
        if (!alreadyexist) {
            spawnDelays.Add(new PUSpawnDelay(pu,0));
        }
    }

    /// <summary>
    /// Per-spot state: the pickup object that gets reused, and the seconds left before it
    /// reappears.
    /// </summary>
    class PUSpawnDelay{
        public Powerup powerup;
        public float time;
        public PUSpawnDelay(Powerup pu, float tm) {
            powerup = pu;
            time = tm;
        }
    }
}
