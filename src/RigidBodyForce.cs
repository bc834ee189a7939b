/*
 * Gives the body a single random push and spin when it wakes, with x and y each between -0.2 and
 * 0.2 and no z. The same vector is used for both the impulse and the torque.
 */
using UnityEngine;
using Assets.Scripts.Global;

public class RigidBodyForce : MonoBehaviour {

    #region PRIVATE MEMBERS
    private Vector3 ForceDirection;

    private Rigidbody rigidbody;
    #endregion

    void Awake()
    {
        float x = LegrandUtility.Random(-0.2f, 0.2f);
        float y = LegrandUtility.Random(-0.2f, 0.2f);
        float z = 0f;
        ForceDirection = new Vector3(x, y, z);

        rigidbody = GetComponent<Rigidbody>();
        rigidbody.AddForce(ForceDirection, ForceMode.Impulse);
        rigidbody.AddTorque(ForceDirection, ForceMode.Impulse);
    }

    void FixedUpdate()
    {
    }
}
