/*
 * Holds the pack's version string in a public static field, not a const.
 */
namespace RALNEVAN.LowPolyCharacterPack
{
    public class BasicDefines
    {
        public BasicDefines()
        {
        }

        public static string VERSION = "1.0.4.4";
    }
}
