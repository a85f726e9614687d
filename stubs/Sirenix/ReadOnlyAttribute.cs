// Stand-in for Odin Inspector (Sirenix.OdinInspector): the inspector-only ReadOnly attribute.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }
}
