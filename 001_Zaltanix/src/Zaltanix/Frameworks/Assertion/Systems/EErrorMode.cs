namespace Zaltanix.Frameworks.Assertion.Systems
{
    /// <summary>
    /// What a failed assertion does: log only, or log and report it to analytics.
    /// </summary>
    public enum EErrorMode
    {
        LOG_AND_REPORT,
        JUST_LOG
    }
}
