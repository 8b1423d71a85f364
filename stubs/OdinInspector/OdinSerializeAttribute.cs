// Stands in for Odin Inspector's serializer (Sirenix.Serialization): files import the namespace; its field marker, empty.
using System;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class OdinSerializeAttribute : Attribute { }
}
