using System.Linq;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ALRITRA.ClassLibrary {
	/// <summary>
	/// JSON操作
	/// </summary>
	public class JsonHelper {

		/// <summary>
		/// 获取JSON结果(key至少有一层)
		/// </summary>
		/// <param name="json">JSON</param>
		/// <param name="key">第一层Key值</param>
		/// <returns></returns>
		public static string GetJsonResult(string json, string key) {
			// JObject.Parse throws unless the text is a JSON object. A missing first-level key
			// gives null here, which is handed to To_String with the "" default.
			JObject jObject = JObject.Parse(json);
			string result = TypeParse.To_String(jObject[key], "");
			return result;
		}

		/// <summary>
		/// 获取JSON结果
		/// </summary>
		/// <param name="json">JSON</param>
		/// <param name="key">第一层Key值</param>
		/// <param name="name">第二层Key值</param>
		/// <returns></returns>
		public static string GetJsonResult(string json, string key, string name) {
			JObject jObject = JObject.Parse(json);
			// If key is absent, jObject[key] is null and indexing it by name throws. Only a missing
			// second-level key reaches the "" default.
			string result = TypeParse.To_String(jObject[key][name], "");
			return result;
		}

		/// <summary>
		/// 反序列化
		/// </summary>
		/// <typeparam name="T">类型</typeparam>
		/// <param name="jsonString">JSON</param>
		/// <returns></returns>
		public static T JsonToObject<T>(string jsonString) {
			return JsonConvert.DeserializeObject<T>(jsonString);
		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="jsonObject"></param>
		/// <returns></returns>
		public static string ObjectToJson(object jsonObject) {
			return JsonConvert.SerializeObject(jsonObject, Newtonsoft.Json.Formatting.Indented);
		}

		/// <summary>
		/// 错误信息转JSON
		/// </summary>
		/// <param name="msg">错误信息</param>
		/// <returns></returns>
		public static string ErrMsgToJson(string msg) {
			StringBuilder Result = new StringBuilder();
			Result.Append("{");
			// JsonConvert.ToString quotes and escapes the message, so a null msg gives
			// {"errmsg":""} and a"b gives {"errmsg":"a\"b"}.
			Result.AppendFormat("\"errmsg\":{0}", JsonConvert.ToString(msg ?? ""));
			Result.Append("}");
			return Result.ToString();
		}
	}
}
