/*
 * Exercises the main window's own parts: the Devices list with one tab per reader, a command that
 * asks two questions, the status bar's Save Logs, Clear Logs and Quit items, and the Knowledge
 * Base menu entry. Status bar and menu items are fired by calling their Action directly, found by
 * title text. Dialogs they open are answered by Application.Iteration handlers that are removed
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Terminal.Gui;
using USDKDemo;
using Xunit;

namespace SDKuDemoTerminal.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void ReadersAppearUnderDevicesEachWithItsTab()
        {
            using (var app = new App())
            {
                Assert.Contains("VP6300_A1001", App.Devices);
                Assert.Contains("AUGUSTA_B2002", App.Devices);
                Assert.NotNull(App.Tab("VP6300_A1001"));
                Assert.NotNull(App.Tab("AUGUSTA_B2002"));
                // The entry "No Device" must have no tab.
                Assert.Null(App.Tab("No Device"));
            }
        }

        [Fact]
        public void TwoDialogCommandReachesTheReaderWithBothAnswers()
        {
            using (var app = new App())
            {
                app.Pick("VP6300_A1001");
                app.Run("Set Self-Check Time");
                // Each Answer fills one of the command's two input boxes in order, and the Get
                // reads both values back.
                app.Answer("7");
                app.Answer("30");
                Assert.Contains("Set Self-Check Time Successful", App.Result);
                app.Run("Get Self-Check Time");
                Assert.Contains("Hour = 7\nMinute = 30", App.Result);
            }
        }

        [Fact]
        public void SaveLogsWritesTheReport()
        {
            using (var app = new App())
            {
                app.Pick("VP6300_A1001");
                app.Run("Get Firmware Version");
                string path = Path.Combine(Path.GetTempPath(), "sdkudemo-report.txt");
                // Deleting first ensures the file read below was written by this run.
                File.Delete(path);
                Action answer = () =>
                {
                    // When the save dialog appears, the handler points it at the temp path and
                    // clicks Save, so the Save Logs action returns once the dialog closes.
                    if (Application.Current is SaveDialog save)
                    {
                        save.DirectoryPath = Path.GetDirectoryName(path);
                        save.FilePath = path;
                        App.Click(save, "Save");
                    }
                };
                Application.Iteration += answer;
                app.Form.StatusBar.Items.First(i => i.Title.ToString().Contains("Save Logs")).Action();
                Application.Iteration -= answer;
                string report = File.ReadAllText(path);
                Assert.Contains("Result Log:", report);
                // The trimmed result text must appear in the report, so the file carries the tab's
                // content, not just its heading.
                Assert.Contains(App.Result.Trim(), report);
            }
        }

        [Fact]
        public void ClearLogsEmptiesTheSelectedReadersTab()
        {
            using (var app = new App())
            {
                app.Pick("VP6300_A1001");
                app.Run("Get Firmware Version");
                Assert.NotEqual("", App.Result);
                // Clear Logs must leave the selected reader's result text empty.
                app.Form.StatusBar.Items.First(i => i.Title.ToString().Contains("Clear Logs")).Action();
                Assert.Equal("", App.Result);
            }
        }

        [Fact]
        public void KnowledgeBaseHandsItsLinkToTheSystemsOpener()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sdkudemo-opener");
            Directory.CreateDirectory(dir);
            string opener = Path.Combine(dir, "xdg-open");
            // Writes a shell script named xdg-open that saves its first argument to a .url file
            // beside itself. Putting its directory first on PATH lets the app's opener call find
            // it before the system one; the ":" separator and SetUnixFileMode make this Unix only.
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" > \"$0.url\"\n");
            File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            // Removing an old .url file ensures the wait below only sees a link written by this
            // run.
            File.Delete(opener + ".url");
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                using (var app = new App())
                {
                    app.Form.MenuBar.Menus[1].Children.First(m => m.Title.ToString().Contains("Knowledge Base")).Action();
                    // The opener runs as a separate process, so the test waits until its file
                    // exists and is non-empty.
                    App.WaitFor(() => File.Exists(opener + ".url") && File.ReadAllText(opener + ".url").Length > 0);
                    Assert.Equal("https://support.example/knowledge-base", File.ReadAllText(opener + ".url").Trim());
                }
            }
            finally
            {
                // PATH is restored in finally, even when an assert fails, so later tests reach the
                // real opener.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void QuitEndsTheWindow()
        {
            using (var app = new App())
            {
                bool quit = false;
                // Quit is pressed on the first iteration after Application.Run starts, and the
                // flag keeps later iterations from pressing it again.
                Action press = () =>
                {
                    if (!quit)
                    {
                        quit = true;
                        app.Form.StatusBar.Items.First(i => i.Title.ToString().Contains("Quit")).Action();
                    }
                };
                bool stuck = false;
                // After five seconds this stops the form and sets stuck, so a Quit that does not
                // end Run fails the test instead of hanging it; returning false makes the timeout
                // fire once.
                Application.MainLoop.AddTimeout(TimeSpan.FromSeconds(5), loop => { stuck = true; Application.RequestStop(app.Form); return false; });
                Application.Iteration += press;
                Application.Run(app.Form);
                Application.Iteration -= press;
                Assert.True(quit);
                // quit shows the press happened, and stuck staying false shows it was Quit, not
                // the timeout, that ended Run.
                Assert.False(stuck);
            }
        }
    }
}
