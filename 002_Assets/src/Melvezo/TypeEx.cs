using System;

namespace Melvezo
{
	public static class TypeEx
	{
		public static readonly Type[] ZERO_TYPE_ARRAY = new Type[0];

		public static readonly object[] ZERO_PARAMS_ARRAY = new object[0];
	}
}
