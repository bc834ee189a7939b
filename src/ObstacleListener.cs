/*
 * A WorldTrigger that responds to objects tagged Obstacle instead of Player.
 */
using Assets.Scripts;
using UnityEngine;
using System.Collections.Generic;


public class ObstacleListener : WorldTrigger {
	protected override void Awake () {
		_ObjectOnTrigger = new List<GameObject>();
		_ValidTag = new List<string>();
		_ValidTag.Add("Obstacle");
	}
}
