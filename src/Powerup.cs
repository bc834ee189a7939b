/*
 * Pickup whose type picks its icon, its tint and its particle colour. When a Player touches it, it
 * applies that type's effect to the bat and returns to the pool.
 */
using UnityEngine;
using Assets.Scripts.UI;

public class Powerup : MonoBehaviour {

    public PowerupType Type;
    public Sprite[] icons;

    public bool israndom;

    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// Indexes icons 0 to 3 in the order Instaboost, InfiniteSonar, ConcentratedSonar,
    /// GiantCrystalizedPoop, so the array needs at least four entries. Any other type leaves the
    /// look unchanged.
    /// </summary>
    public void SetType(PowerupType type) {
        Type = type;
        switch (Type) {
            case PowerupType.Instaboost:
                GetComponent<SpriteRenderer>().sprite = icons[0];
                GetComponent<SpriteRenderer>().color = Color.red;
                GetComponentInChildren<ParticleSystem>().startColor = Color.red;
                break;
            case PowerupType.InfiniteSonar:
                GetComponent<SpriteRenderer>().sprite = icons[1];
                GetComponent<SpriteRenderer>().color = Color.blue;
                GetComponentInChildren<ParticleSystem>().startColor = Color.blue;
                break;
            case PowerupType.ConcentratedSonar:
                GetComponent<SpriteRenderer>().sprite = icons[2];
                GetComponent<SpriteRenderer>().color = Color.magenta;
                GetComponentInChildren<ParticleSystem>().startColor = Color.magenta;
                break;
            case PowerupType.GiantCrystalizedPoop:
                GetComponent<SpriteRenderer>().sprite = icons[3];
                GetComponent<SpriteRenderer>().color = Color.yellow;
                GetComponentInChildren<ParticleSystem>().startColor = Color.yellow;
                break;
        }
    }

	void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            OnCollect(other.GetComponent<BatFlightControl>());
        }
    }

    public void OnCollect(BatFlightControl bat) {
        // A dead bat cannot collect, and the pickup stays where it is.
        if (bat.BatState == FlightControlState.Dead)
            return;
        switch (Type) {
            case PowerupType.InfiniteSonar:
                // Sonar and boost take effect at once.
                bat.Batcam.GetComponent<ScannerEffect>().StartScan(true);
                break;
            case PowerupType.Instaboost:
                bat.InstaboostStart();
                break;
            case PowerupType.ConcentratedSonar:
                // Weapon types are stored in the bat's slot, replacing whatever it held, and the
                // UI tint matches the pickup colour.
                bat.Weapon.WeaponAtReady = PowerupType.ConcentratedSonar;
                bat.BatUI.SkillObtained(Color.magenta);
                break;
            case PowerupType.GiantCrystalizedPoop:
                bat.Weapon.WeaponAtReady = PowerupType.GiantCrystalizedPoop;
                bat.BatUI.SkillObtained(Color.yellow);
                break;
        }
        PoolingSystem.DestroyAPS(gameObject);
    }
}
