/*
 * Builds an appendable list of string rows stored as compact JSON {"Data":[[...],...]}, and
 * ParcelType holds string keys as static readonly fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvtaRel
{
	[JsonConverter(typeof(CustomClassFieldConverter<ParcelOutput, string>))]
	public class ParcelOutput : DrasaBex.ICustomFieldType<string>
	{
		[JsonProperty]
		public readonly List<string[]> Data;

		/// <summary>
		/// Starts with an empty list so Add works on a new instance.
		/// </summary>
		public ParcelOutput() : this(new List<string[]>())
		{
		}

		public ParcelOutput(List<string[]> data)
		{
			Data = data;
		}

		public string RawValue
		{
			get
			{
				// 강제로 오브젝트 포메팅! # 왜 포메팅이 array에 안먹히고, string field에 갔는지 알 수 없음. 시간 짧아 그대로 둠
				var jObject = new JObject();
				jObject.Add("Data", JArray.FromObject(Data));
				return jObject.ToString(Formatting.None);
			}
		}

		public static ParcelOutput FromRawValue(string strValue)
		{
			// Unlike ParcelInput.FromRawValue, a quoted, string-encoded value is not unwrapped
			// first, so the input must be the bare JSON object.
			var jObject = JObject.Parse(strValue);
			var valueObject = jObject.GetValue("Data");
			return new ParcelOutput(JsonConvert.DeserializeObject<List<string[]>>(valueObject.ToString()));
		}

		public void Add(params string[] args)
		{
			// Each call appends one row. For example, Add("a", "b") makes RawValue give
			// {"Data":[["a","b"]]}.
			Data.Add(args);
		}
	}

	public static class ParcelType
	{
		/// <summary>
		/// These are static readonly rather than const, so they cannot serve as switch case labels
		/// or attribute arguments.
		/// </summary>
		public static readonly string Card = "card";
		public static readonly string Leader = "leader";
		public static readonly string Title = "title";
		public static readonly string Money = "money";
		public static readonly string CashGem = "cashGem";
		public static readonly string CashGold = "cashGold";
		public static readonly string Exp = "exp";
		public static readonly string Booster = "booster";
		public static readonly string RandomBox = "randomBox";
		public static readonly string Subscription = "subscription";
		public static readonly string CardBox = "cardBox";
	}
}
