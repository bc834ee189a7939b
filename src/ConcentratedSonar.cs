/*
 * Pooled projectile that Shot aims and gives a speed of 20 and a 4-second life, so it travels at
 * most 80 units. FixedUpdate moves it forward and returns it to the pool when its life runs out.
 * Touching a Player confuses that bat, and touching an Obstacle only removes the projectile.
 */
using UnityEngine;

public class ConcentratedSonar : MonoBehaviour{



    float projectileSpeed;
    float lifetime;

    public void Shot(Vector3 EulerAngles) {
        transform.rotation = Quaternion.Euler(EulerAngles);
        projectileSpeed = 20;
        lifetime = 4;
    }

    void FixedUpdate()
    {
        lifetime -= Time.deltaTime;

        transform.Translate(Vector3.forward * projectileSpeed * Time.deltaTime);

        if (lifetime <= 0)
        {
            PoolingSystem.DestroyAPS(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.GetComponent<BatFlightControl>().Confused();
            PoolingSystem.DestroyAPS(gameObject);
        }
        if (other.gameObject.tag == "Obstacle")
        {
            PoolingSystem.DestroyAPS(gameObject);
        }
    }
}
