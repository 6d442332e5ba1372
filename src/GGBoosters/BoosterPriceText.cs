/*
 * Shows the parent BoosterBtn's price once at Start; later price changes aren't reflected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GGBoosters
{
    public class BoosterPriceText : MonoBehaviour
    {
        void Start()
        {
            GetComponent<Text>().text = GetComponentInParent<BoosterBtn>().Price.ToString();
        }

        void Update()
        {

        }
    }
}
