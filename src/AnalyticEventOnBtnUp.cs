using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the parameters sent with the game's button analytics events.
/// </summary>
public class AnalyticEventOnBtnUp : MonoBehaviour
{
	public static Dictionary<string, object> dictionryForAnalityc = new Dictionary<string, object>();
}
