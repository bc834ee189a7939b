/*
 * Runs a repeating cycle of three coroutines that each start the next. The first is idle for a
 * random 2 to 3 seconds with the collider and both effects off. Next the ready effect shows for
 * 1.5 seconds, then the collider and attack effect are on for 0.3 seconds, and the cycle returns
 * to idle. A cycle averages about 4.3 seconds with the defaults.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Global;

public class LightningBehavior : MonoBehaviour
{
    #region PUBLIC MEMBERS
    public ThunderActivator ParticleReady;
    public ThunderActivator ParticleAttack;
    public LightningArea LightningArea;
    public Collider Coll;

    public Vector2 IdleTime = new Vector2(2f, 3f);
    public float ReadyTime = 1.5f;
    public float ThunderTime = 0.3f;
    #endregion

    void OnEnable()
    {
        StartCoroutine(WaitToActive(LegrandUtility.Random(IdleTime.x, IdleTime.y)));
    }

    IEnumerator WaitToActive(float time)
    {
        Coll.enabled = false;
        ParticleReady.Diactivate();
        ParticleAttack.Diactivate();

        yield return new WaitForSeconds(time);
        StartCoroutine(WaitToThunder(ReadyTime));
    }

    IEnumerator WaitToThunder(float time)
    {
        // The warning sound plays only when a player is inside the area, though the visuals run
        // regardless.
        if (LightningArea.ObjectOnTrigger.Count > 0)
        {
            SoundManager.PlaySoundEffectOneShot("Before Thunder");
        }

        ParticleReady.Activate();

        yield return new WaitForSeconds(time);

        // The collider is enabled only during the short attack phase and turned off again by
        // WaitToActive.
        Coll.enabled = true;
        ParticleReady.Diactivate();
        StartCoroutine(ThunderActivated(ThunderTime));
    }

    IEnumerator ThunderActivated(float time)
    {
        if (LightningArea.ObjectOnTrigger.Count > 0)
        {
            SoundManager.PlaySoundEffectOneShot("Thunder");
        }

        ParticleAttack.Activate();

        yield return new WaitForSeconds(time);
        StartCoroutine(WaitToActive(LegrandUtility.Random(IdleTime.x, IdleTime.y)));
    }
}
