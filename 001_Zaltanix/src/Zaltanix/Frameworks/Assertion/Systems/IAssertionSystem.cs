namespace Zaltanix.Frameworks.Assertion.Systems
{
    /// <summary>
    /// Each check returns whether it held; a failed one reports its message as the mode says.
    /// </summary>
    public interface IAssertionSystem
    {
        bool IsEqual(object expected, object actual, string message, EErrorMode mode = EErrorMode.EXCEPTION);

        bool IsNotEqual(object expected, object actual, string message, EErrorMode mode = EErrorMode.EXCEPTION);

        bool IsTrue(bool condition, string message, EErrorMode mode = EErrorMode.EXCEPTION);

        bool IsFalse(bool condition, string message, EErrorMode mode = EErrorMode.EXCEPTION);
    }
}
