/*
 * Marker attributes for test methods; TestAttribute's slow flag lets TestExtractor leave slow
 * tests out.
 */
using System;


namespace DrasaBex
{
    public sealed class TestAttribute : Attribute
    {
        public readonly bool slow;

        public TestAttribute(bool slow = false)
        {
            this.slow = slow;
        }
    }

    public sealed class NoTestAttribute : Attribute
    {
        public NoTestAttribute()
        {
        }
    }
}
