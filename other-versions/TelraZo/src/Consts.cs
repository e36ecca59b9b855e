namespace TelraZo
{
    /// <summary>
    /// These are constants that VISUALLY drive the UI/UX, not data-driven or functional
    /// behaviours.
    /// <note>No business logic-specific constants should be declared here</note>
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// The entries run A to Z with "#" last, giving 27 entries.
        /// </summary>
        public static string[] ALPHABET_INDEX = new string[]
        {
            "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R",
            "S", "T", "U", "V", "W", "X", "Y", "Z", "#"
        };

        /// <summary>
        /// Kept as an enum so further actions can be added beside Notification.
        /// </summary>
        public enum InitActions
        {
            Notification,
        }
    }
}
