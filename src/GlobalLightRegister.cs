/*
 * Holds four lists of lights, one per cull group, shared through a static Instance that Awake
 * sets. LightBehavior fills these lists and CameraLightFilter toggles them per camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalLightRegister : MonoBehaviour
{
    public static GlobalLightRegister Instance;

    public List <Light> LightBat1;
    public List <Light> LightBat2;
    public List <Light> LightBat3;
    public List <Light> LightBat4;

    void Awake()
    {
        Instance = this;
    }
}
