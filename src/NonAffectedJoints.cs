using UnityEngine;

/// <summary>
/// Serializable, so instances are saved and edited as inspector fields.
/// </summary>
[System.Serializable]
public class NonAffectedJoints {
	public Transform joint;
	public float effect;
}
