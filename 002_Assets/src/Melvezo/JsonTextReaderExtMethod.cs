using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Melvezo
{
	/// <summary>
	/// JsonTextReader 로 토큰을 차례로 읽는 도우미들. 각 Read* 는 읽은 토큰 다음 토큰에 멈춥니다.
	/// </summary>
	public static class JsonTextReaderExtMethod
	{
		/// <summary>
		/// 지금 토큰이 '{' 이어야 합니다. 그 다음(첫 프로퍼티 이름)으로 넘어갑니다.
		/// </summary>
		public static void ReadStartObject(this JsonTextReader r)
		{
			if (r.TokenType != JsonToken.StartObject)
				throw new Exception("JsonTextReaderExtMethod.ReadStartObject(): Not a start of object: " + r.TokenType + " / " + r.LineNumber + " / " + r.LinePosition);

			r.Read();
		}

		/// <summary>
		/// 지금 토큰이 '}' 이어야 합니다. 그 다음으로 넘어갑니다.
		/// </summary>
		public static void ReadEndObject(this JsonTextReader r)
		{
			if (r.TokenType != JsonToken.EndObject)
				throw new Exception("JsonTextReaderExtMethod.ReadEndObject(): Not an end of object: " + r.TokenType + " / " + r.LineNumber + " / " + r.LinePosition);

			r.Read();
		}

		/// <summary>
		/// 지금 토큰이 key 프로퍼티여야 합니다. 그 숫자 값을 읽고 값 다음으로 넘어갑니다.
		/// </summary>
		public static void ReadProperty(this JsonTextReader r, string key, out float v)
		{
			if (r.TokenType == JsonToken.PropertyName &&
				r.Value.Equals(key) &&
				r.Read())
			{
				v = Convert.ToSingle(r.Value, CultureInfo.InvariantCulture);
				r.Read();
				return;
			}

			throw new Exception(
				"JsonTextReaderExtMethod.ReadProperty(): No such property: "
					+ key + " / "
					+ r.LineNumber + " / "
					+ r.LinePosition
				);
		}

		/// <summary>
		/// 지금 객체 안에서 앞으로 나아가며 key 프로퍼티를 찾습니다. 찾으면 그 프로퍼티 이름에 멈추고 true,
		/// 객체 끝('}')에 닿으면 거기 멈추고 false.
		/// </summary>
		public static bool FindProperty(this JsonTextReader r, string key)
		{
			while (r.TokenType == JsonToken.PropertyName)
			{
				if (key.Equals(r.Value))
					return true;

				r.Skip();	// 프로퍼티의 값
				if (!r.Read())
					return false;
			}
			return false;
		}

		/// <summary>
		/// 남은 프로퍼티들을 건너뛰어 지금 객체의 끝('}')까지 가고, 그 다음으로 넘어갑니다.
		/// </summary>
		public static void ScanEndObject(this JsonTextReader r)
		{
			while (r.TokenType != JsonToken.EndObject)
			{
				r.Skip();
				if (!r.Read())
					return;
			}
			r.Read();
		}

		/// <summary>
		/// 지금 토큰이 '[' 이어야 합니다. 첫 원소(또는 ']')로 넘어갑니다.
		/// </summary>
		public static void BeginArray(this JsonTextReader r)
		{
			if (r.TokenType != JsonToken.StartArray)
				throw new Exception("JsonTextReaderExtMethod.BeginArray(): Not a start of array: " + r.TokenType + " / " + r.LineNumber + " / " + r.LinePosition);

			r.Read();
		}

		/// <summary>
		/// 지금 토큰이 ']' 이면 그 다음으로 넘어가고 true, 아니면(원소가 남았으면) false.
		/// </summary>
		public static bool EndArray(this JsonTextReader r)
		{
			if (r.TokenType != JsonToken.EndArray)
				return false;

			r.Read();
			return true;
		}
	}
}
