// Stand-in for Sirenix.Utilities' type extensions (the library is not rebuilt): only GetNiceFullName.
using System;
using System.Linq;

namespace Sirenix.Utilities
{
    public static class TypeExtensions
    {
        // The full name in C# notation, e.g. "System.Collections.Generic.List<System.Int32>".
        public static string GetNiceFullName(this Type p_type)
        {
            if (!p_type.IsGenericType)
            {
                return p_type.FullName ?? p_type.Name;
            }
            string name = p_type.GetGenericTypeDefinition().FullName ?? p_type.Name;
            name = name.Substring(0, name.IndexOf('`'));
            return $"{name}<{string.Join(", ", p_type.GetGenericArguments().Select(GetNiceFullName))}>";
        }
    }
}
