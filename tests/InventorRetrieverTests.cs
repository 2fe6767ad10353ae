using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Example;
using Finkit.ManicTime.Common.Win32.COM;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Plugins.AutoDeskInventor;
using Xunit;

namespace Plugins.AutoDeskInventor.Tests
{
    // The tests that start the Inventor stand-in stay in this one class, since xunit runs classes in parallel.
    public class InventorRetrieverTests
    {
        private static IDocumentRetreiver RegisteredRetriever()
        {
            var registry = new ServiceRegistry();
            new PluginRegistrator(registry);
            // Fails if the plug-in registers no retriever or more than one.
            return Assert.Single(registry.GetAll<IDocumentRetreiver>());
        }

        /// <summary>
        /// Inventor is quit in finally, so a failing lookup does not leave it running for the next
        /// test.
        /// </summary>
        private static DocumentInfo Lookup(string processName, string fullFileName)
        {
            var inventor = Inventor.Application.Start(fullFileName);
            try
            {
                return RegisteredRetriever().GetDocumentInfo(new ApplicationInfo { ProcessName = processName });
            }
            finally
            {
                inventor.Quit();
            }
        }

        [Fact]
        public void RegistersOneInventorRetriever()
        {
            Assert.IsType<InventorRetriever>(RegisteredRetriever());
        }

        [Fact]
        public void ReportsTheActiveDocumentOfTheRunningInventor()
        {
            // Only objects handed out after this count are checked, so earlier tests do not affect
            // the result.
            int handedOut = MarshalEx.HandedOut.Count;
            var document = Lookup("Inventor", "/data/Gear.iam");

            Assert.Equal("Gear", document.DocumentGroupName);
            Assert.Equal("/data/Gear.iam", document.DocumentName);
            Assert.Equal("Assembly", document.DocumentType);
            // The application and its active document are both released, so neither is left to release.
            Assert.All(MarshalEx.HandedOut.Skip(handedOut), comObject => Assert.Equal(-1, Marshal.ReleaseComObject(comObject)));
        }

        [Fact]
        public void MatchesTheProcessNameInAnyCaseAndNoOtherProcess()
        {
            Assert.Equal("/data/Shaft.ipt", Lookup("inVENTOR", "/data/Shaft.ipt").DocumentName);
            // The same running Inventor is ignored when the process name differs.
            Assert.Null(Lookup("notepad", "/data/Shaft.ipt"));
        }

        [Fact]
        public void AnUnsavedDocumentGivesNone()
        {
            Assert.Null(Lookup("Inventor", ""));
        }

        [Fact]
        public void WithoutInventorRunningTheLookupThrowsUnavailable()
        {
            // Nothing is started here, so no Inventor is running.
            var exception = Assert.Throws<COMException>(() => RegisteredRetriever().GetDocumentInfo(new ApplicationInfo { ProcessName = "Inventor" }));

            // Compares the exact error code, not just the exception type. unchecked is needed
            // because the value exceeds int.MaxValue.
            Assert.Equal(unchecked((int)0x800401E3), exception.ErrorCode);
        }

        [Fact]
        public void TheExamplePrintsTheDocumentThatItStartedInventorWith()
        {
            // The path is quoted so that a base directory containing spaces stays one argument.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.exe") + "\" Inventor /data/Gear.iam")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            using (var example = Process.Start(start))
            {
                // Output is read to the end before WaitForExit, so a full pipe cannot block the
                // child while the test waits.
                string output = example.StandardOutput.ReadToEnd();
                example.WaitForExit();

                // Assumes Console.WriteLine ends lines with "\n".
                Assert.Equal("Group: Gear\nDocument: /data/Gear.iam\nType: Assembly\n", output);
                Assert.Equal(0, example.ExitCode);
            }
        }
    }
}
