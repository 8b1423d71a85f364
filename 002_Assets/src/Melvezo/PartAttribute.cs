/*
 * Field attributes. PartAttribute carries an optional filter, records whether that filter equals
 * Filter.Override, and has an AutoConstruct switch that is on by default. ReferencedAttribute is a
 * bare field marker.
 */
using System;
using JetBrains.Annotations;

namespace Melvezo
{
    [AttributeUsage(AttributeTargets.Field)]
    [MeansImplicitUse(ImplicitUseKindFlags.Access | ImplicitUseKindFlags.Assign)]
    public class PartAttribute : Attribute
{
    public object Filter;
    public bool HasOverrideFilter;

    public PartAttribute() : this(null)
    {
    }

    public PartAttribute(object filter)
    {
        Filter = filter;
        HasOverrideFilter = filter != null && filter.Equals(Melvezo.Filter.Override);
    }

    public bool AutoConstruct = true;
}

    [AttributeUsage(AttributeTargets.Field)]
public class ReferencedAttribute : Attribute
{}
}
