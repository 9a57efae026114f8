// Stands in for Unity Test Tools' IntegrationTest: tests report Pass, Fail or a failed Assert, and each result is kept,
// under the name of the test class that reported it, for a runner to read.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

public static class IntegrationTest
{
    public sealed class Result
    {
        public string Test;
        public bool Passed;
        public string Message;
    }

    /// <summary>The results in the order they were reported.</summary>
    public static readonly List<Result> Results = new List<Result>();

    public static void Pass()
    {
        Record(true, null);
    }

    public static void Fail()
    {
        Fail(null);
    }

    public static void Fail(string message)
    {
        Record(false, message);
    }

    public static void Assert(bool condition)
    {
        Assert(condition, null);
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition) Fail(message);
    }

    private static void Record(bool passed, string message)
    {
        Results.Add(new Result { Test = CallingTest(), Passed = passed, Message = message });
    }

    /// <summary>The nearest caller on the stack whose class (or enclosing class, for lambdas and coroutines) is a DynamicTest.</summary>
    private static string CallingTest()
    {
        foreach (var frame in new StackTrace().GetFrames())
        {
            for (var type = frame.GetMethod()?.DeclaringType; type != null; type = type.DeclaringType)
            {
                if (type.IsDefined(typeof(DynamicTestAttribute), false)) return type.Name;
            }
        }
        return null;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DynamicTestAttribute : Attribute
    {
        public DynamicTestAttribute(string sceneName)
        {
            SceneName = sceneName;
        }

        public string SceneName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TimeoutAttribute : Attribute
    {
        public TimeoutAttribute(float seconds)
        {
            Seconds = seconds;
        }

        public float Seconds { get; private set; }
    }
}
