/*
 * Marker attribute for fields; it carries no data and defines no behaviour.
 */
using System;

namespace Melvezo
{

[AttributeUsage(AttributeTargets.Field)]
public class OwnedAttribute : Attribute
{
}
}
