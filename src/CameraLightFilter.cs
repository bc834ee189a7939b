/*
 * Limits lighting in split-screen rendering so that each camera sees only the lights registered
 * under its own cull layer. Before culling, and again before rendering, it switches off every
 * light in the GlobalLightRegister lists for the other three "Cull n" groups. After rendering it
 * switches those same lists back on, so the next camera starts with them lit. The layer name is
 * read in OnPreCull and reused by the later two callbacks.
 */
using System;
using UnityEngine;

// Should be attached as a script component to the camera
public class CameraLightFilter : MonoBehaviour
{
    /// <summary>
    /// Name of this camera object's layer. It is refreshed in each OnPreCull and read by
    /// OnPreRender and OnPostRender, and it stays null until the first OnPreCull runs.
    /// </summary>
    String TargetMaskName;

    void OnPreCull()
    {
        // Read every frame, so a change to the camera's layer takes effect on the next render.
        TargetMaskName = LayerMask.LayerToName(gameObject.layer);
        // With no register in the scene, the camera renders with every light left as it is.
        if (GlobalLightRegister.Instance != null)
        {
            // Each check disables a list unless that list matches this camera's layer. For
            // example, a camera on "Cull 2" disables lists 1, 3 and 4 and leaves list 2 alone,
            // while a layer with none of these names disables all four lists.
            if (TargetMaskName != "Cull 1")
            {
                foreach(var light in GlobalLightRegister.Instance.LightBat1)
                {
                    light.enabled = false;
                }
            }
            if (TargetMaskName != "Cull 2")
            {
                foreach (var light in GlobalLightRegister.Instance.LightBat2)
                {
                    light.enabled = false;
                }
            }
            if (TargetMaskName != "Cull 3")
            {
                foreach (var light in GlobalLightRegister.Instance.LightBat3)
                {
                    light.enabled = false;
                }
            }
            if (TargetMaskName != "Cull 4")
            {
                foreach (var light in GlobalLightRegister.Instance.LightBat4)
                {
                    light.enabled = false;
                }
            }
        }
        
    }

    /// <summary>
    /// Repeats the disabling using the name cached in OnPreCull, with the same four conditions.
    /// </summary>
    void OnPreRender()
    {
        if (GlobalLightRegister.Instance != null)
        {
            if (TargetMaskName != "Cull 1")
            {
                foreach (var light in GlobalLightRegister.Instance.LightBat1)
                {
                    light.enabled = false;
                }
            }
            if (TargetMaskName != "Cull 2")
            {
                foreach (var light in GlobalLightRegister.Instance.LightBat2)
                {
                    light.enabled = false;
                }
            }
            if (TargetMaskName != "Cull 3")
            {
                foreach (var light in GlobalLightRegister.Instance.LightBat3)
                {
                    light.enabled = false;
                }
            }
            if (TargetMaskName != "Cull 4")
            {
                foreach (var light in GlobalLightRegister.Instance.LightBat4)
                {
                    light.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same conditions as the two disabling passes, so the camera's own list is never
    /// touched, and every light in the other lists is set to enabled whatever its state was before.
    /// </summary>
    void OnPostRender()
    {
        if (GlobalLightRegister.Instance != null)
        {
            if (TargetMaskName != "Cull 1")
            {
                foreach (var light in GlobalLightRegister.Instance.LightBat1)
                {
                    light.enabled = true;
                }
            }
            if (TargetMaskName != "Cull 2")
            {
                foreach (var light in GlobalLightRegister.Instance.LightBat2)
                {
                    light.enabled = true;
                }
            }
            if (TargetMaskName != "Cull 3")
            {
                foreach (var light in GlobalLightRegister.Instance.LightBat3)
                {
                    light.enabled = true;
                }
            }
            if (TargetMaskName != "Cull 4")
            {
                foreach (var light in GlobalLightRegister.Instance.LightBat4)
                {
                    light.enabled = true;
                }
            }
        }
    }
}
