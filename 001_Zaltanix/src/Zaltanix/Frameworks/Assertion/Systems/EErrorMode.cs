namespace Zaltanix.Frameworks.Assertion.Systems
{
    public enum EErrorMode
    {
        /// <summary>A failed assertion throws.</summary>
        EXCEPTION,
        /// <summary>A failed assertion is only logged.</summary>
        JUST_LOG
    }
}
