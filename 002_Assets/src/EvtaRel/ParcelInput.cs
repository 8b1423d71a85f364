/*
 * Holds rows of strings and stores them as one compact JSON text of the form {"Data":[[...],...]},
 * which FromRawValue parses back into a new ParcelInput.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvtaRel
{
	[JsonConverter(typeof(CustomClassFieldConverter<ParcelInput, string>))]
	public class ParcelInput : DrasaBex.ICustomFieldType<string>
	{
		[JsonProperty]
		public readonly IEnumerable<string[]> Data;

		public ParcelInput(IEnumerable<string[]> data)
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

		public static ParcelInput FromRawValue(string strValue)
		{
		    // Text that starts with a quote is taken as a JSON-encoded string and unwrapped once
		    // before parsing. An empty string gives '\0' here and then fails in JObject.Parse.
		    if (strValue.FirstOrDefault() == '\"')
		    {
                strValue = JsonConvert.DeserializeObject<string>(strValue);
            }
			var jObject = JObject.Parse(strValue);
			var valueObject = jObject.GetValue("Data");
			return new ParcelInput(JsonConvert.DeserializeObject<IEnumerable<string[]>>(valueObject.ToString()));
		}
	}
}
