using UnityEngine;

/// <summary>
/// Small helpers shared by the scripts.
/// </summary>
public static class LegrandUtility {

    public static float Random(float min, float max) {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// The upper bound is excluded.
    /// </summary>
    public static int Random(int min, int max) {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Puts the object and all its children on the layer.
    /// </summary>
    public static void SetLayer(GameObject obj, int layer) {
        obj.layer = layer;
        for (int i = 0; i < obj.transform.childCount; i++) {
            SetLayer(obj.transform.GetChild(i).gameObject, layer);
        }
    }
}
