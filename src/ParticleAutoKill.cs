/*
 * Returns its object to the pool once a countdown set by StartTimer passes below zero, for example
 * StartTimer(2) removes it after about two seconds.
 */
using UnityEngine;

public class ParticleAutoKill : MonoBehaviour {

    public float lifetime; //note : 0 will set the lifetime to infinity

    public void StartTimer(float timer) {
        lifetime = timer;
    }

    void Update() {
        if (lifetime > 0)
            lifetime -= Time.deltaTime;
        if (lifetime < 0) {
            PoolingSystem.DestroyAPS(gameObject);
        }
    }
}
