/*
 * Turns null into an empty string and passes any other value through unchanged.
 */
namespace CalvoRia.Classes
{
    static class TryParseHelper
    {
        public static string TryParseString(string value)
        {
            return (value == null ? "" : value);
        }
    }
}
