// Stand-in for Zenject's [Inject] attribute: marks fields, properties, constructors and parameters to fill.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Constructor)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
    }
}
