using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace XLocalize
{
	/// <summary>
	/// The game's texts by key, from the English table Resources/Localization; a missing key gives
	/// the key itself.
	/// </summary>
	public static class XLocalization
	{
		private static Dictionary<string, object> _table;

		public static string Get(string key)
		{
			if (_table == null)
			{
				var asset = Resources.Load<TextAsset>("Localization");
				_table = (asset == null ? null : Json.Deserialize(asset.text) as Dictionary<string, object>) ?? new Dictionary<string, object>();
			}
			object text;
			return key != null && _table.TryGetValue(key, out text) ? (string)text : key;
		}
	}
}
