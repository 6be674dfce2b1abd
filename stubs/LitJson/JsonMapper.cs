// Stand-in for LitJson (no package is served here): the members the scripts call, handed on to System.Text.Json.
using System.Text.Json.Nodes;

namespace LitJson
{
	public class JsonData
	{
		readonly JsonNode node;
		internal JsonData(JsonNode node) { this.node = node; }

		public JsonData this[string name] { get { return new JsonData(node[name]); } }
		public static explicit operator int(JsonData data) { return data.node.GetValue<int>(); }
		public override string ToString() { return node.ToJsonString(); }
	}

	public class JsonMapper
	{
		public static JsonData ToObject(string json) { return new JsonData(JsonNode.Parse(json)); }
		public static string ToJson(JsonData data) { return data.ToString(); }
	}
}
