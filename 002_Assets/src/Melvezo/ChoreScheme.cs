/*
 * Chore schemes with explicit values 0 to 6; Default is an alias of MultipleManaged, so both equal
 * 5.
 */
using System;

namespace Melvezo
{
    public enum ChoreScheme
    {
        Single        = 0,
        SingleManaged = 1,
        SingleReboot  = 2,
        SingleRebootManaged = 3,

        Multiple        = 4,
        MultipleManaged = 5,

        Thread = 6,

        Default = MultipleManaged,
    }
}
