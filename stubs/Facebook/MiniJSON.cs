// Stand-in for Facebook.MiniJSON: Json.Deserialize/Serialize through System.Text.Json, giving Dictionary<string, object>, List<object>, long, double, string, bool and null as MiniJSON does.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using JsonDocument doc = JsonDocument.Parse(json);
				return Convert(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		/// <summary>
		/// An enum value is written as its number here, while MiniJSON writes it as its name in
		/// quotes.
		/// </summary>
		public static string Serialize(object obj) => JsonSerializer.Serialize(obj);

		static Dictionary<string, object> Object(JsonElement e)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
			return d;
		}

		static object Convert(JsonElement e) => e.ValueKind switch
		{
			JsonValueKind.Object => Object(e),
			JsonValueKind.Array => e.EnumerateArray().Select(Convert).ToList(),
			JsonValueKind.String => e.GetString(),
			JsonValueKind.Number => e.TryGetInt64(out long l) ? (object)l : e.GetDouble(),
			JsonValueKind.True => true,
			JsonValueKind.False => false,
			_ => null
		};
	}
}
