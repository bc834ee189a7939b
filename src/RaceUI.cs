using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// The end screen: a panel that lists the players in the order they finished.
    /// </summary>
    public class RaceUI : MonoBehaviour
    {
        public GameObject ResultPanel;
        public Text ResultText;

        public void ShowResultPanel(List<PlayerData> players)
        {
            // PlayerPlace: key is the 0-based finish order, value the 0-based player index.
            ResultText.text = string.Join("\n", RaceManager.Instance.PlayerPlace.OrderBy(x => x.Key)
                .Select(x => (x.Key + 1) + ". Player " + players.Find(p => p.Id == x.Value + 1).Id));
            ResultPanel.SetActive(true);
        }
    }
}
