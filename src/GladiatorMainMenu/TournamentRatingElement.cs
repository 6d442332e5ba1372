/*
 * Fills one leaderboard row from a PlayFab entry. The zero-based position picks the background:
 * gold, silver or bronze with a badge for the first three places, and a plain background without a
 * badge otherwise. A green background then marks the local player. The row shows the one-based
 * place, a name and the statistic value.
 */
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorMainMenu
{
    public class TournamentRatingElement : MonoBehaviour
    {
        [SerializeField]
        private Image placeSpecialImage;

        [SerializeField]
        private Image backImage;

        [SerializeField]
        private Text placeText;

        [SerializeField]
        private Text nickNameText;

        [SerializeField]
        private Text statValueText;


        [SerializeField]
        private Sprite defaultBackSprite;

        [SerializeField]
        private Sprite goldBackSprite;

        [SerializeField]
        private Sprite silverBackSprite;

        [SerializeField]
        private Sprite bronzeBackSprite;
        
        [SerializeField]
        private Sprite greenSprite;
        
        [SerializeField]
        private Sprite goldSpecSprite;

        [SerializeField]
        private Sprite silverSpecSprite;

        [SerializeField]
        private Sprite bronzeSpecSprite;
        
        public void Init(PlayerLeaderboardEntry entry)
        {
            // Positions are zero-based, so case 0 is the first place.
            switch (entry.Position)
            {
                case 0:
                    backImage.sprite = goldBackSprite;
                    placeSpecialImage.gameObject.SetActive(true);
                    placeSpecialImage.sprite = goldSpecSprite;
                    break;
                case 1:
                    backImage.sprite = silverBackSprite;
                    placeSpecialImage.gameObject.SetActive(true);
                    placeSpecialImage.sprite = silverSpecSprite;
                    break;
                case 2:
                    backImage.sprite = bronzeBackSprite;
                    placeSpecialImage.gameObject.SetActive(true);
                    placeSpecialImage.sprite = bronzeSpecSprite;
                    break;
                default:
                    backImage.sprite = defaultBackSprite;
                    placeSpecialImage.gameObject.SetActive(false);
                    break;
            }

            // Checked after the switch, so green wins over the medal backgrounds. A top-three
            // local player still keeps their badge.
            if (entry.PlayFabId == CloudSaver.PlayFabId)
            {
                backImage.sprite = greenSprite;
            }

            // When there is no display name, the first five characters of the PlayFab id are shown
            // instead.
            var name = entry.DisplayName ?? entry.PlayFabId.Substring(0, 5);
            // Converts to a one-based place; Position 4 shows as "5".
            placeText.text = (entry.Position + 1).ToString();
            nickNameText.text = name;
            statValueText.text = entry.StatValue.ToString();
        }
    }
}
