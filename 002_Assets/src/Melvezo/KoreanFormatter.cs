using System;
using System.Globalization;

namespace Melvezo
{
	/// <summary>
	/// string.Format 에 넘기는 서식 공급자. "{0:을/를}" 처럼 조사 두 개를 서식으로 주면
	/// 값의 마지막 글자에 받침이 있는지를 보고 알맞은 조사를 붙입니다. 다른 서식은 현재 문화권대로 씁니다.
	/// </summary>
	public class KoreanFormatter : IFormatProvider, ICustomFormatter
	{
		public static readonly KoreanFormatter CurrentInfo = new KoreanFormatter();

		// 받침 뒤에 오는 조사
		static readonly string[] afterConsonant = { "은", "이", "을", "과", "으로", "이나", "이라", "아" };

		public object GetFormat(Type formatType)
		{
			return formatType == typeof(ICustomFormatter) ? this : CultureInfo.CurrentCulture.GetFormat(formatType);
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			string[] particles = format == null ? null : format.Split('/');
			if (particles == null || particles.Length != 2)
			{
				var formattable = arg as IFormattable;
				return formattable != null ? formattable.ToString(format, CultureInfo.CurrentCulture) : (arg == null ? string.Empty : arg.ToString());
			}

			string text = arg == null ? string.Empty : arg.ToString();
			bool firstAfterConsonant = Array.IndexOf(afterConsonant, particles[0]) >= 0;
			string consonantForm = firstAfterConsonant ? particles[0] : particles[1];
			string vowelForm = firstAfterConsonant ? particles[1] : particles[0];

			int finalConsonant = FinalConsonant(text);
			bool useConsonantForm = finalConsonant > 0;
			if (consonantForm == "으로" && finalConsonant == RIEUL)
			{
				useConsonantForm = false; // ㄹ 받침 뒤에는 "로"
			}
			return text + (useConsonantForm ? consonantForm : vowelForm);
		}

		const int RIEUL = 8;

		// 마지막 글자의 받침 번호 (없으면 0). 숫자는 읽는 소리로 봅니다.
		static int FinalConsonant(string text)
		{
			if (text.Length == 0)
			{
				return 0;
			}
			char last = text[text.Length - 1];
			if (last >= '가' && last <= '힣')
			{
				return (last - '가') % 28;
			}
			switch (last)
			{
				case '0': return 21; // 영
				case '1': return RIEUL; // 일
				case '3': return 16; // 삼
				case '6': return 1; // 육
				case '7': return RIEUL; // 칠
				case '8': return RIEUL; // 팔
				default: return 0;
			}
		}
	}
}
