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
                File.Delete(path);
                Action answer = () =>
                {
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
                Assert.Contains(App.Result.Trim(), report);
            }
        }
    }
}
