using System;

namespace ReflexCLI.Attributes
{
    /// <summary>
    /// Sets the prefix of every command in the class ("Options" gives "Options.SetBirbLevel"). An
    /// empty prefix, like a class without this attribute, gives the bare method names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ConsoleCommandClassCustomizerAttribute : Attribute
    {
        private string _Name;

        public ConsoleCommandClassCustomizerAttribute(string name)
        {
            _Name = name;
        }

        public string Name
        {
            get { return _Name; }
        }
    }
}
