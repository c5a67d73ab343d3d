using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Terminal.Gui;
using Terminal.Gui.Trees;
using USDKDemo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SDKuDemoTerminal.Tests
{
    /// <summary>
    /// The program's main window under Terminal.Gui's FakeDriver, with the stand-in's readers attached,
    /// driven as a user would: pick a reader, pick a command, fill its panel or answer its dialogs, execute.
    /// </summary>
    internal sealed class App : IDisposable
    {
        public readonly SDKDemoTerminalApp.UICatalogTopLevel Form;

        public App()
        {
            // The program keeps the selection and the connected devices in statics that outlive a
            // window, so they are reset here or one test's readers would show in the next.
            SDKDemoTerminalApp.sel = "";
            lock (SDKDemo.connectedDevices)
            {
                SDKDemo.connectedDevices.Clear();
            }
            // Fresh readers from readers.json, then what Main sets up before it runs the window.
            typeof(IDTechSDK.Sim).GetField("readers", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Main fills this list before it runs the window; a window built without it has no
            // list to add readers to.
            typeof(SDKDemoTerminalApp).GetField("_devices", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new List<string>());
            // FakeDriver stands in for the console, so no terminal is needed.
            Application.Init(new FakeDriver());
            try
            {
                Form = new SDKDemoTerminalApp.UICatalogTopLevel();
                // Readers arrive through callbacks that only the main loop delivers, so this waits
                // for them. A readers file with fewer than two readers never passes this and times
                // out.
                WaitFor(() => Devices.Count >= 2 && Tree.Count > 0);
            }
            catch
            {
                // Dispose is never reached when the constructor throws, so the Init is undone
                // here.
                Application.Shutdown();
                throw;
            }
        }

        /// <summary>The window with the readers of a readers file (the file IDTECH_READERS names) instead of the shipped ones.</summary>
        public static App With(string readers)
        {
            // A unique name per call keeps one test's readers file from being picked up by
            // another.
            string path = Path.Combine(Path.GetTempPath(), "sdkudemo-readers-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, readers);
            Environment.SetEnvironmentVariable("IDTECH_READERS", path);
            try
            {
                var app = new App();
                // The readers must be a top-level array here, though the readers file may also
                // hold them under "readers"; an object would throw in this Parse. Once the list
                // matches, the readers have been read and cached, so the variable and the file can
                // go.
                WaitFor(() => Devices.Count == Newtonsoft.Json.Linq.JArray.Parse(readers).Count);
                return app;
            }
            finally
            {
                Environment.SetEnvironmentVariable("IDTECH_READERS", null);
                File.Delete(path);
            }
        }

        public static IList<string> Devices
        {
            get { return SDKDemoTerminalApp.UICatalogTopLevel.DeviceListView.Source.ToList().Cast<string>().ToList(); }
        }

        public static List<ITreeNode> Tree
        {
            get { return SDKDemoTerminalApp.UICatalogTopLevel.TreeListView.Objects.ToList(); }
        }

        public static string Ident
        {
            get { return SDKDemoTerminalApp.sel; }
        }

        /// <summary>Lets the main loop run for a while: callbacks arrive through it.</summary>
        public static void Pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            // Callbacks are only handled inside MainIteration; sleeping alone would deliver
            // nothing.
            while (DateTime.Now < end)
            {
                Thread.Sleep(20);
                Application.MainLoop.MainIteration();
            }
        }

        public static void WaitFor(Func<bool> condition, int ms = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            // The condition is checked first, so one that already holds returns without running
            // the loop.
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(20);
                Application.MainLoop.MainIteration();
            }
        }

        /// <summary>The program's command dispatcher behind the window.</summary>
        public SDKDemo Commands
        {
            get { return (SDKDemo)typeof(SDKDemoTerminalApp.UICatalogTopLevel).GetField("commands", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form); }
        }

        /// <summary>The memory of the stand-in reader the ident names.</summary>
        public static Newtonsoft.Json.Linq.JObject Memory(string ident)
        {
            return IDTechSDK.Sim.Find(ident).memory;
        }

        /// <summary>Picks the reader in the Devices list.</summary>
        public void Pick(string ident)
        {
            SDKDemoTerminalApp.UICatalogTopLevel.DeviceListView.SelectedItem = Devices.IndexOf(ident);
            Assert.Equal(ident, Ident);
        }

        /// <summary>Every leaf label of the Commands tree now shown.</summary>
        public static List<string> Labels()
        {
            return Tree.SelectMany(c => c.Children).SelectMany(s => s.Children).Select(l => l.Text).ToList();
        }

        /// <summary>Picks a command in the Commands tree: its panel is shown.</summary>
        public void Select(string label)
        {
            // First throws when no leaf has the label; labels are matched exactly, trailing spaces
            // included.
            ITreeNode node = Tree.SelectMany(c => c.Children).SelectMany(s => s.Children).First(l => l.Text == label);
            SDKDemoTerminalApp.UICatalogTopLevel.TreeListView.SelectedObject = node;
        }

        /// <summary>Picks a command, presses Execute Command and answers its dialogs with OK.</summary>
        public void Run(string label, params string[] answers)
        {
            Select(label);
            Click(Form, "Execute Command");
            foreach (string answer in answers)
                Answer(answer);
        }

        /// <summary>Types the answer into the open dialog and presses OK (or CANCEL).</summary>
        public void Answer(string text, bool ok = true)
        {
            SDKDemoTerminalApp.UICatalogTopLevel.dialogText.Text = text;
            Click(SDKDemoTerminalApp.UICatalogTopLevel.RightPane, ok ? "OK" : "CANCEL");
        }

        public static void Click(View root, string text)
        {
            ((Button)Find(root, v => v is Button b && b.Text.ToString() == text)).OnClicked();
        }

        public static View Find(View root, Func<View, bool> match)
        {
            foreach (View v in root.Subviews)
            {
                if (match(v))
                    return v;
                View found = Find(v, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>One pane ("_result", "_message" or "_log") of the reader's tab, or null without a tab.</summary>
        public static TextView Pane(string ident, string pane = "_result")
        {
            var tabView = (TabView)typeof(SDKDemoTerminalApp.UICatalogTopLevel).GetField("tabView", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            TabView.Tab tab = tabView.Tabs.FirstOrDefault(t => t.Text.ToString() == ident);
            // The pane is looked up by field name on the tab, so a wrong pane name throws rather
            // than giving null.
            return tab == null ? null : (TextView)tab.GetType().GetField(pane).GetValue(tab);
        }

        /// <summary>The text of one pane of the reader's tab, or null without a tab.</summary>
        public static string Tab(string ident, string pane = "_result")
        {
            return Pane(ident, pane)?.Text.ToString();
        }

        /// <summary>The SDK calls the stand-in reader has logged, as JSON text.</summary>
        public static string Log(string ident)
        {
            // Gives "" when the reader has logged nothing yet.
            return Memory(ident)["log"]?.ToString(Newtonsoft.Json.Formatting.None) ?? "";
        }

        public static string Result
        {
            get { return Tab(Ident); }
        }

        public void Dispose()
        {
            Application.Shutdown();
        }
    }
}
