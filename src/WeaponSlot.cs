/*
 * Fires the held weapon and empties the slot. A rock is placed 5 units behind and pooled again
 * after 10 seconds, and a sonar projectile starts 5 units ahead aimed along the bat's facing.
 */
using UnityEngine;

public class WeaponSlot : MonoBehaviour {


    public PowerupType WeaponAtReady;

    public void Use() {
        if (WeaponAtReady == PowerupType.GiantCrystalizedPoop) {
            SoundManager.PlaySoundEffectOneShot("Spawn Trap");
            var spawnedRock = PoolingSystem.Instance.InstantiateAPS("SummonedRock");
            spawnedRock.transform.position = transform.position + transform.forward * -5f;
            spawnedRock.GetComponent<ParticleAutoKill>().StartTimer(10);
        } else if (WeaponAtReady == PowerupType.ConcentratedSonar) {
            SoundManager.PlaySoundEffectOneShot("Concetrated Sonar");
            var Concentrated = PoolingSystem.Instance.InstantiateAPS("ConcentratedSonarProjectile");
            Concentrated.transform.position = transform.position + transform.forward * 5f;
            Concentrated.GetComponent<ConcentratedSonar>().Shot(transform.rotation.eulerAngles);
        }
        // The slot is cleared even when nothing was fired, so the weapon is single-use.
        WeaponAtReady = PowerupType.None;
    }
}
