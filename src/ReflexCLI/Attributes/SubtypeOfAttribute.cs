using System;

namespace ReflexCLI.Attributes
{
    /// <summary>
    /// Put on a Type parameter so that only types deriving from the given base are suggested.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public class SubtypeOfAttribute : Attribute
    {
        private Type _BaseType;

        public SubtypeOfAttribute(Type baseType)
        {
            _BaseType = baseType;
        }

        public Type BaseType
        {
            get { return _BaseType; }
        }

        /// <summary>
        /// True for types deriving from (or implementing) the base type, not the base type itself.
        /// </summary>
        public bool IsValidType(Type type)
        {
            return type != null && type != _BaseType && _BaseType.IsAssignableFrom(type);
        }
    }
}
