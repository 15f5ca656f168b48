// Stand-in for the maker's application framework: service dependencies (Torderel.Framework.ServiceModel).
using System;

namespace Torderel.Framework.ServiceModel
{
    /// <summary>Marks a parameter or property that the builder fills from the work item's services.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public class ServiceDependencyAttribute : Attribute
    {
    }
}
