using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// The end screen: a panel that lists the players by place.
    /// </summary>
    public class RaceUI : MonoBehaviour
    {
        public GameObject ResultPanel;
        public Text ResultText;

        public void ShowResultPanel(List<PlayerData> players)
        {
            ResultText.text = string.Join("\n", players.OrderBy(x => x.CurrentPlace).Select(x => x.CurrentPlace + ". Player " + x.Id));
            ResultPanel.SetActive(true);
        }
    }
}
