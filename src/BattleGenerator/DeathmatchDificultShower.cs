/*
 * Shows the localized name of DeathMatchSettings.DifficultMultiplier on the attached Text, once at
 * Start and again each time Show is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BattleGenerator
{
    public class DeathmatchDificultShower : MonoBehaviour {

        private Text _text;

        void Start()
        {
            _text = GetComponent<Text>();
            Show();
        }

        void Update()
        {

        }

        public void Show()
        {
            // Values outside 1 to 3 leave the text unchanged.
            switch (DeathMatchSettings.DifficultMultiplier)
            {
                case 1:
                    {
                        _text.text = XLocalization.Get("difficultLow");
                        break;
                    }
                case 2:
                    {
                        _text.text = XLocalization.Get("difficultMedium");
                        break;
                    }
                case 3:
                    {
                        _text.text = XLocalization.Get("difficultHeight");
                        break;
                    }
            }
        }
    }

}
