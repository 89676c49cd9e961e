namespace Logger
{
    public partial class LogManager
    {
        /// <summary>
        /// Switches Log() on or off; on unless a build turns it off (StartMenu).
        /// </summary>
        public static bool EnableLog = true;
    }
}
