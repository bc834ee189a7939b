// Stand-in for Unity's Standard Assets: the Grayscale image effect (only its enabled flag) and AutoCam (follows its target).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>No renderer: enabled is all there is.</summary>
    public class Grayscale : MonoBehaviour { }
}

namespace UnityStandardAssets.Cameras
{
    /// <summary>Keeps its object at its Target's position and rotation each step.</summary>
    public class AutoCam : MonoBehaviour
    {
        public Transform Target;

        void Update()
        {
            if (Target == null) return;
            transform.position = Target.position;
            transform.rotation = Target.rotation;
        }
    }
}
