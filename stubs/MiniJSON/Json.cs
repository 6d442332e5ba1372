// Stand-in for the MiniJSON script: Json.Deserialize hands the parsing on to Newtonsoft.Json and
// gives objects as Dictionary<string, object>, arrays as List<object>, and string, long, double,
// bool or null; a malformed text gives null.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
				{
					var token = JToken.ReadFrom(reader);
					if (reader.Read())
						return null;
					return Convert(token);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object Convert(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var dict = new Dictionary<string, object>();
					foreach (var p in ((JObject)token).Properties())
						dict[p.Name] = Convert(p.Value);
					return dict;
				case JTokenType.Array:
					return token.Children().Select(Convert).ToList();
				case JTokenType.Integer:
					var v = ((JValue)token).Value;
					return v is BigInteger big ? (object)(double)big : System.Convert.ToInt64(v);
				case JTokenType.Float:
					return System.Convert.ToDouble(((JValue)token).Value);
				case JTokenType.Boolean:
					return (bool)token;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return token.ToString();
			}
		}
	}
}
