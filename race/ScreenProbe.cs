using System.Collections.Generic;
using UnityEngine;

namespace Race
{
    /// <summary>
    /// The host's eye on a camera, standing in for what it would draw: which players' sonar lights
    /// are on while it renders.
    /// </summary>
    public class ScreenProbe : MonoBehaviour
    {
        public string SeenLights = "";

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            var register = GlobalLightRegister.Instance;
            var lights = new[] { register.LightBat1, register.LightBat2, register.LightBat3, register.LightBat4 };
            var seen = new List<string>();
            for (int i = 0; i < lights.Length; i++)
                if (lights[i].Exists(l => l.enabled)) seen.Add("P" + (i + 1));
            SeenLights = string.Join(",", seen);
        }
    }
}
