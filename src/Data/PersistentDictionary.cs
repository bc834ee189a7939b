/*
 * Keeps one scene-surviving holder of avatar and player lists that later scenes reach through
 * Instance, plus a copyable player record.
 */
using System.Collections.Generic;
using Assets.Scripts.Global;
using UnityEngine;

namespace Data {
    public class PersistentDictionary : MonoBehaviour {
        public static PersistentDictionary Instance;

        public List<AvatarData> AvatarDictionary;
        public List<PlayerData> PlayerDictionary;

        [HideInInspector]
        public List<PlayerData> LifePlayerData;

        public void Awake() {
            // Runs before the duplicate check, and a duplicate is destroyed right after, so the
            // first instance stays as Instance.
            DontDestroyOnLoad(gameObject);
            if (Instance != null) {
                Debug.LogWarning("Another instance of " + GetType() + " is already existed! Deleting " + gameObject.name + ".");
                Destroy(gameObject);
            }
            else {
                Instance = this;
            }
        }
    }

    [System.Serializable]
    public class PlayerData {
        public Sprite Avatar;
        public Color Color;
        public int Id;
        public int CurrentPlace;

        /// <summary>
        /// MemberwiseClone is shallow: Color and the ints are copied, but the copy shares the same
        /// Sprite reference.
        /// </summary>
        public PlayerData GetCopy() {
            return MemberwiseClone() as PlayerData;
        }
    }
}
