/*
 * Lets other code subscribe callbacks that receive this GameObject when SendEvent runs; disabling
 * the component drops every subscriber.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour{

	public delegate void onSendEvent(GameObject g);
	public onSendEvent OnSendEvent;

	private void OnDisable(){
		OnSendEvent = null;
	}

	public void SendEvent(){
		if (OnSendEvent != null) {
			OnSendEvent (gameObject);
		}
	}

	public void AddEvent(onSendEvent e){
		OnSendEvent += e;
	}

	public void RemoveEvent(onSendEvent e){
		OnSendEvent -= e;
	}
}
