/*
 * Nests the RunUntilOptions picker enum, numbered from 1, in a class with only an empty
 * constructor.
 */
namespace TelraZo.UI
{
    public class Enums
    {
        public Enums()
        {
        }

        #region Pickers
        public enum RunUntilOptions
        {
            NoEndDate = 1,
            NoOfSessions = 2
        }
        #endregion
    }
}
