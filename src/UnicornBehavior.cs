/*
 * Slides the object between its starting local position and TargetPosition each time its trigger
 * fires, playing a sound. Triggers that arrive while a slide is running are ignored. The slide
 * duration is random between GameGlobal's UnicornMoveTime bounds.
 */
using UnityEngine;
using Assets.Scripts.Global;
using DG.Tweening;

public class UnicornBehavior : MonoBehaviour
{
    #region PUBLIC MEMBERS
    public Vector3 OriginalPosition;
    public Vector3 TargetPosition;

    public WorldTrigger UnicornTrigger;
    #endregion

    #region PRIVATE MEMBERS
    private bool _InOriginal;
    private bool _Moving;
    #endregion

    void Start()
    {
        _InOriginal = true;
        _Moving = false;

        // Overwrites any inspector value with the position the object actually starts at.
        OriginalPosition = transform.localPosition;

        UnicornTrigger.OnTrigger += Activate;
    }

    void Activate(WorldTrigger trigger, GameObject g)
    {
        if (!_Moving)
        {
            Vector3 target;

            if (_InOriginal)
            {
                target = TargetPosition;
            }
            else
            {
                target = OriginalPosition;
            }

            // Flipping before the tween makes the next trigger send the object back the other way.
            _InOriginal = !_InOriginal;
            _Moving = true;

            SoundManager.PlaySoundEffectOneShot("Unicorn");
            transform.DOLocalMove(target, LegrandUtility.Random(GameGlobal.Gameplay.UnicornMoveTime.x, GameGlobal.Gameplay.UnicornMoveTime.y))
                .OnComplete(FinishMoving);
        }
    }

    void FinishMoving()
    {
        _Moving = false;
    }
}
