/*
 * Checks that the JSON command trees in the CommandTree folder beside the test assembly drive the
 * app. Every label in them, when executed, must either throw or visibly change something, and an
 * unknown label must change nothing. Picking a reader must show the tree of its family. TreeLabels
 * reads the trees and Snapshot folds the observable state into one string that is compared before
 * and after each command. An Application.Iteration handler closes any box a command opens and
 * counts it as an effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Terminal.Gui;
using USDKDemo;
using Xunit;

namespace SDKuDemoTerminal.Tests
{
    public class CommandTreeTests
    {
        /// <summary>
        /// Left out of the sweep by the Except below, so these labels are neither run nor expected
        /// to change anything.
        /// </summary>
        static readonly string[] ExecuteCommandLabels = { "Send PAE Command", "Download Utility", "Read Device Config" };

        /// <summary>
        /// Yields labels in file order from each CommandTree/&lt;name&gt;.json, with the wildcard
        /// default reading every family. Each file is an array of category objects whose property
        /// values are objects whose properties hold arrays of labels; a value that is not an object
        /// makes the JObject cast throw. Labels repeated across files are yielded again, so the
        /// sweep calls Distinct.
        /// </summary>
        static IEnumerable<string> TreeLabels(string name = "*")
        {
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "CommandTree"), name + ".json"))
            {
                foreach (JObject category in JArray.Parse(File.ReadAllText(file)))
                    foreach (JProperty c in category.Properties())
                        foreach (JProperty sub in ((JObject)c.Value).Properties())
                            foreach (JToken label in sub.Value)
                                yield return (string)label;
            }
        }

        /// <summary>What a command can change: its dialog, the tree, the reader's tab, the app log, the right pane, the reader's memory.</summary>
        static string Snapshot(App app, string ident)
        {
            // Parts are joined with "|" into one string, so a change in any one of them makes the
            // whole snapshot differ; equality of this string is how a command is judged to have
            // done nothing.
            return app.Form.dialogCommand + "|" + string.Join(",", App.Labels()) + "|" + App.Tab(ident) + "|" + App.Tab(ident, "_message") + "|" + App.Tab(ident, "_log") + "|" + SDKDemoTerminalApp.UICatalogTopLevel.appLog.Text.ToString() + "|"
                + string.Join(",", SDKDemoTerminalApp.UICatalogTopLevel.RightPane.Subviews[0].Subviews.Select(v => v.Text.ToString())) + "|" + App.Memory(ident).ToString();
        }

        [Fact]
        public void EveryTreeLabelReachesACommandAndAnUnknownLabelDoesNothing()
        {
            using (var app = new App())
            {
                // Picking a reader first makes App.Ident name it for every Snapshot below.
                app.Pick("VP6300_A1001");
                // The reader's screen answers every poll of the on-device demo menus with its Cancel key: the menus leave.
                App.Memory("VP6300_A1001")["VivoCommand:8306:00"] = "000300030000000000001B";
                // A PIN request pending, for the software PIN pad; the raw-command panels filled in.
                IDTechSDK.IDTechSoftwareDevice.emvCallbackInfo = new IDTechSDK.EMV_Callback { callbackType = IDTechSDK.EMV_CALLBACK_TYPE.EMV_CALLBACK_TYPE_PIN_ENTRY_REQUEST, pin_pinMode = IDTechSDK.EMV_PIN_MODE.EMV_PIN_MODE_ONLINE_DUKPT };
                IDTechSDK.IDTechSoftwareDevice.m_posOnlinePIN = "1234";
                Controls.tbCommand.Text = Controls.tbTaskID.Text = Controls.tbFID.Text = "01";
                // Counts boxes closed by dismiss. A command that only opens a box leaves no other
                // trace once the box is stopped, so this count is its evidence.
                int modals = 0;
                Action dismiss = () =>
                {
                    // Any current top-level other than the main form is a box a command opened;
                    // stopping it lets executeCommand return instead of waiting for input.
                    if (Application.Current != null && Application.Current != app.Form)
                    {
                        modals++;
                        Application.RequestStop(Application.Current);
                    }
                };
                Application.Iteration += dismiss;
                var silent = new List<string>();
                // Each distinct label runs once, minus the excluded ones, plus the node name
                // "Device" and an invented label, which are the two cases expected to stay silent.
                foreach (string label in TreeLabels().Distinct().Except(ExecuteCommandLabels).Append("Device").Append("no such command"))
                {
                    string before = Snapshot(app, App.Ident);
                    int modalsBefore = modals;
                    try
                    {
                        app.Commands.executeCommand(label, true);
                    }
                    catch (Exception)
                    {
                        continue;   // it reached a command
                    }
                    // Some commands answer from a task: give them a moment.
                    DateTime end = DateTime.Now.AddMilliseconds(1000);
                    // Polls for up to one second, pumping the UI through App.WaitFor, and ends
                    // early once the snapshot changes or a box is closed.
                    while (Snapshot(app, App.Ident) == before && modals == modalsBefore && DateTime.Now < end)
                        App.WaitFor(() => true);
                    // Checked again after the loop, because the loop also ends on timeout.
                    if (Snapshot(app, App.Ident) == before && modals == modalsBefore)
                        silent.Add(label);
                }
                Application.Iteration -= dismiss;
                // Exactly these two entries, in this order, may be silent; any tree label that
                // changed nothing also lands in the list and fails the assert.
                Assert.Equal(new[] { "Device", "no such command" }, silent);
            }
        }
    
        [Fact]
        public void EachReaderShowsTheTreeOfItsFamily()
        {
            using (var app = new App())
            {
                app.Pick("AUGUSTA_B2002");
                // Assert.Equal compares sequences in order, so the shown tree must list the family
                // file's labels in the file's order, not just the same set.
                Assert.Equal(TreeLabels("AUGUSTA_DEFAULT"), App.Labels());
                app.Pick("VP6300_A1001");
                Assert.Equal(TreeLabels("NEO3_DEFAULT"), App.Labels());
                // After a second pick exactly one TreeView is in the left pane, so switching
                // readers replaces the tree instead of adding one.
                Assert.Single(SDKDemoTerminalApp.UICatalogTopLevel.LeftPane.Subviews[0].Subviews.OfType<TreeView>());
            }
        }
    }
}
