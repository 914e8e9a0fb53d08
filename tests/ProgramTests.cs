/*
 * Runs the m-indicator program end to end against a local TrainApi server and checks its console
 * output. The static constructor starts the server once, points the M_INDICATOR_API variable at it
 * and waits for its port to open. Each test then feeds scripted answers to a TestConsole, invokes
 * the app's entry point and asserts on the captured text.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using Spectre.Console;
using Spectre.Console.Testing;
using Xunit;

namespace m_indicator.Tests
{
    public class ProgramTests
    {
        static ProgramTests()
        {
            // IsBackground lets the test process exit even though the server's Main never returns.
            new Thread(() => Assembly.Load("TrainApi").EntryPoint.Invoke(null, new object[] { new[] { "http://localhost:5057/" } })) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable("M_INDICATOR_API", "http://localhost:5057/api_train.php");
            // Polling the open TCP listeners stops a test from calling the server before it has
            // bound port 5057.
            while(!IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(endpoint => endpoint.Port == 5057))
            {
                Thread.Sleep(100);
            }
        }

        static string Run(params string[] answers)
        {
            var console = new TestConsole();
            foreach (var answer in answers)
            {
                console.Input.PushTextWithEnter(answer);
            }
            // Routes the app's prompts and output to the scripted console; each call replaces the
            // previous test's console.
            AnsiConsole.Console = console;
            Assembly.Load("m-indicator").EntryPoint.Invoke(null, new object[] { new string[0] });
            return console.Output;
        }

        [Fact]
        public void ListsTrainsAndGoesOnUntilN()
        {
            // Lowercase "kalyan" is matched because the server compares stations ignoring case.
            var output = Run("kalyan", "CSMT", "Yes", "Dadar", "Thane", "n");
            Assert.Contains("K101", output);
            Assert.Contains("K103", output);
            Assert.DoesNotContain("C102", output);
            Assert.Contains("D301", output);
            Assert.EndsWith("Thanks for using m-indicator by Dev:developer@mail.example", output);
        }

        [Fact]
        public void UnknownStationIsAskedAgain()
        {
            // The first pair is expected to give the retry message, and the second pair gives
            // trains such as T201.
            var output = Run("Nowhere", "CSMT", "Thane", "CSMT", "No");
            Assert.Contains("Couldn't find trains that you were looking for.Try again.", output);
            Assert.Contains("T201", output);
        }
    }
}
