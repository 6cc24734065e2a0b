using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Defiance
{
    public static class UtilityReflection
    {
        /// <summary>
        /// Types declared directly in the namespace (not in namespaces under it), searched in the
        /// given assembly or, when null, in the game's own assembly.
        /// </summary>
        public static IEnumerable<Type> GetAllTypesInNamespace(string nameSpace, Assembly assembly = null)
        {
            return (assembly ?? typeof(UtilityReflection).Assembly).GetTypes().Where(type => type.Namespace == nameSpace);
        }

        /// <summary>
        /// Types in the parent type's assembly that derive from it or implement it, without the
        /// parent itself.
        /// </summary>
        public static IEnumerable<Type> GetAllInheritingTypes(Type parentType)
        {
            return parentType.Assembly.GetTypes().Where(type => type != parentType && parentType.IsAssignableFrom(type));
        }
    }
}
