/*
 * Groups game-wide constants (layer indices, tag strings and gameplay tuning values) in nested
 * static classes, read without an instance, for example GameGlobal.LayerMapping.Floor.
 */
using UnityEngine;

public class GameGlobal : MonoBehaviour
{
    /// <summary>
    /// Unity layer indices run from 0 to 31; each value must match the layer with that index in the
    /// project's layer settings.
    /// </summary>
    public static class LayerMapping
    {
        public const int Floor = 8;
        public const int Wall = 9;
        public const int Player = 18;
        public const int NPC = 19;
        public const int plyObject = 20;
        public const int plyItem = 21;
        public const int plyTrigger = 22;
    }

    /// <summary>
    /// Tag comparisons fail unless each string exactly matches a tag defined in the project.
    /// </summary>
    public static class Tag
    {
        public const string Untagged = "Untagged";
        public const string MainCamera = "MainCamera";
        public const string Player = "Player";
        public const string Obstacle = "Obstacle";
    }

    public static class Gameplay
    {
        public const float SonarSpeed = 100f;
        public const float SonarRange = 90f;
        public const float SonarLightTime = 3f;
        public const float InfiniteSonarTime = 6f;
        public const float sonarCooldown = 3f;

        public const float normalSpeed = 8f;
        public const float boostedSpeed = 11f;

        /// <summary>
        /// A Vector2 cannot be const, so this field is static and mutable, and any code may change
        /// it.
        /// </summary>
        public static Vector2 UnicornMoveTime = new Vector2(1.5f, 3f);

        public const float confusedDuration = 4f;
    }
}
