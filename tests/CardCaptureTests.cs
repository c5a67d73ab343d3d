/*
 * Drives the demo window against two simulated readers, a SREDKey2 pad and an Augusta, whose
 * memory is seeded from the Readers JSON so that each command finds a stored reply. Each test
 * opens the window through App.With and picks the pad. It then runs commands by their tree labels,
 * answers their dialogs, and checks the text printed in the picked reader's result pane or what
 * the reader's memory holds. Swipes and PIN entry are reported later through the callback, so
 * tests wait on the result text with WaitFor or let time pass with Pump. The reader's delayMs
 * entry sets how long a started capture waits before its first report, which lets a cancel land
 * first.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Terminal.Gui;
using USDKDemo;
using Xunit;

namespace SDKuDemoTerminal.Tests
{
    /// <summary>
    /// Card capture jobs on a SREDKey2 (MSR and PIN pad) beside the shipped Augusta:
    /// the reader's memory holds a card, a buffered swipe, a keyed entry and a PIN entry.
    /// </summary>
    public class CardCaptureTests
    {
        /// <summary>
        /// Ident of the SREDKey2 in Readers. Open picks this reader, and Memory reads its entries.
        /// </summary>
        const string Pad = "SREDKEY2_C3003";

        /// <summary>
        /// The pad's memory holds a swipe record under "card", which a started swipe uses when
        /// nothing is stored under its own member name. It also holds replies keyed by member name
        /// for the buffered MSR read, the keyed entry, the PIN block and the key input. The Augusta
        /// starts with empty memory, so anything read from it must first be set.
        /// </summary>
        const string Readers = @"[
 { ""ident"": ""SREDKEY2_C3003"", ""type"": ""IDT_DEVICE_SREDKEY2"", ""connectionInfo"": { ""Gen"": 0 }, ""memory"": {
   ""card"": { ""Event"": ""CARD_SWIPED"", ""captureEncryptType"": ""CAPTURE_ENCRYPT_TYPE_TDES"", ""device_RSN"": ""SK2C3003"",
     ""msr_track1"": ""%B4761739001010010^VISA TEST/CARD^2512101000000000000?"", ""msr_track1Length"": 54,
     ""msr_track2"": "";4761739001010010=25121010000000000000?"", ""msr_track2Length"": 39,
     ""msr_encTrack2"": ""1122334455667788"", ""msr_KSN"": ""FFFF9876543210E00001"" },
   ""msr_MSRData"": { ""Event"": ""EVENT_TRANSACTION_DATA_EMV_DATA"", ""emv_resultCode"": ""EMV_RESULT_CODE_MSR_SWIPE_CAPTURED"",
     ""msr_track2"": "";4761739001010010=25121010000000000000?"", ""msr_track2Length"": 39 },
   ""msr_startKeyedTransaction"": { ""Event"": ""CARD_SWIPED"", ""captured_KSN"": ""FFFF9876543210E00003"", ""captured_PAN"": ""A1B2C3D4"", ""captured_lastPANDigits"": ""0010"" },
   ""pin_getEncryptedPIN"": { ""Event"": ""EVENT_TRANSACTION_PIN_DATA"", ""pin_KSN"": ""FFFF9876543210E00002"", ""pin_pinblock"": ""8F3A2B1C4D5E6F70"" },
   ""pin_promptForInput_ext"": { ""Event"": ""EVENT_TRANSACTION_PIN_DATA"", ""pin_KeyEntry"": ""42"" } } },
 { ""ident"": ""AUGUSTA_B2002"", ""type"": ""IDT_DEVICE_AUGUSTA"", ""connectionInfo"": { ""pid"": 14368 }, ""memory"": {} } ]";

        /// <summary>The window with the SREDKey2 picked.</summary>
        static App Open()
        {
            // With writes the readers to a temporary file, builds the window from it and waits
            // until both readers are listed, so Pick can find the pad by its index.
            var app = App.With(Readers);
            app.Pick(Pad);
            return app;
        }

        /// <summary>Presses Execute Command for the command whose panel is shown.</summary>
        static void Execute(App app)
        {
            App.Click(app.Form, "Execute Command");
        }

        /// <summary>
        /// Takes the reader's lock, which the simulator also holds while it changes memory, and
        /// returns a deep copy so the snapshot cannot change while the test inspects it. Gives null
        /// when the subject was never stored.
        /// </summary>
        static JToken Memory(string subject)
        {
            lock (IDTechSDK.Sim.Find(Pad))
            {
                return App.Memory(Pad)[subject]?.DeepClone();
            }
        }

        [Fact]
        public void SwipeAndKeyedEntryPrintWhatTheReaderCaptured()
        {
            using (var app = Open())
            {
                // Nothing is stored under the swipe member, so the reply comes from the "card"
                // record after the default 100 ms first wait. WaitFor pumps the main loop until
                // the printed card data appears.
                app.Run("Start Swipe Transaction");
                App.WaitFor(() => App.Result.Contains("Key Mgmt"));
                Assert.Contains("Start Swipe Transaction Successful", App.Result);
                Assert.Contains("Track 1: %B4761739001010010^VISA TEST/CARD^2512101000000000000?\nTrack 2: ;4761739001010010=25121010000000000000?\n"
                    + "Track 2 Encrypted: 1122334455667788\nKSN: FFFF9876543210E00001\nEncryption Type: TDES", App.Result);

                app.Select("Start Keyed Transaction");
                Controls.keyedZip.Checked = true;
                Execute(app);
                App.WaitFor(() => App.Result.Contains("Man. Captured KSN"));
                Assert.Contains("Man. Captured KSN: FFFF9876543210E00003\nMan. Captured Encrypted PAN: A1B2C3D4\nPAN Last Digits: 0010", App.Result);
                // Last picks the newest call of that member, since the log keeps up to 200 calls
                // of every kind. The logged values are the arguments the program passed with
                // keyedZip checked.
                Assert.Equal("[\"msr_startKeyedTransaction\",60,true,false,false,false]", Memory("log").Last(e => (string)e[0] == "msr_startKeyedTransaction").ToString(Newtonsoft.Json.Formatting.None));

                // after an AES swipe the PIN block type offered is the AES one
                lock (IDTechSDK.Sim.Find(Pad))
                {
                    // Changed under the reader's lock because a pending capture task reads memory
                    // under that lock. The next swipe then reports AES, and the PIN block dialog
                    // opens with "4" already filled in.
                    App.Memory(Pad)["card"]["captureEncryptType"] = "CAPTURE_ENCRYPT_TYPE_AES";
                }
                app.Run("Start Swipe Transaction");
                App.WaitFor(() => App.Result.Contains("Encryption Type: AES"));
                app.Run("Get Encrypted PIN");
                Assert.Equal("4", SDKDemoTerminalApp.UICatalogTopLevel.dialogText.Text.ToString());
                app.Answer("", false);
            }
        }

        [Fact]
        public void CancelAndTurnOffStopAPendingSwipeAndTheReadersTimeoutIsShown()
        {
            using (var app = Open())
            {
                // A 600 ms first wait keeps the swipe pending long enough for the cancel to stop
                // it. Pump(900) then runs past that wait, so any track data printed would mean the
                // swipe was not stopped.
                App.Memory(Pad)["delayMs"] = 600;
                app.Run("Start Swipe Transaction");
                app.Run("Cancel Swipe Transaction");
                app.Run("Turn On MSR");
                app.Run("Turn Off MSR");
                App.Pump(900);
                Assert.Contains("Cancel Transaction Successful", App.Result);
                Assert.Contains("MSR Turned On successfully; Ready to swipe\nMSR Turned Off successfully", App.Result);
                Assert.DoesNotContain("Track", App.Result);

                App.Memory(Pad)["delayMs"] = 10;
                // An entry named after the swipe member takes precedence over "card", so this
                // swipe reports only a timeout state and no card record. The 10 ms first wait
                // makes that report arrive quickly.
                App.Memory(Pad)["msr_startSwipeTransaction"] = JObject.Parse("{ \"state\": \"WAITING_TIMEOUT\" }");
                app.Run("Start Swipe Transaction");
                App.WaitFor(() => App.Result.Contains("Waiting For Data Timeout"));
                Assert.DoesNotContain("Track", App.Result);
            }
        }

        [Fact]
        public void BufferedSwipeIsReadUntilClearedAndTheFunctionStatusFollowsTheMode()
        {
            using (var app = Open())
            {
                // Reads the seeded msr_MSRData entry, which is already stored, so the command
                // needs no wait.
                app.Run("Get MSR Data");
                Assert.Contains("Get MSR Data Successful\nTrack 2: ;4761739001010010=25121010000000000000?", App.Result);
                Assert.Contains("Key Mgmt: 0\nEMV RESULT: EMV_RESULT_CODE_MSR_SWIPE_CAPTURED", App.Result);
                app.Run("Clear MSR Data");
                app.Run("Get MSR Data");
                // Clearing deletes the stored buffer, so the same read now fails and the error
                // code is printed.
                Assert.Contains("Get MSR Data failed Error Code: 0x3C", App.Result);

                app.Run("Enable MSR");
                app.Select("Enter Buffer Mode");
                // The notification box is read when Execute runs, and the status read below
                // reports it back as "with Notification".
                Controls.checkBoxMSR_Notification.Checked = true;
                Execute(app);
                app.Run("MSR Function Status");
                Assert.Contains("MSR Reader Enabled Buffer Mode  with Notification.", App.Result);
                app.Run("Turn On MSR");
                // Turning the MSR on in buffer mode starts a capture that is answered by the
                // "card" record. Once its KSN is printed, the buffered read returns that card,
                // serial number included, in place of the cleared entry.
                App.WaitFor(() => App.Result.Contains("KSN: FFFF9876543210E00001"));
                app.Run("Get MSR Data");
                Assert.Contains("Get MSR Data Successful\nSerial Number: SK2C3003\nTrack 1: %B4761739001010010", App.Result);
                app.Run("Disable MSR");
                app.Run("MSR Function Status");
                Assert.Contains("MSR Disable successfully\nMSR Reader Disabled.", App.Result);
            }
        }

        [Fact]
        public void MsrOptionsReadBackAsSet()
        {
            using (var app = Open())
            {
                app.Select("Set Swipe Force Enc.");
                // Tracks 1 and 3 are on while 2 and option 0 are off, so the read-back shows that
                // each flag is kept in its own position.
                Controls.cbT1.Checked = true;
                Controls.cbT2.Checked = false;
                Controls.cbT3.Checked = true;
                Controls.cbT30.Checked = false;
                Execute(app);
                app.Run("Get Swipe Force Enc.");
                Assert.Contains("Track 1 Swipe Force Encryption: ON\nTrack 2 Swipe Force Encryption: OFF\nTrack 3 Swipe Force Encryption: ON\nTrack 3 Option 0 Swipe Force Encryption: OFF", App.Result);

                app.Select("Set MSR Setting");
                Controls.textBoxFunctionID.Text = "11";
                Controls.textBoxMSRSetting.Text = "0102";
                Controls.cbMulti.Checked = true;
                Execute(app);
                app.Run("Get MSR Setting");
                Assert.Contains("Get MSR Setting 0102", App.Result);
                // With the function ID emptied, both the set and the get print Invalid Data, so
                // the pane ends with two such lines.
                Controls.textBoxFunctionID.Text = "";
                app.Run("Set MSR Setting");
                app.Run("Get MSR Setting");
                Assert.EndsWith("Invalid Data\nInvalid Data\n", App.Result);
                app.Select("Set MSR Terminal Data");
                Controls.tbCRLList.Text = "DFEC090101DFEC0A0102";
                Execute(app);
                // The extra argument answers the get's tag dialog, and only the DFEC09 TLV of the
                // two stored is printed.
                app.Run("Get MSR Terminal Data", "DFEC09");
                Assert.Contains("TLV:   \nDFEC090101  \n", App.Result);

                app.Run("Swipe Encryption AES");
                app.Run("Get Swipe Encryption");
                app.Run("Mask Expiration");
                app.Run("Get Expiration Mask");
                app.Run("Set Swipe Output Type Enhanced");
                app.Run("Get Swipe Output Type");
                // No manual output type was ever set, so this get fails right after the Enhanced
                // Swipe line that the previous get printed.
                app.Run("Get Manual Output Type");
                Assert.Contains("Swipe Encryption for MSR: AES", App.Result);
                Assert.Contains("Expiration Masking: Masked", App.Result);
                Assert.Contains("Enhanced Output Type: Swipe\nGet Output Type Failed Error Code: 0x3C", App.Result);
                app.Run("Get Tracks");
                Assert.Contains("Get Track failed Error Code: 0x3C", App.Result);
                // A clear digit count that is not a number is refused with the program's own
                // message.
                app.Run("Set PAN Clear Digits", "x");
                Assert.EndsWith("Invalid Clear Pan Digits\n", App.Result);

                // The Augusta's memory starts empty, but a setter only stores a value, so it
                // succeeds there too. This shows the command follows the newly picked reader.
                app.Pick("AUGUSTA_B2002");
                app.Run("Set Enc. Control");
                Assert.Contains("Set Encryption Control successfully", App.Result);
            }
        }

        [Fact]
        public void MaskingTakesAllFiveAnswersAndRefusesBadValues()
        {
            using (var app = Open())
            {
                // Nothing is stored under the masking subject yet, so the get fails.
                app.Run("Get Masking");
                Assert.Contains("Get Masking Options Error Code: 0x3C", App.Result);

                // Each set walks through up to five dialogs. A refused answer ends the walk, so
                // after "9", and again after "262", the next Run starts a fresh set.
                app.Run("Set Masking");
                app.Answer("9");
                Assert.Contains("Invalid PrePan Value", App.Result);
                app.Run("Set Masking");
                app.Answer("262");
                Assert.EndsWith("Invalid PrePan Value\nInvalid PrePan Value\n", App.Result);
                app.Run("Set Masking");
                app.Answer("2");
                app.Answer("3");
                // The first two answers pass and the third is refused. config_Masking staying
                // absent shows that nothing was stored.
                app.Answer("10");
                Assert.Contains("Invalid Masking Value", App.Result);
                Assert.Null(Memory("config_Masking"));

                app.Run("Set Masking");
                // The five answers in order: PrePAN, PostPAN, ASCII masking, byte masking and
                // expiration masking, as the read-back lines below name them.
                foreach (string answer in new[] { "2", "3", "23", "0B", "YES" })
                {
                    app.Answer(answer);
                }
                app.Run("Get Masking");
                Assert.Contains("PrePAN = 2\nPostPAN = 3\nASCII Masking = 23\nByte Masking = 0B\nExpiration Masking = TRUE", App.Result);
            }
        }

        [Fact]
        public void WhiteListsReadBackAndClearOnlyWhenConfirmed()
        {
            using (var app = Open())
            {
                app.Select("Set White List");
                Controls.whiteListtb.Text = "476173";
                Controls.mactb.Text = "A1A2A3A4";
                Execute(app);
                app.Run("Get White List");
                Assert.Contains("Set MSR White List  Successful\nGet MSR White List 476173\n", App.Result);

                // The label with a trailing space is a separate command, since Select matches
                // labels exactly. This one takes TLV text from a dialog and prints No Data
                // Provided when that dialog is cancelled.
                app.Run("Set White List ");
                app.Answer("", false);
                Assert.Contains("No Data Provided.", App.Result);
                app.Run("Set White List ");
                app.Answer("DFEE3B03123456");
                app.Run("Get White List ");
                Assert.Contains("get White List Executed Successful.  \nDFEE3B  :  123456", App.Result);

                foreach (string button in new[] { "_No", "_Yes" })
                {
                    // Clear White List opens a Yes/No dialog that runs its own loop, so this
                    // Iteration handler presses the button from inside that loop. It is removed
                    // after each run so that the next pass answers with the other button.
                    Action answer = () =>
                    {
                        if (Application.Current is Dialog d)
                            App.Click(d, button);
                    };
                    Application.Iteration += answer;
                    app.Run("Clear White List");
                    Application.Iteration -= answer;
                    // With No the stored list stays in memory; with Yes it is deleted.
                    Assert.Equal(button == "_No", Memory("config_WhiteList") != null);
                }
                // This get fails because the Yes pass removed the list.
                app.Run("Get White List ");
                Assert.Contains("Clear White List Success", App.Result);
                Assert.Contains("Get White List Error Code: 0x3C", App.Result);
            }
        }

        [Fact]
        public void PinAndKeyEntryPrintWhatThePadCaptured()
        {
            using (var app = Open())
            {
                // This PIN command, with a trailing space, asks for the block type and then the
                // PAN in two dialogs. The reply stored under pin_getEncryptedPIN arrives after the
                // default 100 ms wait.
                app.Run("Get Encrypted PIN ");
                app.Answer("AES");
                app.Answer("4761739001010010");
                App.WaitFor(() => App.Result.Contains("PINBLOCK"));
                Assert.Contains("Enter Pin Executed Successful", App.Result);
                Assert.Contains("PIN Data received:\nKSN: FFFF9876543210E00002\nPINBLOCK: 8F3A2B1C4D5E6F70", App.Result);
                // The newest log entry holds the block type value, the PAN, the prompt text, a 30
                // and a true that the program passed with the request.
                Assert.Equal("[\"pin_getEncryptedPIN\",1,\"4761739001010010\",\"Enter PIN\",30,true]", Memory("log").Last().ToString(Newtonsoft.Json.Formatting.None));

                app.Run("Prompt Key Input");
                // The printed key entry is the stored 42, not the typed 45, because the reader's
                // reply comes from memory.
                app.Answer("45");
                App.WaitFor(() => App.Result.Contains("Key Entry: 42"));
            }
        }

        [Fact]
        public void PinPadCancelFailureAndDebitCreditPrompt()
        {
            using (var app = Open())
            {
                app.Run("Get Encrypted PIN ");
                app.Answer("TDES");
                // Cancelling the PAN dialog ends the command, and the log below shows that no PIN
                // request reached the reader.
                app.Answer("", false);
                Assert.Contains("No PAN specified.", App.Result);
                // The log may not exist yet, hence the empty-text default.
                Assert.DoesNotContain("pin_getEncryptedPIN", Memory("log")?.ToString() ?? "");

                // As with the swipe, the long first wait lets Cancel PIN Entry stop the pending
                // capture before any PIN block could be printed.
                App.Memory(Pad)["delayMs"] = 600;
                app.Run("Get Encrypted PIN ");
                app.Answer("TDES");
                app.Answer("4111111111111111");
                app.Run("Cancel PIN Entry");
                App.Pump(900);
                Assert.DoesNotContain("PINBLOCK", App.Result);

                App.Memory(Pad)["delayMs"] = 10;
                // A stored failure state with data 01 is printed as a key pad cancel.
                App.Memory(Pad)["pin_getEncryptedPIN"] = JObject.Parse("{ \"state\": \"FAILURE_PIN_CAPTURE\", \"data\": \"01\" }");
                app.Run("Get Encrypted PIN ");
                app.Answer("TDES");
                app.Answer("4111111111111111");
                App.WaitFor(() => App.Result.Contains("Pin Capture Failed:\n Key Pad Cancel"));

                // Data 01 in a CREDIT_DEBIT report prints as a debit choice. The log shows the
                // currency sign, the typed amount and a 20 passed with the prompt.
                App.Memory(Pad)["pin_promptCreditDebit"] = JObject.Parse("{ \"state\": \"CREDIT_DEBIT\", \"data\": \"01\" }");
                app.Run("Prompt Debit/Credit");
                app.Answer("12.50");
                App.WaitFor(() => App.Result.Contains("DEBIT SELECTED"));
                Assert.Equal("[\"pin_promptCreditDebit\",\"$\",\"12.50\",20]", Memory("log").Last().ToString(Newtonsoft.Json.Formatting.None));

                // a PIN block type or a PIN length that is not a number is refused, and the program goes on
                app.Run("Get Encrypted PIN", "ISO0");
                // The label without a trailing space is the other PIN command. Its dialog takes
                // the block type, and ISO0, not being a number, is refused.
                Assert.EndsWith("Invalid PIN Block specified.  \n", App.Result);
                app.Select("Capture PIN Extended");
                Controls.pinMin.Text = "";
                app.Run("Capture PIN Extended");
                Assert.EndsWith("Invalid PIN Length specified.  \n", App.Result);
                // The last logged call is still the debit/credit prompt, so neither refused input
                // made a call to the reader.
                Assert.Equal("pin_promptCreditDebit", (string)Memory("log").Last()[0]);
            }
        }
    }
}
