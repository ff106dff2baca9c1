/*
 * Tests how SetConflictMessage builds the conflicts tree, what the Abort, Proceed and Save Log
 * buttons of the conflicts dialog do, and what ConflictsReport produces. xUnit creates a new
 * instance for each test, so each test gets a fresh upgrader with target "Target1" and context
 * "Target1.HWC". Because ShowConflictsDialog is modal and returns only after a button closes the
 * form, each dialog test registers its actions through Dialogs.WhenShown before making the call.
 * Failures inside the dialog come back through Dialogs.ThrowIfFailed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace GSDMLUpgrader.Tests
{
    /// <summary>
    /// Conflict messages, the conflicts dialog, Save Log and the host's report.
    /// </summary>
    public class ConflictsTests
    {
        private readonly GSDMLUpgraderClass m_upgrader = new GSDMLUpgraderClass();

        public ConflictsTests()
        {
            m_upgrader.SetTargetName("Target1");
            // The Proceed test expects this context to appear in the host's DoReport2 call.
            m_upgrader.SetContext("Target1.HWC");
        }

        /// <summary>
        /// Each path joins names with semicolons from the controller down, one name per level; the
        /// two Sub1 messages share one branch, and only the first is destructive.
        /// </summary>
        private void AddConflicts()
        {
            m_upgrader.SetConflictMessage("PLC1", "Controller kept.", ErrorMsgLevel.ControllerLevel, false);
            m_upgrader.SetConflictMessage("PLC1;IO1", "DAP changed.", ErrorMsgLevel.DeviceLevel, false);
            m_upgrader.SetConflictMessage("PLC1;IO1;Mod1", "Module moved.", ErrorMsgLevel.ModuleLevel, false);
            m_upgrader.SetConflictMessage("PLC1;IO1;Mod1;Sub1", "Submodule removed.", ErrorMsgLevel.SubmoduleLevel, true);
            m_upgrader.SetConflictMessage("PLC1;IO1;Mod1;Sub1", "Parameters reset.", ErrorMsgLevel.SubmoduleLevel, false);
        }

        /// <summary>
        /// The handler runs act and then clicks the named button, which closes the form and lets
        /// the modal call return its result.
        /// </summary>
        private SelectionResult ShowConflictsDialog(bool allowProceed, Action<ConflictsForm> act, string button)
        {
            Dialogs.WhenShown<ConflictsForm>(form =>
            {
                act(form);
                Dialogs.Find<Button>(form, button).PerformClick();
            });
            SelectionResult result = m_upgrader.ShowConflictsDialog(allowProceed);
            Dialogs.ThrowIfFailed();
            return result;
        }

        private static void AssertReport(string html)
        {
            foreach (string text in new[] { "Target1", "PLC1", "IO1", "Mod1", "Sub1", "Controller kept.", "DAP changed.", "Module moved.", "Parameters reset." })
                Assert.Contains(text, html);
            // In the HTML, a destructive message is expected as a list item coloured darkred.
            Assert.Contains("<li style=\"color: darkred\">Submodule removed.</li>", html);
        }

        [Fact]
        public void SetConflictMessage_BuildsOneBranchPerPath_WithDestructiveMessagesInDarkRed()
        {
            AddConflicts();

            // Nodes are keyed by name, and message nodes by their text; a message hangs under the
            // node of the last name in its path.
            TreeNodeCollection controllers = m_upgrader.ConflictsDialog.DeviceConflictsListTreeView.Nodes;
            Assert.Single(controllers);
            TreeNode device = controllers["PLC1"].Nodes["IO1"];
            Assert.Equal("Controller kept.", controllers["PLC1"].Nodes["Controller kept."].Text);
            Assert.Equal("DAP changed.", device.Nodes["DAP changed."].Text);
            Assert.Equal("Module moved.", device.Nodes["Mod1"].Nodes["Module moved."].Text);
            TreeNodeCollection messages = device.Nodes["Mod1"].Nodes["Sub1"].Nodes;
            Assert.Equal(2, messages.Count);
            Assert.Equal(Color.DarkRed, messages["Submodule removed."].ForeColor);
            // Message nodes are expected to be MessageTreeNode and to carry the destructive flag.
            Assert.False(((MessageTreeNode)messages["Parameters reset."]).DestructiveChange);
        }

        [Fact]
        public void ConflictsDialog_OnAnEmptyTree_SaysNoConflicts_AndAbortCancels()
        {
            string message = null;
            bool proceedEnabled = true;
            // With no messages, the tree is expected to hold one placeholder node, and passing
            // false must disable Proceed.
            SelectionResult result = ShowConflictsDialog(false, form =>
            {
                message = form.DeviceConflictsListTreeView.Nodes[0].Text;
                proceedEnabled = Dialogs.Find<Button>(form, "ProceedButton").Enabled;
            }, "AbortButton");

            Assert.Equal(SelectionResult.Cancel, result);
            Assert.Equal("No conflicts were found.", message);
            Assert.False(proceedEnabled);
        }

        [Fact]
        public void Proceed_AsksTheHostForTheReport_AndReturnsOK()
        {
            AddConflicts();
            // Console output is captured because the host's report engine prints the DoReport2
            // request; the finally block restores it even when the dialog fails.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            SelectionResult result;
            try
            {
                result = ShowConflictsDialog(true, form => { }, "ProceedButton");
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal(SelectionResult.OK, result);
            // Proceed must ask for the "ProfinetGSDMLConflicts" report with scope "Target" in the
            // upgrader's context.
            Assert.Contains("context Target1.HWC, scope Target, report ProfinetGSDMLConflicts", output.ToString());
        }

        [Fact]
        public void SaveLog_WritesTheTreeAsAnHtmlReport()
        {
            AddConflicts();
            // A random temporary name keeps runs apart; the file is deleted once it has been read.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".htm");
            ShowConflictsDialog(true, form =>
            {
                // The file dialog is modal too, so its answer is registered before the click that
                // opens it.
                Dialogs.AnswerFileDialog(path);
                Dialogs.Find<Button>(form, "SaveLogButton").PerformClick();
            }, "AbortButton");

            string html = File.ReadAllText(path);
            File.Delete(path);
            AssertReport(html);
        }

        [Fact]
        public void ConflictsReport_KeepsTheLatestReportOfEachTarget()
        {
            AddConflicts();
            ConflictsReport report = new ConflictsReport();
            report.Prepare(m_upgrader, 7);
            AssertReport(report.Report);

            m_upgrader.SetConflictMessage("PLC2", "Second controller.", ErrorMsgLevel.ControllerLevel, false);
            // Report keeps the text from the last Prepare until Prepare is called again.
            Assert.DoesNotContain("Second controller.", report.Report);
            report.Prepare(m_upgrader, 7);
            Assert.Contains("Second controller.", report.Report);

            // After Prepare with an object that is not the upgrader, reading Report is expected to
            // throw KeyNotFoundException.
            report.Prepare(new object(), 8);
            Assert.Throws<KeyNotFoundException>(() => report.Report);
        }
    }
}
