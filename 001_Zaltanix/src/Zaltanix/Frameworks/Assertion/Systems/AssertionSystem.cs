/*
 * Each public check turns its test into one boolean and hands it to Check. A passing check returns
 * true. A failing one logs the message and returns false under JUST_LOG, and throws an Exception
 * with the message under any other mode.
 */
using System;
using UnityEngine;

namespace Zaltanix.Frameworks.Assertion.Systems
{
    public class AssertionSystem : IAssertionSystem
    {
        public bool IsEqual(object expected, object actual, string message, EErrorMode mode = EErrorMode.EXCEPTION)
        {
            // object.Equals counts two nulls as equal and a null against a non-null as unequal;
            // otherwise it defers to expected.Equals(actual).
            return Check(Equals(expected, actual), message, mode);
        }

        public bool IsNotEqual(object expected, object actual, string message, EErrorMode mode = EErrorMode.EXCEPTION)
        {
            return Check(!Equals(expected, actual), message, mode);
        }

        public bool IsTrue(bool condition, string message, EErrorMode mode = EErrorMode.EXCEPTION)
        {
            return Check(condition, message, mode);
        }

        public bool IsFalse(bool condition, string message, EErrorMode mode = EErrorMode.EXCEPTION)
        {
            return Check(!condition, message, mode);
        }

        private static bool Check(bool holds, string message, EErrorMode mode)
        {
            if (holds) return true;

            if (mode == EErrorMode.JUST_LOG)
            {
                Debug.LogError(message);
                return false;
            }

            throw new Exception(message);
        }
    }
}
