/*
 * Holds one error report in read-only fields set by the constructor.
 */
namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// An error or notice the game reports.
    /// </summary>
    public class ErrorEvent : AnalyticsEvent
    {
        /// <summary>
        /// The member names, INFO or ERROR, are sent as text, so renaming them changes what is
        /// reported.
        /// </summary>
        public enum ESeverity
        {
            INFO,
            ERROR
        }

        public readonly string Name;
        public readonly ESeverity Severity;
        public readonly string Message;

        public ErrorEvent(string name, ESeverity severity, string message)
        {
            Name = name;
            Severity = severity;
            Message = message;
        }
    }
}
