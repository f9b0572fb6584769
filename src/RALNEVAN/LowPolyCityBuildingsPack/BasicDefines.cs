/*
 * Holds the pack's version string in a public static field, not a const.
 */
namespace RALNEVAN.LowPolyCityBuildingsPack
{
    public class BasicDefines
    {
        public BasicDefines()
        {
        }

        public static string VERSION = "1.0.1.7";
    }
}
