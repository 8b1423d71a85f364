/*
 * Attaches slider limits to a field. The argument types pick the constructor, which fills either
 * the integer or the float part of the SliderDesc.
 */
using System;

namespace Melvezo
{
	[AttributeUsage(AttributeTargets.Field)]
	public class DevVariableRangeAttribute : Attribute
	{
		public DevVariable.SliderDesc Desc;

		public DevVariableRangeAttribute(int min, int max, int step = 1)
		{
			Desc = new DevVariable.SliderDesc();
			Desc.IntMin = min;
			Desc.IntMax = max;
			Desc.IntStep = step;
		}

		/// <summary>
		/// Float arguments such as (0f, 1f) select this overload, which leaves the step at 0 and
		/// the format at "F".
		/// </summary>
		public DevVariableRangeAttribute(float min, float max, float step = 0f, string formatString = "F")
		{
			Desc = new DevVariable.SliderDesc();
			Desc.FloatMin = min;
			Desc.FloatMax = max;
			Desc.FloatStep = step;
			Desc.FormatString = formatString;
		}
	}
}
