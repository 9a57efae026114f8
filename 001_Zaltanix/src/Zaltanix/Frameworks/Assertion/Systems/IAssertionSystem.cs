namespace Zaltanix.Frameworks.Assertion.Systems
{
    /// <summary>
    /// Checks that report a failure with the message given; each returns whether the check held.
    /// </summary>
    public interface IAssertionSystem
    {
        bool IsEqual(object expected, object actual, string message, EErrorMode mode = EErrorMode.LOG_AND_REPORT);

        bool IsNotEqual(object expected, object actual, string message, EErrorMode mode = EErrorMode.LOG_AND_REPORT);

        bool IsTrue(bool value, string message, EErrorMode mode = EErrorMode.LOG_AND_REPORT);

        bool IsFalse(bool value, string message, EErrorMode mode = EErrorMode.LOG_AND_REPORT);
    }
}
