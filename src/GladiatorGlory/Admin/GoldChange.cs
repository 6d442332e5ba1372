/*
 * Wires the sibling Button to add deltaValue of the chosen currency through PlayerDataManager and
 * save progress on every click.
 */
using Game.Framework.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace GladiatorGlory.Admin
{
	public class GoldChange : MonoBehaviour
	{
		[SerializeField] private int deltaValue;
		[SerializeField] private PeldaTia.Currency currency;

		private void Awake()
		{
			// Needs a Button on the same GameObject, or this line throws.
			GetComponent<Button>().onClick.AddListener(ChangeValue);
		}

		private void ChangeValue()
		{
			PlayerDataManager.AddCurrency(currency, deltaValue);
			PlayerDataManager.SaveProgress();
		}
	}
}
