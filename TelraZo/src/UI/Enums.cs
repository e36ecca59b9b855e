/*
 * RunUntilOptions starts at 1, so NoOfSessions is 2 and the default value 0 matches neither
 * option.
 */
namespace TelraZo.UI
{
    public class Enums
    {
        public enum RunUntilOptions
        {
            NoEndDate = 1, NoOfSessions
        };

        public Enums()
        {
        }
    }
}
