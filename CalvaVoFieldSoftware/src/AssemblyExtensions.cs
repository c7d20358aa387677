using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CalvaVo.FieldSoftware
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// The title of the calling program's assembly, or its name when it has no title.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTitle()
        {
            var assembly = Assembly.GetCallingAssembly();
            var title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
            return title != null ? title.Title : assembly.GetName().Name;
        }
    }
}
