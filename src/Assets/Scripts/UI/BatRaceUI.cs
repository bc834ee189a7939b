/*
 * Drives the race HUD from outside calls: it shows the player's place against the current number
 * of racing bats, a skill slot holding at most one skill, a sonar cooldown bar and two text
 * banners (a message and a "wasted" screen). The class keeps no race state of its own; each public
 * method writes straight into the serialized UI elements. HideMessage(float) pairs with the
 * parameterless HideMessage by scheduling it by name through Unity's Invoke.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class BatRaceUI : MonoBehaviour
    {
        //Taking a bit shortcut directly putting reference here..
        [SerializeField]
        private Slider _sonarSlider;

        [SerializeField]
        private Image _skillIcon;
        [SerializeField]
        private Text _skillCountInfo;
        [SerializeField]
        private Text _placementText;
        [SerializeField]
        private Text _messageText;
        [SerializeField]
        private Text _wastedText;

        public bool IsValid { get; private set; }

        private void Update()
        {
            if (!IsValid)
                return;
        }

        public void Invalidate()
        {
            IsValid = false;
        }

        public void UpdatePlacement(int place)
        {
            // The total is read from RaceManager on every call, so place 3 with 8 racing bats
            // gives "3 / 8".
            _placementText.text = place.ToString() + " / " + RaceManager.Instance.RacingBats.Count;
        }

        public void SkillObtained(Color color)
        {
            // "1/1" and "0/1" treat the slot as one charge: the icon takes the skill's colour
            // while held and turns grey once used.
            _skillCountInfo.text = "1/1";
            _skillIcon.color = color;
        }

        public void SkillUsed()
        {
            _skillCountInfo.text = "0/1";
            _skillIcon.color = Color.grey;
        }


        public void StartSonarCooldown ()
        {
            // The length comes from the global gameplay settings; calling this again while a
            // cooldown runs starts a second coroutine writing the same slider.
            StartCoroutine(SonarCooldown(GameGlobal.Gameplay.sonarCooldown));
        }

        /// <summary>
        /// The bar fills as elapsed time over cooldownTime, once per frame: with a 2-second
        /// cooldown, after 0.5 seconds the value is 0.25.
        /// </summary>
        IEnumerator SonarCooldown(float cooldownTime)
        {
            float timer = 0f;
            _sonarSlider.value = 0f;
            while (timer < cooldownTime)
            {
                timer += Time.deltaTime;
                _sonarSlider.value = timer / cooldownTime;
                yield return new WaitForEndOfFrame();
            }

            // The loop ends once timer reaches cooldownTime, so this snaps the bar to full; with a
            // cooldownTime of zero or less the loop is skipped and the bar jumps straight to full.
            _sonarSlider.value = _sonarSlider.maxValue;

        }

        public void ShowMessage(string message = null, MessageType messageType = MessageType.Warning)
        {
            // A null message falls back to the wrong-way warning, and only the Warning type is
            // shown in red.
            message = message == null ? "WRONG WAY !!!" : message;

            _messageText.text = message;
            _messageText.color = messageType == MessageType.Warning ? Color.red : Color.white;

        }

        public void ShowWasted()
        {
            string messageToShow = string.Empty;
            int fontSize = 100;
            // The cases cover 0 to 9; any other value leaves messageToShow empty, which blanks the
            // banner.
            int random = LegrandUtility.Random(0, 10);

            switch (random)
            {
                case 0:
                    messageToShow = "WASTED";
                    break;
                case 1:
                    messageToShow = "YOU DIE";
                    break;
                case 2:
                    messageToShow = "GAME OVER.. not really";
                    break;
                case 3:
                    messageToShow = "SNAKE? SNAKE!! SNAAAAKEEEEE!!!";
                    break;
                case 4:
                    messageToShow = "OUR GREATEST GLORY IS NOT IN NEVER FAILING, BUT IN RISING UP EVERY TIME WE FAIL - RALPH WALDO EMERSON";
                    // The one long quote drops to size 65 from the default 100.
                    fontSize = 65;
                    break;
                case 5:
                    messageToShow = "JUST DO IT!";
                    break;
                case 6:
                    messageToShow = "ONISAN GANBARE!";
                    break;
                case 7:
                    messageToShow = "OM TELOLET OM";
                    break;
                case 8:
                    messageToShow = "MAKE PEACE NOT HATE";
                    break;
                case 9:
                    messageToShow = "GET REKT!";
                    break;
            }

            _wastedText.fontSize = fontSize;
            // ToUpper only changes case 2, turning "not really" into "NOT REALLY".
            _wastedText.text = messageToShow.ToUpper();
        }

        public void HideWasted()
        {
            _wastedText.text = string.Empty;
        }

        public void HideMessage(float delay)
        {
            Invoke("HideMessage", delay);
        }

        public void HideMessage()
        {
            _messageText.text = string.Empty;
        }
    }
}
