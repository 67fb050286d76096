// Stand-in for Odin Serializer (Sirenix.Serialization): the attributes only; nothing is serialized by Odin here.
using System;

namespace Sirenix.Serialization
{
    /// <summary>Marks a member for Odin's serializer; the stand-ins' serialization ignores it.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class OdinSerializeAttribute : Attribute { }
}
