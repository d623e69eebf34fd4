/*
 * Pairs the text inserted on completion with the text displayed for it; the implicit string
 * conversion makes both equal, so processors can add plain strings.
 */
namespace ReflexCLI.Parameters
{
    public class Suggestion
    {
        public string Value;
        public string Display;

        public Suggestion(string value, string display)
        {
            Value = value;
            Display = display;
        }

        public static implicit operator Suggestion(string value)
        {
            return new Suggestion(value, value);
        }
    }
}
