/*
 * Tests run payment commands on simulated readers and check the text each command adds to the
 * reader's tab. Run records the tab's length before a command and returns only what was appended,
 * so assertions see one command's output even when earlier output contains the same words. Trans
 * resets the transaction panel's amounts, tag fields and auto-complete boxes before a start. Tests
 * also seed reader memory with scripted card events and replies keyed by SDK member names, then
 * read the "log" to confirm calls. Labels that differ only by trailing spaces name separate
 * commands, and tests run each twin with its own data.
 */
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Terminal.Gui;
using USDKDemo;
using Xunit;

namespace SDKuDemoTerminal.Tests
{
    /// <summary>
    /// Payment jobs: contact EMV and contactless transactions, ICC/APDU, AIDs, CAPKs, terminal data,
    /// CRLs and exceptions, configuration groups, run from the Commands tree against the stand-in readers.
    /// </summary>
    public class PaymentJobsTests
    {
        /// <summary>
        /// Neo is used for contactless and data-store commands; Aug for contact EMV and ICC
        /// commands.
        /// </summary>
        const string Neo = "VP6300_A1001", Aug = "AUGUSTA_B2002";

        /// <summary>Runs a command, answers its dialogs, and returns what it added to the reader's tab.</summary>
        static string Run(App app, string label, params string[] answers)
        {
            int before = App.Result.Length;
            app.Run(label, answers);
            // Math.Min keeps Substring in range if the tab text became shorter than it was before
            // the command.
            return App.Result.Substring(Math.Min(before, App.Result.Length));
        }

        static int Count(string text, string part)
        {
            // Regex.Escape makes characters such as "." and "(" count literally; matches are
            // counted without overlap.
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        /// <summary>
        /// Both the contact and contactless amount fields get the same value, and the chained
        /// assignment clears all four tag fields. No Host is unchecked so a host response is
        /// expected.
        /// </summary>
        static void Trans(string amount, bool autoComplete, bool autoCompleteCtls)
        {
            Controls.tbAmount.Text = amount;
            Controls.ctlsAmt.Text = amount;
            Controls.tbAdditionalTags.Text = Controls.ctlsTags.Text = Controls.tbAuthenticate.Text = Controls.tbComplete.Text = "";
            Controls.cbAutoComplete.Checked = autoComplete;
            Controls.cbAutoCompleteCtls.Checked = autoCompleteCtls;
            Controls.cbNoHost.Checked = false;
        }

        [Fact]
        public void EmvOnlineRequestAutoCompletesWithTheHostResponse()
        {
            using (var app = new App())
            {
                app.Pick(Aug);
                JObject memory = App.Memory(Aug);
                // Card event with an online request; the completion reply is what the reader
                // returns once the host response is sent.
                memory["card"] = JObject.Parse("{'Event':'EVENT_TRANSACTION_DATA_EMV_DATA','emv_resultCode':'EMV_ONLINE_REQUEST','emv_unencryptedTags':'9F0206000000001000'}");
                memory["emv_completeTransaction"] = JObject.Parse("{'Event':'EVENT_TRANSACTION_DATA_EMV_DATA','emv_resultCode':'EMV_RESULT_CODE_APPROVED'}");
                app.Select("Start EMV Trans");
                Trans("1.00", true, false);
                // The host response code; the test looks for it as the third item of the
                // emv_completeTransaction log entry.
                Controls.responseCode8A.Text = "3035";
                Assert.Contains("Start EMV Successful", Run(app, "Start EMV Trans"));
                // The online request must trigger auto complete without any further command; the
                // test waits for the final result.
                App.WaitFor(() => App.Result.Contains("EMV_RESULT_CODE_DECLINED"));
                Assert.Contains("cardData.emv_resultCode = EMV_ONLINE_REQUEST\nGo Online Detected\nAuto Complete Detected", App.Result);
                Assert.Contains("Online request. Auto Complete EMV Transaction.", App.Result);
                Assert.Contains(memory["log"], e => (string)e[0] == "emv_completeTransaction" && (string)e[2] == "3035");
                Controls.cbAutoComplete.Checked = false;
                app.Select("Retrieve Tags");
                Controls.tbRetrieveTags.Text = "9F02";
                // The retrieved amount 000000000100 follows the 1.00 typed into the panel, not the
                // tag value in the card script.
                Assert.Contains("Unencrypted Tags: \n9F0206000000000100\n", Run(app, "Retrieve Tags"));
            }
        }

        [Fact]
        public void EmvAuthenticateCompleteAndCancelActOnTheStartedTransaction()
        {
            using (var app = new App())
            {
                app.Pick(Aug);
                JObject memory = App.Memory(Aug);
                memory["card"] = JObject.Parse("{'Event':'EVENT_TRANSACTION_DATA_EMV_DATA','emv_resultCode':'EMV_RESULT_CODE_AUTHENTICATE_TRANSACTION'}");
                memory["emv_authenticateTransaction"] = JObject.Parse("{'Event':'EVENT_TRANSACTION_DATA_EMV_DATA','emv_resultCode':'EMV_ONLINE_REQUEST'}");
                memory["emv_completeTransaction"] = JObject.Parse("{'Event':'EVENT_TRANSACTION_DATA_EMV_DATA','emv_resultCode':'EMV_RESULT_CODE_DECLINED'}");
                app.Select("Start EMV Trans");
                // "abc" is refused as an amount before anything starts; "2.50" then starts the
                // transaction.
                Trans("abc", false, false);
                Assert.Contains("Invalid amount", Run(app, "Start EMV Trans"));
                Controls.tbAmount.Text = "2.50";
                Run(app, "Start EMV Trans");
                App.WaitFor(() => App.Result.Contains("emv_resultCode = EMV_RESULT_CODE_AUTHENTICATE_TRANSACTION"));
                Assert.Contains("Authenticate EMV Successful", Run(app, "Authenticate EMV Trans"));
                App.WaitFor(() => App.Result.Contains("Go Online Detected"));
                // With auto complete off, Go Online is reported but completion waits for the
                // Complete command.
                Assert.DoesNotContain("Auto Complete", App.Result);
                Assert.Contains("Complete EMV Command Accepted", Run(app, "Complete EMV Trans"));
                App.WaitFor(() => App.Result.Contains("emv_resultCode = EMV_RESULT_CODE_DECLINED"));

                // A cancel before the card answers: its result never comes.
                memory["delayMs"] = 300;
                // Counting occurrences before and after shows whether a late result slipped in.
                int found = Count(App.Result, "Transaction Data Found");
                Run(app, "Start EMV Trans");
                Assert.Contains("Cancel Transaction Successful", Run(app, "Cancel EMV Trans"));
                // Pumping for 600 ms, twice the delay, gives a late result time to appear if it
                // was not cancelled.
                App.Pump(600);
                Assert.Equal(found, Count(App.Result, "Transaction Data Found"));
            }
        }

        [Fact]
        public void ContactlessTapAutoCompletesOnline()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                app.Select("Start CTLS Trans");
                // Only contactless auto complete is on, so the tap goes online and completes by
                // itself.
                Trans("1.00", false, true);
                Assert.Contains("Start CTLS Successful", Run(app, "Start CTLS Trans"));
                App.WaitFor(() => App.Result.Contains("ApproveOnline successful"));
                Assert.Contains("emv_resultCode = EMV_RESULT_CODE_APPROVED", App.Result);
                // The amount 1.00 appears as 000000000100, with a zero other-amount.
                Assert.Contains("9F02: 000000000100\n9F03: 000000000000\n", App.Result);
                Assert.Contains(App.Memory(Neo)["log"], e => (string)e[0] == "ctls_updateBalance");
                App.Pump(2200);
                Controls.cbAutoCompleteCtls.Checked = false;
                Assert.Contains("Display Online Result Not OK Successful", Run(app, "Online Auth Result Not OK"));
                app.Select("Activate Transaction");
                // Activation takes its amount from this TLV, and the later tag dump shows it as
                // 000000000250.
                Controls.tbActivateTLV.Text = "9F0206000000000250";
                Run(app, "Activate Transaction");
                App.WaitFor(() => App.Result.Contains("9F02: 000000000250\n9F03: 000000000000\n"));
                app.Select("Retrieve Tags");
                Controls.tbRetrieveTags.Text = "9F02";
                Assert.Contains("Unencrypted Tags: \n9F0206000000000250\n", Run(app, "Retrieve Tags"));
                // Token reply pair; the test expects the first item to print as the card type line
                // and the second as the serial number.
                App.Memory(Neo)["device_ForToken"] = JArray.Parse("['01', '04A1B2C3']");
                Assert.Contains("ISO 14443 Type A, Supports 14443-4\nSerial Number: 04A1B2C3", Run(app, "Poll For Token", "30"));

                // a timeout outside 1 to 255 seconds is refused, not started or cut to a byte
                app.Select("Activate Transaction");
                Controls.tbActiveTimeout.Text = "0";
                // A zero timeout gives only the refusal line, showing nothing was started.
                Assert.Equal("Timeout must be between 1 and 255 seconds  \n", Run(app, "Activate Transaction"));
                // 300 exceeds 255, the most a byte holds, and is refused rather than cut down.
                Assert.Equal("Invalid timeout value\n", Run(app, "Poll For Token", "300"));
            }
        }

        [Fact]
        public void IccPowersOnWithTheCardsAtrAndExchangesApdus()
        {
            using (var app = new App())
            {
                app.Pick(Aug);
                // The ATR comes from the simulated card, printed before the power-on message.
                Assert.Contains("ATR:3B6800000073C84013009000\nICC Powered On successfully", Run(app, "Power On ICC"));
                app.Select("Send APDU");
                Controls.tbAPDU.Text = "00A404000E315041592E5359532E444446303100";
                // The reported length [30] matches the 60 hex digits of the reply, two digits per
                // byte.
                Assert.Contains("Exchange APDU data (length [30]):\n6F1A840E315041592E5359532E4444463031A5088801025F2D02656E9000", Run(app, "Send APDU"));
                // Removing the stored reply makes the next power-on fail with an error code.
                App.Memory(Aug).Remove("icc_powerOnICC");
                Assert.Contains("ICC Powered On failed Error Code", Run(app, "Power On ICC"));
            }
        }

        [Fact]
        public void IccSettingIsSetThenReadBack()
        {
            using (var app = new App())
            {
                app.Pick(Aug);
                app.Select("Set ICC Setting");
                // Single setting mode with a setting value and function ID; Get then returns the
                // value 31 that was set.
                Controls.cbMulti.Checked = false;
                Controls.textBoxMSRSetting.Text = "31";
                Controls.textBoxFunctionID.Text = "03";
                Assert.Contains("Set  ICC  Successful", Run(app, "Set ICC Setting"));
                app.Select("Get ICC Setting");
                Assert.Contains("Get ICC Setting 31", Run(app, "Get ICC Setting"));
                Controls.textBoxFunctionID.Text = "";
                // An empty function ID makes both Set and Get refuse with Invalid Data, adding
                // nothing else.
                Assert.Equal("Invalid Data\n", Run(app, "Set ICC Setting"));
                Assert.Equal("Invalid Data\n", Run(app, "Get ICC Setting"));
            }
        }

        [Fact]
        public void AidsAreSavedListedRetrievedAndRemoved()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                app.Select("Save AID");
                // Saving with an empty AID field fails even though the data is present.
                Controls.tbAid.Text = "";
                Controls.tbAidData.Text = "9F09020002";
                Assert.Contains("Save AID failed", Run(app, "Save AID"));
                Controls.tbAid.Text = "A0000000041010";
                Assert.Contains("Save AID Successful", Run(app, "Save AID"));
                Assert.Contains("A0000000041010", Run(app, "List AID"));
                Assert.Contains("9F09: 0002", Run(app, "Retrieve AID"));
                Run(app, "Remove AID");
                // After removal, the AID is gone from the list and retrieving it fails.
                Assert.DoesNotContain("A0000000041010", Run(app, "List AID"));
                Assert.Contains("Retrieve AID failed Error Code", Run(app, "Retrieve AID"));

                // The twin commands use data that also carries the AID and an FFE4 entry; each
                // step is checked the same way as the first set.
                Controls.tbAidData.Text = "9F0607A0000000041010FFE401009F09020002";
                Assert.Contains("Save AID Successful", Run(app, "Save AID "));
                Assert.Contains("A0000000041010", Run(app, "List AID "));
                Assert.Contains("FFE4: 00", Run(app, "Retrieve AID "));
                Run(app, "Remove AID ");
                Assert.DoesNotContain("A0000000041010", Run(app, "List AID "));
            }
        }

        [Fact]
        public void DefaultAidsAndCapksStayListed()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                // After removing every AID, listing fails until the defaults are loaded.
                Run(app, "Remove All AID");
                Assert.Contains("List AID failed", Run(app, "List AID"));
                Assert.Contains("Default AID Successful", Run(app, "Load Default AID"));
                string aids = Run(app, "List AID");
                Assert.Contains("A0000000041010", aids);
                Assert.Contains("A0000000031010", aids);

                Run(app, "Remove All CAPK");
                Assert.Contains("Load Default CAPK Successful", Run(app, "Load Default CAPK"));
                string capks = Run(app, "List CAPK");
                Assert.Contains("A000009999E1", capks);
                Assert.Contains("A000000333C1", capks);

                // The twin remove and load target the contactless store; the test expects a CTLS
                // success message.
                Run(app, "Remove All CAPK ");
                Run(app, "Load Default CAPK ");
                App.WaitFor(() => App.Result.Contains("Load Default CTLS CAPK Successful"));
                // Both lists must have the same number of line breaks, so the contactless defaults
                // match the contact ones in count.
                Assert.Equal(Count(capks, "\n") - 1, Count(Run(app, "List CAPK "), "\n") - 1);
            }
        }

        [Fact]
        public void CapksAreSavedListedRetrievedAndRemoved()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                // The first 12 hex digits, a00000002560, name this key; they show upper-cased in
                // the list.
                string key = "a000000025600101894b8df19bdc691103c3b93979f5ee28c05888a7000100019000a8ee74edef3c0dca";
                // Each pass runs the plain and the trailing-space twin, with the same checks for
                // both.
                foreach (string twin in new[] { "", " " })
                {
                    app.Select("Save CAPK" + twin);
                    // A fragment too short for a key is refused.
                    Controls.tbCAPKData.Text = "a00000";
                    Assert.Contains("Save CAPK failed", Run(app, "Save CAPK" + twin));
                    Controls.tbCAPKData.Text = key;
                    Assert.Contains("Save CAPK Successful", Run(app, "Save CAPK" + twin));
                    Assert.Contains("A00000002560", Run(app, "List CAPK" + twin));
                    Assert.Contains("Retrieve CAPK Successful:   " + key.ToUpper(), Run(app, "Retrieve CAPK" + twin, "a00000002560"));
                    // The next index, ending 61, was never saved, so retrieving it fails.
                    Assert.Contains("Retrieve CAPK failed", Run(app, "Retrieve CAPK" + twin, "a00000002561"));
                    Assert.Contains("Remove CAPK Successful", Run(app, "Remove CAPK" + twin, "a00000002560"));
                    Assert.DoesNotContain("A00000002560", Run(app, "List CAPK" + twin));
                }
            }
        }

        [Fact]
        public void TerminalDataIsSavedRetrievedAndRemoved()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                app.Select("Save Terminal Data");
                foreach (string twin in new[] { "", " ", "  " })
                {
                    // The last value differs per twin: twin lengths 0, 1 and 2 give 0024, 0124 and
                    // 0224. Each retrieve shows its own value, so the three twins keep separate
                    // data.
                    Controls.tbTerm.Text = "5F3601029F1A0201245F2A020" + twin.Length + "24";
                    Assert.Contains("Set Terminal Successful", Run(app, "Save Terminal Data" + twin));
                    Assert.Contains("5F2A: 0" + twin.Length + "24", Run(app, "Retrieve Terminal Data" + twin));
                }
                // Adding merges into the first twin's data: 9F1A is replaced by 0840, 9F40 is
                // appended, and 5F36 and 5F2A 0024 stay.
                Controls.tbTerm.Text = "9F1A0208409F40050000000001";
                Run(app, "Add Terminal Data");
                Assert.Contains("5F3601029F1A0208405F2A0200249F40050000000001", Run(app, "Retrieve Terminal Data"));
                Run(app, "Remove Terminal Data");
                Assert.Contains("Retrieve Terminal failed", Run(app, "Retrieve Terminal Data"));
                // Selecting item 1 is read back as major config 2.
                Controls.comboBoxTermConfig.SelectedItem = 1;
                Run(app, "Set Major Term Config");
                Assert.Contains("Kernel Major Config: 2", Run(app, "Get Major Term Config"));
            }
        }

        [Fact]
        public void CrlsAndExceptionsAreSavedListedAndRemoved()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                app.Select("Save CRL");
                // Sixteen hex digits are refused. Thirty-six are accepted as two records of 18
                // digits, which Get CRL Status reports as 2 records of 9 bytes each.
                Controls.tbCRLList.Text = "A000000003921234";
                Assert.Contains("Save CRL failed", Run(app, "Save CRL"));
                Controls.tbCRLList.Text = "A00000000392123456A00000000492654321";
                Assert.Contains("Save CRL Successful", Run(app, "Save CRL"));
                string list = Run(app, "List CRL");
                Assert.Contains("A00000000392123456", list);
                Assert.Contains("A00000000492654321", list);
                Assert.Contains("Number of Records: 00000002  \nSize of Record: 00000009", Run(app, "Get CRL Status"));
                // Removing one record leaves the other listed, until Remove All CRL empties the
                // list so listing fails.
                Controls.tbCRLList.Text = "A00000000392123456";
                Run(app, "Remove CRL");
                Assert.DoesNotContain("A00000000392123456", Run(app, "List CRL"));
                Run(app, "Remove All CRL");
                Assert.Contains("List CRL failed", Run(app, "List CRL"));

                // Ten hex digits are refused as an exception; 24 are accepted and listed back
                // unchanged.
                Controls.tbCRLList.Text = "0847617390";
                Assert.Contains("Save Exception failed", Run(app, "Save Exception"));
                Controls.tbCRLList.Text = "084761739001010010FF0102";
                Assert.Contains("Save Exception Successful", Run(app, "Save Exception"));
                Assert.Contains("084761739001010010FF0102", Run(app, "List Exceptions"));
                Run(app, "Remove Exception");
                Assert.Contains("List Exceptions failed", Run(app, "List Exceptions"));

                // Log status and record are seeded, so the failures after clearing show that
                // clearing removed them.
                App.Memory(Neo)["emv_TransactionLogStatus"] = "000000010000000100000020";
                App.Memory(Neo)["emv_TransactionLogRecord"] = JArray.Parse("['9F02060000000010009A03241210', 0]");
                Run(app, "Clear Transaction Log");
                Assert.Contains("Transaction Log Status failed", Run(app, "Get Transaction Log Status"));
                Assert.Contains("Transaction Log Record Status failed", Run(app, "Get Transaction Log Record"));
            }
        }

        [Fact]
        public void ConfigurationGroupsAreSavedRetrievedAndRemoved()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                app.Select("Save Configuration Group");
                // Without an FFE4 entry the group cannot be saved. With FFE40105 it is saved as
                // group 5, and FFE40100 below saves group 0.
                Controls.tbAidData.Text = "9F1A020124";
                Assert.Contains("Save Configuration Group failed", Run(app, "Save Configuration Group"));
                Controls.tbAidData.Text = "FFE401059F1A020124";
                Assert.Contains("Save Configuration Group Successful", Run(app, "Save Configuration Group"));
                Assert.Contains("9F1A: 0124", Run(app, "Get Config Group ", "5"));
                Assert.Contains("Group number : 5", Run(app, "Get All Config Groups"));
                Assert.Contains("Remove Config Group Successful", Run(app, "Remove Config Group ", "5"));
                Assert.Contains("Get Connfig Group failed", Run(app, "Get Config Group ", "5"));

                Run(app, "Save Configuration Group");
                string removed = Run(app, "Remove All Config Groups");
                // The progress message must come before the success message; the whole output is
                // shown if the check fails.
                Assert.True(removed.IndexOf("Removing All Configuration Groups...") < removed.IndexOf("Remove Configuration Groups Successful: 5"), removed);
                string left = Run(app, "Get All Config Groups");
                Assert.Contains("Group number : 0", left);
                Assert.DoesNotContain("Group number : 5", left);
                // Group 0 is saved with 9F1A 0124; after Reset Config Group 0 the test expects
                // 0840 instead.
                Controls.tbAidData.Text = "FFE401009F1A020124";
                Run(app, "Save Configuration Group");
                Assert.Contains("Reset Config Group Successful", Run(app, "Reset Config Group", "0"));
                Assert.Contains("9F1A: 0840", Run(app, "Get Config Group ", "0"));
                // Non-numeric group numbers are refused with exactly this line, for both remove
                // and reset.
                Assert.Equal("Invalid Config Group \n", Run(app, "Remove Config Group ", "five"));
                Assert.Equal("Invalid Config Group \n", Run(app, "Reset Config Group", "zero"));
            }
        }

        [Fact]
        public void PinPadCancelClearsTheLcdPane()
        {
            using (var app = new App())
            {
                app.Pick(Neo);
                // The LCD pane is given text first, so clearing it can be observed.
                app.Form.SetOutputTextLCD("ENTER PIN", Neo);
                Run(app, "PIN Pad Cancel");
                Assert.Equal("", App.Tab(Neo, "_message"));
            }
        }
    }
}
