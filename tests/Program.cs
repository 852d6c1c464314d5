using System;
using System.Collections.Generic;
using NUnit.Framework.Api;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;

namespace Applications.Sidebar.Tests
{
    /// <summary>
    /// Runs every test in this assembly and ends with the line "N passed, N failed".
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            NUnitTestAssemblyRunner runner = new NUnitTestAssemblyRunner(new DefaultTestAssemblyBuilder());
            runner.Load(typeof(Program).Assembly, new Dictionary<string, object>());
            ITestResult result = runner.Run(new Listener(), TestFilter.Empty);
            Console.WriteLine("{0} passed, {1} failed", result.PassCount, result.FailCount);
            return result.FailCount == 0 ? 0 : 1;
        }

        private class Listener : ITestListener
        {
            // NUnit captures Console while tests run, so reports go to the console opened at start.
            private readonly System.IO.TextWriter console = Console.Out;

            public void TestStarted(ITest test) { }

            public void TestFinished(ITestResult result)
            {
                if (result.ResultState.Status != TestStatus.Passed)
                    console.WriteLine("{0}: {1}\n{2}\n{3}", result.ResultState, result.FullName, result.Message, result.StackTrace);
            }

            public void TestOutput(TestOutput output) { console.Write(output.Text); }

            public void SendMessage(TestMessage message) { }
        }
    }
}
