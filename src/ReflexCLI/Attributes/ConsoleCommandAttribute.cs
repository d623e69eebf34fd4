using System;

namespace ReflexCLI.Attributes
{
    /// <summary>
    /// Marks a static method (public, protected or private) as a console command. An empty name
    /// means the method's own name; the class's customizer prefix goes in front of it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class ConsoleCommandAttribute : Attribute
    {
        private string _Name;

        public ConsoleCommandAttribute()
            : this("")
        {
        }

        public ConsoleCommandAttribute(string name)
        {
            _Name = name;
        }

        public string Name
        {
            get { return _Name; }
        }
    }
}
