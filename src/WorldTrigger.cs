/*
 * Turns Unity trigger-collider events into OnTrigger and OffTrigger callbacks for objects whose
 * tag is in _ValidTag. Nothing is reported unless an OnTrigger handler is attached, even on exit.
 * With NeedActivate off, entering fires OnTrigger at once. With it on, entering only subscribes
 * Activate to the object's EventTrigger, and OnTrigger fires later when that EventTrigger calls
 * Activate. Disable unsubscribes every waiting EventTrigger and drops both handlers, so they must
 * be attached again after Enable.
 */
using Assets.Scripts;
using UnityEngine;
using System.Collections.Generic;


public class WorldTrigger : MonoBehaviour {
	public string TriggerID = "-1";
	public onTrigger OnTrigger;
	public onTrigger OffTrigger;

	public bool OnlyOneListener = true;
	public bool NeedActivate = false;
	public bool DisableAfterTrigger = true;

	protected List<GameObject> _ObjectOnTrigger;
	protected List<EventTrigger> _WaitedTrigger = new List<EventTrigger>();
	protected List<string> _ValidTag;

	protected virtual void Awake () {
		_ObjectOnTrigger = new List<GameObject>();
		_ValidTag = new List<string>();
		_ValidTag.Add("Player");
	}

	public void Enable() {
		if (GetComponent<Collider>() != null) GetComponent<Collider>().enabled = true;
		_ObjectOnTrigger = new List<GameObject>();
	}

	public void Disable() {
		if (GetComponent<Collider>() != null) GetComponent<Collider>().enabled = false;
		_ObjectOnTrigger.Clear();

		foreach (EventTrigger obj in _WaitedTrigger) {
			obj.RemoveEvent(Activate);
		}
		_WaitedTrigger.Clear();
		
		OnTrigger = null;
		OffTrigger = null;
	}

	public bool CheckTriggerHasListener() {
		if (OnTrigger != null) return true;
		return false;
	}

	// Listener Part ==========================================================
	public delegate void onTrigger(WorldTrigger trigger, GameObject objectOnTrigger);

	public void Activate(GameObject g) {
		// Ignores calls while NeedActivate is off or g is null.
		if (NeedActivate == true && OnTrigger != null && g != null) {
			OnTrigger(this, g);
		}
	}

	void OnTriggerEnter(Collider coll) {
		if (_ValidTag.Exists(x => x == coll.tag) && OnTrigger != null) {
			// An object that enters again is still recorded only once.
			if (!_ObjectOnTrigger.Exists(x => x == coll.gameObject)) {
				_ObjectOnTrigger.Add(coll.gameObject);
			}

			if (NeedActivate == false) {
				OnTrigger(this, coll.gameObject);
			}
			else {
				EventTrigger eve = coll.GetComponent<EventTrigger>();
				// Each EventTrigger is subscribed only once, so a repeat entry does not trigger
				// Activate twice.
				if (eve != null && !_WaitedTrigger.Exists(x => x == eve)) {
					_WaitedTrigger.Add(eve);
					eve.AddEvent(Activate);
				}
			}
		}
	}

	void OnTriggerExit(Collider coll) {
		if (_ValidTag.Exists(x => x == coll.tag) && OnTrigger != null) {
			_ObjectOnTrigger.Remove(coll.gameObject);

			if (OffTrigger != null) {
				OffTrigger(this, coll.gameObject);
			}

			if (NeedActivate) {
				EventTrigger eve = coll.GetComponent<EventTrigger>();
				if (eve != null) { 
					_WaitedTrigger.Remove(eve);
					eve.RemoveEvent(Activate);
				}
			}
		}
	}

	public bool CheckListener() {
		if (OnTrigger != null || OffTrigger != null) {
			return true;
		}
		return false;
	}
}
