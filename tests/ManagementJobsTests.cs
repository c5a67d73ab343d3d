/*
 * Tests drive the demo program's device management commands against simulated readers and check
 * two things: the text the program writes, and the calls recorded in each reader's memory. Each
 * test opens an App, picks a reader, runs commands by their tree label and answers their prompts.
 * It then reads the reader's "log" array through Calls to see which SDK members were invoked and
 * with which arguments. Modals answers dialogs in the order its answers are given, so that order
 * must match the order in which the commands open their dialogs. Results that arrive later are
 * awaited with App.WaitFor before they are asserted.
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
    /// <summary>
    /// Device management: firmware update, device files and ADF, key injection,
    /// ViVOconfig files and raw commands, run from the Commands tree against the stand-in readers.
    /// </summary>
    public class ManagementJobsTests
    {
        /// <summary>
        /// Ident of the reader most tests pick and whose memory they seed and read back.
        /// </summary>
        const string Neo = "VP6300_A1001";
        /// <summary>
        /// Used only to reach the non-public instance fields of the directory list inside a
        /// multiple-selection open dialog.
        /// </summary>
        const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

        /// <summary>A file made for the try, in a fresh folder of its own.</summary>
        static string MakeFile(string name, byte[] bytes)
        {
            // The "N" format gives 32 hex digits with no dashes, so every call gets a new folder.
            // Two calls with the same name, such as "sdk.bin", never overwrite each other. Tests
            // also reuse a made file's folder to place other paths, as with missing.bin and
            // read.json.
            string dir = Path.Combine(Path.GetTempPath(), "sdkudemo-files", Guid.NewGuid().ToString("N"));
            // CreateDirectory also creates the sdkudemo-files parent under the temp path when it
            // is not there yet.
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// Answers the modal dialogs the program opens, in turn: a file path for an open or save dialog
        /// (null cancels it), a button label for a message box. Dispose to stop answering.
        /// </summary>
        sealed class Modals : IDisposable
        {
            /// <summary>
            /// Consumed front first, one answer per dialog; a null entry is kept in the queue and
            /// means cancel.
            /// </summary>
            readonly Queue<string> answers;
            /// <summary>
            /// Title of each dialog that was answered, in the order answered, file dialogs
            /// included; tests compare entries with message titles such as "Verify Success".
            /// </summary>
            public readonly List<string> Seen = new List<string>();
            public Modals(params string[] answers)
            {
                this.answers = new Queue<string>(answers);
                // Answer now runs on every Terminal.Gui main-loop iteration until Dispose unhooks
                // it.
                Application.Iteration += Answer;
            }

            /// <summary>
            /// Number of answers not yet used. A test reads it to learn how many dialogs have been
            /// answered: with three answers, 2 left means exactly one dialog was handled.
            /// </summary>
            public int Left
            {
                get { return answers.Count; }
            }

            void Answer()
            {
                // Iterations with no dialog on top, or with the queue empty, consume nothing, so
                // answers wait for the next dialog the program opens.
                if (!(Application.Current is Dialog top) || answers.Count == 0)
                    return;
                string answer = answers.Dequeue();
                Seen.Add(top.Title.ToString());
                if (top is FileDialog f)
                {
                    // A null answer presses Cancel, so the command receives no file.
                    if (answer == null)
                    {
                        App.Click(f, "Cancel");
                        return;
                    }
                    // The dialog is pointed at the made file's folder and given its full path
                    // before being confirmed.
                    f.DirectoryPath = Path.GetDirectoryName(answer);
                    f.FilePath = answer;
                    // For a multiple-selection open dialog, the file is also marked in the list
                    // the way a user would mark it.
                    if (f is OpenDialog open && open.AllowsMultipleSelection)
                    {
                        // the user marks the file in the list with the space bar
                        View list = App.Find(f, v => v.GetType().Name == "DirListView");
                        // Each entry of the private infos list is a tuple whose first item is a
                        // file name, which the next line compares.
                        var infos = (System.Collections.IList)list.GetType().GetField("infos", Private).GetValue(list);
                        // FindIndex gives the row of the file in the listing, or -1 when the name
                        // is not listed.
                        int row = infos.Cast<ValueTuple<string, bool, bool>>().ToList().FindIndex(i => i.Item1 == Path.GetFileName(answer));
                        // Moving the private selected row first makes the space key mark that
                        // file.
                        list.GetType().GetField("selected", Private).SetValue(list, row);
                        list.ProcessKey(new KeyEvent(Key.Space, new KeyModifiers()));
                    }
                    // A save dialog is confirmed with "Save"; every other file dialog is confirmed
                    // with "Open".
                    App.Click(f, f is SaveDialog ? "Save" : "Open");
                    return;
                }
                // For any other dialog the answer is a button label, written with its hotkey
                // underscore, such as "_Ok", "_Yes" or "_No".
                App.Click(top, answer);
            }

            public void Dispose()
            {
                // Unhooking stops leftover answers from being applied to dialogs opened after the
                // using block.
                Application.Iteration -= Answer;
            }
        }

        /// <summary>A main window whose readers are a SecureMag and a SpectrumPro (readers file named by IDTECH_READERS).</summary>
        static App OtherReaders()
        {
            // Each reader entry gives an ident, an SDK device type and an empty memory object that
            // tests fill later through App.Memory.
            return App.With("[{\"ident\":\"SECUREMAG_C3003\",\"type\":\"IDT_DEVICE_SECUREMAG\",\"memory\":{}}," +
                "{\"ident\":\"SPECTRUMPRO_D4004\",\"type\":\"IDT_DEVICE_SPECTRUMPRO\",\"memory\":{}}]");
        }

        static List<JArray> Calls(string ident, string member)
        {
            // Each log entry is an array whose first item is the member name, followed by its
            // arguments. For example, ["device_updateFirmwareType","DEVICE_SRED",3000] has the
            // type at index 1 and the byte count at index 2. A reader with no log yet yields an
            // empty list rather than failing.
            return ((JArray)App.Memory(ident)["log"] ?? new JArray()).OfType<JArray>().Where(c => (string)c[0] == member).ToList();
        }

        [Fact]
        public void FirmwareZipIsSentWithProgressAndASecondUpdateShowsItsOwn()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                // Keeps every text the LCD pane has shown, so progress lines that are later
                // overwritten can still be found; the concurrent queue lets the handler add to it
                // while the test reads it.
                var shown = new System.Collections.Concurrent.ConcurrentQueue<string>();
                TextView lcd = App.Pane(Neo, "_message");
                lcd.TextChanged += () => shown.Enqueue(lcd.Text.ToString());
                // The cast wraps each index modulo 256, so the 5000 bytes run 0 to 255 over and
                // over.
                string zip = MakeFile("fw.zip", Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray());
                // Its single answer goes to the open dialog of the ZIP update.
                using (new Modals(zip))
                {
                    app.Run("Update Firmware From ZIP");
                }
                App.WaitFor(() => App.Result.Contains("Firmware Update Process Completed with Success"));
                // The third item of the one recorded call is the number of bytes sent, which must
                // equal the 5000 written.
                Assert.Equal(5000, (int)Calls(Neo, "device_updateFirmwareFromZip").Single()[2]);
                App.WaitFor(() => shown.Any(t => t.EndsWith("app: 100%")));
                // the reader reports erasing its SPI flash in chunks: block 1 of 4 is 25%
                IDTechSDK.Sim.Post(IDTechSDK.Sim.Find(Neo), IDTechSDK.DeviceState.PROGRESS, new byte[] { 0, 1, 0, 4 }, null, null, IDTechSDK.RETURN_CODE.FIRMWARE_UPDATE_ERASING_SPI_FLASH);
                App.WaitFor(() => App.Result.Contains(" Erasing SPI Flash: 25% complete"));

                // the next update (Download Utility's SDK file) shows its own progress
                app.Select("Download Utility");
                // The Download Utility panel is filled before the command runs: the SDK option is
                // checked and the file path is typed in.
                Controls.downloadSDK.Checked = true;
                Controls.sdk1.Text = MakeFile("sdk.bin", new byte[3000]);
                app.Run("Download Utility");
                App.WaitFor(() => App.Result.Contains(" Firmware Update Successful"));
                // The SDK file is recorded with type DEVICE_SRED and its 3000 bytes.
                Assert.Equal(new JArray("device_updateFirmwareType", "DEVICE_SRED", 3000), Calls(Neo, "device_updateFirmwareType").Single());
                App.WaitFor(() => shown.Any(t => t.EndsWith("100%") && t.Contains("sred")));

                // a file that cannot be read is reported, and the program goes on
                Controls.sdk1.Text = Path.Combine(Path.GetDirectoryName(Controls.sdk1.Text.ToString()), "missing.bin");
                app.Run("Download Utility");
                App.WaitFor(() => App.Result.Contains("Could not find file") && App.Result.Contains("missing.bin'."));
                // Still one call, so the unreadable file sent nothing.
                Assert.Single(Calls(Neo, "device_updateFirmwareType"));

                // the kernel file and the SDK file are sent with the type the prompt numbers them by
                using (new Modals(MakeFile("tree.fm", new byte[700]), MakeFile("adf.fm", new byte[900])))
                {
                    // "17" answers the type prompt; the test expects it to be recorded as
                    // BOOTLOADER_UNIFIED_TREE.
                    app.Run("Update Firmware/Kernels", "17");
                    app.Run("Download SDK");
                }
                // Three calls in all: the earlier SRED update plus the two made here.
                App.WaitFor(() => Calls(Neo, "device_updateFirmwareType").Count == 3);
                Assert.Equal(new JArray("device_updateFirmwareType", "BOOTLOADER_UNIFIED_TREE", 700), Calls(Neo, "device_updateFirmwareType")[1]);
                // Download SDK records its type as the plain value "12", with the 900 bytes of
                // adf.fm.
                Assert.Equal(new JArray("device_updateFirmwareType", "12", 900), Calls(Neo, "device_updateFirmwareType")[2]);
            }
        }

        [Fact]
        public void FirmwareFileOfTheWrongKindOrACancelledDialogSendsNothing()
        {
            using (var app = OtherReaders())
            {
                app.Pick("SPECTRUMPRO_D4004");
                // The answers are used in order. The null cancels the first dialog, the second
                // file's name is refused, and the third file's name is accepted.
                using (var modals = new Modals(null, MakeFile("notes.bin.sig", new byte[10]), MakeFile("SP K21 APP V1.0.bin.sig", new byte[2048])))
                {
                    app.Run("Update Firmware");
                    // One answer used and no text written shows that the cancelled dialog ended
                    // the command quietly.
                    Assert.Equal(2, modals.Left);
                    Assert.Equal("", App.Result);
                    app.Run("Update Firmware");
                    Assert.Contains("Invalid filename", App.Result);
                    // The refused file name must not reach the reader at all.
                    Assert.Empty(Calls(App.Ident, "device_updateFirmware"));
                    app.Run("Update Firmware");
                }
                App.WaitFor(() => App.Result.Contains(" Firmware Update Successful"));
                // Only the accepted 2048-byte file was sent, in one call.
                Assert.Equal(2048, (int)Calls(App.Ident, "device_updateFirmware").Single()[2]);
            }
        }

        [Fact]
        public void FileTransferredToTheReaderIsQueriedThenDeleted()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                // Its single answer is the open dialog of Transfer File. The folder "imgs" and "1"
                // then answer the text prompts that follow.
                using (new Modals(MakeFile("logo.png", new byte[1500])))
                {
                    app.Run("Transfer File");
                    app.Answer("imgs");
                    app.Answer("1");
                }
                App.WaitFor(() => App.Result.Contains(" File Transfer Successful"));
                // The message pane reports the whole 1500 bytes sent.
                Assert.Contains("Sent 1500 of 1500", App.Tab(Neo, "_message"));
                app.Run("Query File");
                // Query File asks in a different order from Transfer File: "1" first, then the
                // folder, then the file name.
                app.Answer("1");
                app.Answer("imgs");
                app.Answer("logo.png");
                Assert.Contains("File Exists\nTimestamp = ", App.Result);
                Assert.Contains("Filesize = 1500", App.Result);
                app.Run("Delete File");
                // Delete File takes the folder and name as one path, then "1".
                app.Answer("imgs/logo.png");
                app.Answer("1");
                Assert.Contains("Delete File/Directory successful", App.Result);
                app.Run("Query File");
                app.Answer("1");
                app.Answer("imgs");
                app.Answer("logo.png");
                // The same query after the delete now finds nothing.
                Assert.Contains("File Does Not Exist", App.Result);
            }
        }

        [Fact]
        public void AdfControlAndEraseNameTheirActionAndPaePrintsTheReply()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                app.Run("Stop ADF Application");
                Assert.Contains("Stop Application Successful.", App.Result);
                app.Run("Erase App Flash");
                Assert.Contains("Erasing App Flash... \nApp Erase Flash Success", App.Result);
                // Only Stop ADF Application goes through adf_ApplicationControl; the erase adds no
                // entry for that member.
                Assert.Equal(new[] { "ADF_APP_STOP" }, Calls(Neo, "adf_ApplicationControl").Select(c => (string)c[1]));
                // The memory key joins the member name, the command text and the timeout, so the
                // reply is found only when the panel sends exactly "get version" with 5000.
                App.Memory(Neo)["device_sendPAE:get version:5000"] = "PAE 2.1.0";
                app.Select("Send PAE Command");
                Controls.paeCommand.Text = "get version";
                Controls.paeTimeout.Text = "5000";
                app.Run("Send PAE Command");
                Assert.Contains("Send PAE Successful\nPAE 2.1.0", App.Result);
            }
        }

        [Fact]
        public void KeyInjectionReportsItsStepsAndABlankKeyNameAsksFirst()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                // Scripted callbacks replayed in order: a starting step, then a
                // finished-with-success step, which produce the two messages checked below.
                App.Memory(Neo)["device_RemoteKeyInjection"] = JArray.Parse("[{'state':'DO_READ_PSDK_DATA','returnCode':'PSDK_STARTING_RKI'},{'state':'DO_READ_PSDK_DATA','returnCode':'RETURN_CODE_RKI_DEVICE_FINISHED_SUCCESS'}]");
                app.Run("RKI Request");
                app.Answer("5");
                app.Answer("DEMO_KEY");
                // The first message appears at once; the finish message arrives later and is
                // awaited.
                Assert.Contains("RKI Successful Staring RKI Process.", App.Result);
                App.WaitFor(() => App.Result.Contains("RKI Update Finished: Success"));
                Assert.Contains("Staring RKI Process.  Please Wait....\nRKI Update Finished: Success", App.Result);
                // The third item of the recorded call is the key name typed at the second prompt.
                Assert.Equal("DEMO_KEY", (string)Calls(Neo, "device_RemoteKeyInjection").Single()[2]);
                // "_No" answers the confirmation that a blank key name brings up.
                using (var modals = new Modals("_No"))
                {
                    app.Run("RKI Request");
                    app.Answer("5");
                    app.Answer("");
                    // The only dialog opened was the confirmation question.
                    Assert.Equal(new[] { "Proceed with RKI?" }, modals.Seen);
                }
                // Declining leaves the call count at one.
                Assert.Single(Calls(Neo, "device_RemoteKeyInjection"));
                // Both symmetric commands take the key name as their single answer, and each
                // appends its own start message in turn.
                app.Run("Symmetric RKI A - DEMO", "MYKEY");
                app.Run("Symmetric RKI B - DEMO", "MYKEY");
                Assert.Contains("\nRKI Successful Staring RKI Process.  Please Wait...\n\nRKI Successful Staring PKI RKI Process.  Please Wait...", App.Result);
            }
        }

        [Fact]
        public void KeySlotsAndDukptAttributesReadBackWhatWasSet()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                app.Run("Set Keyslot DUKPT PEK");
                // "12" is refused as a slot; "3" is then accepted and read back as the PEK slot,
                // while no DEK slot exists.
                app.Answer("12");
                Assert.Contains("Invalid Entry", App.Result);
                app.Run("Set Keyslot DUKPT PEK");
                app.Answer("3");
                app.Run("Get Keyslot DUKPT PEK/DEK");
                Assert.Contains("PEK Key Slot 3\nDEK Key Slot Does Not Exist", App.Result);
                // Three answers set the AES attribute for key 2; reading key 2 back lists the
                // management, working key and usage the test expects.
                app.Run("Set DUKPT Attribute AES");
                app.Answer("2");
                app.Answer("2");
                app.Answer("1");
                app.Run("DUKPT Attribute");
                app.Answer("2");
                Assert.Contains("Get DUKPT Attribute Successful\nManagement = AES\nWorking Key = AES-128\nKey Usage = Encrypt\n", App.Result);

                // a slot or key index that is not a number is refused, and the program goes on
                app.Run("Set Data Key Slot", "one");
                Assert.EndsWith("Invalid slot specified.  \n", App.Result);
                app.Run("Set PIN Key Slot", "two");
                Assert.EndsWith("Invalid slot specified.  \n", App.Result);
                // Both a slot and an index are asked for; a non-numeric index alone is enough to
                // refuse.
                app.Run("Single Key Slot Info", "1", "first");
                Assert.EndsWith("Invalid index or slot specified.  \n", App.Result);
            }
        }

        [Fact]
        public void ConfigFileIsWrittenThenVerified()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                string cfg = MakeFile("config.json", System.Text.Encoding.UTF8.GetBytes("{\"Settings\":{\"Beep\":1}}"));
                // Answers in order: the open dialog of Set Config From File, its message box, then
                // the same two for Verify Device Config.
                using (var modals = new Modals(cfg, "_Ok", cfg, "_Ok"))
                {
                    app.Run("Set Config From File");
                    Assert.Contains("ViVOconfig Success", App.Result);
                    // The message box comes after the command returns, so the test waits for the
                    // second recorded title.
                    App.WaitFor(() => modals.Seen.Count == 2);
                    app.Run("Verify Device Config");
                    App.WaitFor(() => modals.Seen.Count == 4);
                    // Indexes 1 and 3 are the message box titles; 0 and 2 are the file dialogs.
                    Assert.Equal("Write Success", modals.Seen[1]);
                    Assert.Equal("Verify Success", modals.Seen[3]);
                }
                // The log shows one write operation followed by one verify operation.
                Assert.Equal(new[] { "VC_OPERATION_WRITE", "VC_OPERATION_VERIFY" }, Calls(Neo, "device_sendConfiguration").Select(c => (string)c[1]));
            }
        }

        [Fact]
        public void ReadDeviceConfigPassesTheKeepRulesAndSavesWhatItRead()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                // Configuration text the simulated reader returns; the saved file must match it
                // exactly.
                App.Memory(Neo)["device_Configuration"] = "{\"Settings\":{\"Beep\":1}}";
                app.Select("Read Device Config");
                Controls.cbFinalizeHID.Checked = true;
                Controls.cbImageFolder.Checked = true;
                Controls.tbImages.Text = "imgs";
                // An empty made file is used only to get a fresh folder, in which read.json is
                // placed.
                string saved = Path.Combine(Path.GetDirectoryName(MakeFile("x", new byte[0])), "read.json");
                // "_Yes" answers the Read Success message box, and the save dialog then gets the
                // path.
                using (var modals = new Modals("_Yes", saved))
                {
                    app.Run("Read Device Config");
                    Assert.Contains("Start Read Success", App.Result);
                    App.WaitFor(() => File.Exists(saved));
                    Assert.Equal("Read Success", modals.Seen[0]);
                }
                Assert.Equal("{\"Settings\":{\"Beep\":1}}", File.ReadAllText(saved));
                JToken rules = Calls(Neo, "device_readConfigurationToMemory").Single()[2];
                Assert.Equal("true", (string)rules["FinalizeInHIDMode"]);
                Assert.Equal("imgs", (string)rules["loadImages"]);

                // nothing checked: the last read's rules are not sent again
                Controls.cbFinalizeHID.Checked = Controls.cbImageFolder.Checked = false;
                // "_No" declines the offer to save, so no save dialog follows; the wait ends once
                // that answer is used.
                using (var modals = new Modals("_No"))
                {
                    app.Run("Read Device Config");
                    App.WaitFor(() => modals.Left == 0);
                }
                // The second call's rules item is JSON null.
                Assert.Equal(JTokenType.Null, Calls(Neo, "device_readConfigurationToMemory")[1][2].Type);
            }
        }

        [Fact]
        public void NeoCommandSendsThePanelsBytesAndPrintsTheReplyInHexAndAscii()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                // Key format is the command and subcommand joined ("29" and "01" give 2901), then
                // the data. The stored reply 48692E is expected to print as "Hi.".
                App.Memory(Neo)["VivoCommand:2901:0102"] = "48692E";
                app.Select("Send NEO Command");
                // A one-digit command is refused with Invalid Parameters before anything is sent.
                Controls.tbp2cmd.Text = "2";
                app.Run("Send NEO Command");
                Assert.Contains("Invalid Parameters", App.Result);
                Controls.tbp2cmd.Text = "29";
                Controls.tbp2sub.Text = "01";
                Controls.tbp2data.Text = "0102";
                app.Run("Send NEO Command");
                Assert.Contains("Send P2 Command successful:48692E\nASCII: Hi.", App.Result);
                // Set then Get shows the stored merchant record being read back as the hex the
                // test expects.
                app.Run("Set Merchant Record");
                app.Run("Get Merchant Record");
                Assert.Contains("Get Merchant Record successfully:\n01706173732E6578616D706C652E6D65726368616E74", App.Result);
            }
        }

        [Fact]
        public void DataCommandSendsTheCleanedInputAndPollingWaitsForTheReader()
        {
            using (var app = OtherReaders())
            {
                app.Pick("SECUREMAG_C3003");
                var memory = App.Memory(App.Ident);
                // The panel's spaced hex "78 46 30" must reach the reader as 784630, or no reply
                // would match this key.
                memory["DataCommand:784630"] = "4F4B01";
                // ASCII "AB" is sent as its hex bytes 41 and 42, giving the key 4142.
                memory["DataCommand:4142"] = "3F";
                app.Select("Send Data Command");
                Controls.tbCommand.Text = "78 46 30";
                app.Run("Send Data Command");
                Assert.Contains("Send Command Response HEX: 4F4B01\nSend Command Response ASCII: OK?", App.Result);
                Controls.tbCommandAscii.Text = "AB";
                // The hex field still holds "78 46 30", yet the test expects the reply stored for
                // "AB", so a non-empty ASCII field is what gets sent.
                app.Run("Send Data Command");
                Assert.Contains("Send Command Response HEX: 3F", App.Result);

                // a reader with nothing to say answers when the timeout runs out
                Controls.tbCommandAscii.Text = "";
                // Nothing is stored for 7899, so the reader stays silent until the 300 ms timeout
                // runs out and an error code is printed.
                Controls.tbCommand.Text = "7899";
                Controls.tbTimout.Text = "300";
                DateTime start = DateTime.Now;
                app.Run("Send Data Command");
                Assert.True(DateTime.Now - start >= TimeSpan.FromMilliseconds(300));
                Assert.Contains("Send Command Fail Error Code: 0x", App.Result);
                // An empty timeout is refused before sending.
                Controls.tbTimout.Text = "";
                app.Run("Send Data Command");
                Assert.EndsWith("Invalid Timeout\n", App.Result);

                // The polling command's key; the test waits for the captured reply and for the
                // button label to return to "Start Polling Data".
                memory["DataCommand:510130"] = "06";
                app.Run("Start Polling Data");
                App.WaitFor(() => App.Result.Contains("Captured Polling Data: 06"));
                App.WaitFor(() => App.Labels().Contains("Start Polling Data"));
                // One call for the polling command shows that polling sent it once.
                Assert.Single(Calls(App.Ident, "DataCommand:510130"));
            }
        }
    }
}
