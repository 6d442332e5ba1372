using UnityEngine;

namespace AdapterRPGtoTPC
{
	/// <summary>
	/// The helmet of the armour a fighter wears, if it has one.
	/// </summary>
	public class HelmetController : MonoBehaviour
	{
		public GameObject CurrentHelmet { get; set; }
	}
}
