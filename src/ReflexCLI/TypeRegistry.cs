using System;
using System.Collections.Generic;
using System.Reflection;

namespace ReflexCLI
{
    /// <summary>
    /// The types of the loaded assemblies. Both lists are rebuilt when more assemblies have been
    /// loaded since they were last read.
    /// </summary>
    public static class TypeRegistry
    {
        private static List<Type> _AllTypes;
        private static int _AllTypesAssemblyCount = -1;
        private static List<Type> _ScriptTypes;
        private static int _ScriptTypesAssemblyCount = -1;

        /// <summary>
        /// Every type of every loaded assembly, in load order.
        /// </summary>
        public static List<Type> AllTypes
        {
            get
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (_AllTypes == null || _AllTypesAssemblyCount != assemblies.Length)
                {
                    _AllTypes = new List<Type>();
                    for (int i = 0, c = assemblies.Length; i < c; i++)
                    {
                        _AllTypes.AddRange(GetTypes(assemblies[i]));
                    }
                    _AllTypesAssemblyCount = assemblies.Length;
                }
                return _AllTypes;
            }
        }

        /// <summary>
        /// The types of the console's own assembly and of the assemblies that reference it: the only
        /// places commands and parameter processors can be declared.
        /// </summary>
        public static List<Type> ScriptTypes
        {
            get
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (_ScriptTypes == null || _ScriptTypesAssemblyCount != assemblies.Length)
                {
                    Assembly own = typeof(TypeRegistry).Assembly;
                    string ownName = own.GetName().Name;
                    _ScriptTypes = new List<Type>(GetTypes(own));
                    for (int i = 0, c = assemblies.Length; i < c; i++)
                    {
                        if (assemblies[i] != own && References(assemblies[i], ownName))
                        {
                            _ScriptTypes.AddRange(GetTypes(assemblies[i]));
                        }
                    }
                    _ScriptTypesAssemblyCount = assemblies.Length;
                }
                return _ScriptTypes;
            }
        }

        private static bool References(Assembly assembly, string name)
        {
            if (assembly.IsDynamic)
                return false;

            AssemblyName[] references = assembly.GetReferencedAssemblies();
            for (int i = 0, c = references.Length; i < c; i++)
            {
                if (references[i].Name == name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// An assembly whose types cannot all be loaded still gives the ones that can.
        /// </summary>
        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                List<Type> loaded = new List<Type>();
                foreach (Type type in e.Types)
                {
                    if (type != null)
                        loaded.Add(type);
                }
                return loaded;
            }
            catch (Exception)
            {
                return new Type[0];
            }
        }
    }
}
