/*
 * Tracks which Player-tagged objects are inside this trigger right now. Entering adds an object
 * only if it is not already listed, and leaving removes it. LightningBehavior reads the count to
 * decide whether to play thunder sounds.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Global;
using DG.Tweening;

public class LightningArea : MonoBehaviour
{
    public List<GameObject> ObjectOnTrigger;

    #region PROTECTED MEMBERS
    protected List<string> _ValidTag;
    #endregion

    protected void Awake()
    {
        // Replaces any list set in the inspector, so tracking starts empty.
        ObjectOnTrigger = new List<GameObject>();
        _ValidTag = new List<string>();
        _ValidTag.Add("Player");
    }

    void OnTriggerEnter(Collider coll)
    {
        if (_ValidTag.Exists(x => x == coll.tag))
        {
            if (!ObjectOnTrigger.Exists(x => x == coll.gameObject))
            {
                ObjectOnTrigger.Add(coll.gameObject);
            }
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (_ValidTag.Exists(x => x == coll.tag))
        {
            ObjectOnTrigger.Remove(coll.gameObject);
        }
    }
}
