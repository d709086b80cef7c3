// Replacement for MiniJSON: hands the parsing to System.Text.Json. Objects come back as Dictionary<string, object>,
// arrays as List<object>, integers as long, other numbers as double.
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			using (JsonDocument document = JsonDocument.Parse(json)) return Read(document.RootElement);
		}

		private static object Read(JsonElement value)
		{
			switch (value.ValueKind)
			{
				case JsonValueKind.Object: return value.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array: return value.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.String: return value.GetString();
				case JsonValueKind.Number: return value.TryGetInt64(out long integer) ? integer : (object)value.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
