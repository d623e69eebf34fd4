/*
 * Tags a ParameterProcessor class with the parameter type it handles; AllowMultiple lets one class
 * declare several types, as UnityComponentProcessor does for GameObject and Component.
 */
using System;

namespace ReflexCLI.Parameters
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ParameterProcessorAttribute : Attribute
    {
        private Type _ProcessedType;

        public ParameterProcessorAttribute(Type type)
        {
            _ProcessedType = type;
        }

        public Type ProcessedType
        {
            get { return _ProcessedType; }
        }
    }
}
