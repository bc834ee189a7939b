using UnityEngine;

/// <summary>
/// Initializes the pooling system on the same game object.
/// </summary>
public class PoolInitator : MonoBehaviour
{
	/// <summary>
	/// Init has to run on the PoolingSystem attached to this same object.
	/// </summary>
	void Start () 
	{
		GetComponent<PoolingSystem> ().Init ();
	}
}
