/*
 * Converts values with a compiled checked cast: From compiles one expression-tree lambda per
 * TTo/TFrom pair, which the static Cache holds and reuses afterwards.
 */
namespace Melvezo
{
    using System;
    using System.Linq.Expressions;
    public class ValueCastTo
    {
        protected static class Cache<TTo, TFrom>
        {
            private static Func<TFrom, TTo> Get()
            {
                var param = Expression.Parameter(typeof(TFrom), "from");
                // The conversion is checked, so ValueCastTo<byte>.From(300) throws
                // OverflowException while From(200) returns 200.
                var conv = Expression.ConvertChecked(param, typeof(TTo));
                return Expression.Lambda<Func<TFrom, TTo>>(conv, param).Compile();
            }

            public static readonly Func<TFrom, TTo> Caster = Get();
        }
    }

    public class ValueCastTo<TTo> : ValueCastTo
    {
        public static TTo From<TFrom>(TFrom from) => Cache<TTo, TFrom>.Caster(from);
    }
}
