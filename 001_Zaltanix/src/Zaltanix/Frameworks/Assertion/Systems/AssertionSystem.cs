using UnityEngine;
using Zaltanix.Core.Analytics;
using Zenject;

namespace Zaltanix.Frameworks.Assertion.Systems
{
    public class AssertionSystem : IAssertionSystem
    {
        [Inject]
        private IAnalyticsProvider _analyticsProvider;

        public bool IsEqual(object expected, object actual, string message, EErrorMode mode = EErrorMode.LOG_AND_REPORT)
        {
            return Check(Equals(expected, actual), message, mode);
        }

        public bool IsNotEqual(object expected, object actual, string message, EErrorMode mode = EErrorMode.LOG_AND_REPORT)
        {
            return Check(!Equals(expected, actual), message, mode);
        }

        public bool IsTrue(bool value, string message, EErrorMode mode = EErrorMode.LOG_AND_REPORT)
        {
            return Check(value, message, mode);
        }

        public bool IsFalse(bool value, string message, EErrorMode mode = EErrorMode.LOG_AND_REPORT)
        {
            return Check(!value, message, mode);
        }

        private bool Check(bool holds, string message, EErrorMode mode)
        {
            if (!holds)
            {
                Debug.LogError("#Assertion# " + message);
                if (mode == EErrorMode.LOG_AND_REPORT)
                {
                    _analyticsProvider.SendEvent(new ErrorEvent("assertion", ErrorEvent.ESeverity.ERROR, message));
                }
            }
            return holds;
        }
    }
}
