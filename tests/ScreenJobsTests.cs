/*
 * Tests the demo terminal's line-LCD, graphic-LCD screen and object, media, demo-menu and FeliCa
 * commands against simulated readers. Each test opens the app through Open, fills panel controls,
 * and runs commands by their button names. Each test then checks one or more of three views: the
 * picked reader's memory (App.Memory), the calls logged for that reader (App.Log), and the result
 * text (App.Result). App.Result gains one or more lines per command, in run order. Some tests
 * preload App.Memory entries, which set what the reader answers to later commands.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using USDKDemo;
using Xunit;

namespace SDKuDemoTerminal.Tests
{
    /// <summary>Line LCD, graphic LCD screens and objects, media, the on-device demo menu, FeliCa.</summary>
    public class ScreenJobsTests
    {
        /// <summary>
        /// Reader identifiers; each is both the ident in the readers JSON and the key for
        /// App.Memory, App.Log and Pick.
        /// </summary>
        const string Pad = "K100_P4004", Spectrum = "SPECTRUMPRO_S5005", Vp = "VP8800_C3003";

        /// <summary>The main window with a SpectrumPro, a PIN pad and a VP8800 attached (readers file named by IDTECH_READERS).</summary>
        static App Open(string pick)
        {
            // Builds one reader entry as an anonymous object; JArray.FromObject turns its property
            // names (ident, type, connectionInfo.Gen) into JSON keys.
            Func<string, string, object> reader = (ident, type) => new { ident, type, connectionInfo = new { Gen = 3 } };
            var app = App.With(JArray.FromObject(new[] { reader(Spectrum, "IDT_DEVICE_SPECTRUMPRO"), reader(Pad, "IDT_DEVICE_K100"), reader(Vp, "IDT_DEVICE_VP8800") }).ToString());
            // Later Run calls go to the reader picked here.
            app.Pick(pick);
            return app;
        }

        [Fact]
        public void LineLcdShowsMessagesAndPromptsClearsThemAndSwitchesTheBacklight()
        {
            using (var app = Open(Pad))
            {
                Controls.tblcdLine.Text = "2";
                Controls.tbLCDPrompt.Text = "3";
                Controls.tbLCDMessage.Text = "ENTER PIN";
                app.Run("Display Message");
                app.Run("Save Prompt");
                Controls.tblcdLine.Text = "1";
                app.Run("Display Prompt");
                Assert.Equal("ENTER PIN", (string)App.Memory(Pad)["lcd_Display:1"]);
                app.Run("Clear Line #");
                Assert.Null(App.Memory(Pad)["lcd_Display:1"]);
                Assert.NotNull(App.Memory(Pad)["lcd_Display:2"]);
                app.Run("Clear All Lines");
                Assert.Null(App.Memory(Pad)["lcd_Display:2"]);
                app.Run("Enable Backlight");
                app.Run("Get Backlight Status");
                app.Run("Disable Backlight");
                app.Run("Get Backlight Status");
                // Non-numeric line and prompt values each give "Invalid Parameters", so Clear Line
                // #, Save Prompt and Display Prompt add the last three lines below.
                Controls.tblcdLine.Text = "one";
                app.Run("Clear Line #");
                Controls.tbLCDPrompt.Text = "three";
                app.Run("Save Prompt");
                app.Run("Display Prompt");
                Assert.Equal("Display Message Successful\nSave Prompt Successful\nDisplay Prompt Successful\nClear Line Number Successful\nClear Display Successful\n"
                    + "Backlight Enabled Successful\nBacklight status: ENABLED\nBacklight Disabled Successful\nBacklight status: DISABLED\nInvalid Parameters\nInvalid Parameters\nInvalid Parameters\n", App.Result);
            }
        }

        [Fact]
        public void ScreensAndObjectsAreFoundByTheirQueriesAndGoneOnceRemoved()
        {
            using (var app = Open(Vp))
            {
                app.Run("Create Screen", "main");
                // Select opens the Add Button panel so the controls set next belong to it.
                app.Select("Add Button");
                Controls.screenIDT.Text = "main";
                Controls.objectIDt.Text = "ok";
                Controls.alignmentT.Text = "0";
                Controls.xt.Text = "10";
                Controls.yt.Text = "20";
                Controls.labelt.Text = "OK";
                app.Run("Add Button");
                // Cloning copies main together with its object, so object ID 1 is then found on
                // two screens.
                app.Run("Clone Screen", "main", "copy");
                app.Run("Query Object by ID", "1");
                // The snapshot stored here holds main (with ok) and copy; Load Screen Info brings
                // it back after ok is removed from main and copy is destroyed, which is why copy
                // again reports one object.
                app.Run("Store Screen Info");
                Controls.labelt.Text = "Pay";
                app.Run("Update Label");
                // Update Label edits the stored object in place under lcd_Screens, main, objects,
                // ok.
                Assert.Equal("Pay", (string)App.Memory(Vp)["lcd_Screens"]["main"]["objects"]["ok"]["label"]);
                app.Run("Show Screen", "copy");
                app.Run("Get Active Screen");
                app.Run("Remove Object", "main", "ok");
                // ok was removed only from main, so the query counts one, on copy.
                app.Run("Query Object by Name", "ok");
                app.Run("Destroy Screen", "copy");
                app.Run("Query Screen by Name", "copy");
                app.Run("Get All Screens");
                app.Run("Load Screen Info");
                app.Run("Get All Objects on Screen", "copy");
                Assert.Equal("Create Screen Successful.  Screen ID: 1\nCreate button successful.  Assigned Screen: 1 / ID: 1\nClone Screen Successful.  Screen ID: 2\n"
                    + "Number of Object ID 1 existing: 2 \nScreens containing Object ID 1:\nScreen main\nScreen copy\nStore Screen Info Successful\nUpdate Label successful.\n"
                    + "Show Screen Successful\nGet Active Screen Successful.\nScreen Name: copy\nRemove Item Successful\nNumber of Object ok existing: 1 \nScreen copy\n"
                    + "Destroy Screen Successful.\ncopy does not exist\nNumber of Screens: 1\nScreen ID: 1  Screen Name: main\nLoad Screen Info Successful\n"
                    + "Number of objects exist on Screen copy: 1\nObject ID: 1  Object Name: ok\n", App.Result);
                app.Run("Show Screen", "main");
                app.Select("Display Text");
                Controls.widtht.Text = Controls.heightt.Text = Controls.fontidt.Text = "1";
                // The IDs in the two results are 0002 and 0003; the assertion checks only the end
                // of the result text, so earlier lines do not matter.
                app.Run("Display Text");
                app.Run("Display Button");
                Assert.EndsWith("Display text successful.  Assigned ID: 0002\nDisplay Button successful.  Assigned ID: 0003\n", App.Result);
            }
        }

        [Fact]
        public void AnObjectOnAScreenThatDoesNotExistIsRefusedAndIncompletePanelsAreNotSent()
        {
            using (var app = Open(Vp))
            {
                app.Select("Add Text");
                Controls.screenIDT.Text = "nowhere";
                Controls.objectIDt.Text = "t";
                // All numeric fields are valid, so the only failure is the missing screen: the
                // reader answers 0x3C and no entry for it is created.
                Controls.alignmentT.Text = Controls.xt.Text = Controls.yt.Text = Controls.widtht.Text = Controls.heightt.Text = Controls.fontidt.Text = "1";
                Controls.colort.Text = "FFFFFF";
                Controls.labelt.Text = "Hi";
                app.Run("Add Text");
                app.Run("Remove Object", "nowhere", "t");
                // With the LED panel incomplete, Add LED is refused as "Parameters not valid." and
                // nothing is sent.
                Controls.ledt.Text = "01";
                app.Run("Add LED");
                app.Run("Clear Screen Info");
                // Clear Screen Info removed the stored snapshot, so loading fails with 0x3C.
                app.Run("Load Screen Info");
                Assert.Equal("Create Text failed Error Code: 0x3C: No data: the reader holds nothing for this request\nRemove Item failed Error Code: 0x3C: No data: the reader holds nothing for this request\nParameters not valid.\n"
                    + "Clear Screen Info Successful\nLoad Screen Info failed Error Code: 0x3C: No data: the reader holds nothing for this request\n", App.Result);
                Assert.Null(App.Memory(Vp)["lcd_Screens"]["nowhere"]);
            }
        }

        [Fact]
        public void LinkMessageIdAsksForTheScreenNameBeforeItLinks()
        {
            using (var app = Open(Vp))
            {
                // Only the message id is given, so the form opens a dialog for the screen name;
                // until it is answered, no link call reaches the reader.
                app.Run("Link MessageID to Screen", "5");
                Assert.Equal("Link MessageID to Screen", app.Form.dialogCommand);
                Assert.DoesNotContain("lcd_linkUIWithTransactionMessageId", App.Memory(Vp).ToString());
                app.Answer("main");
                Assert.Equal("Set Message ID Success\n", App.Result);
                // The logged call carries the id as a number and the name as a string.
                Assert.Contains("[\"lcd_linkUIWithTransactionMessageId\",5,\"main\"]", App.Log(Vp));
            }
        }

        [Fact]
        public void MediaCommandsReachTheReaderWithTheUsersValuesAndItsEventsArePrinted()
        {
            using (var app = Open(Vp))
            {
                // Preloaded reader events: when the matching command runs, the reader reports
                // these states with their hex data.
                App.Memory(Vp)["lcd_captureSignature"] = JObject.FromObject(new { state = "SIGNATURE", data = "424D00" });
                App.Memory(Vp)["lcd_startCameraCapture"] = JObject.FromObject(new { state = "CAMERA_EVENT_EVENT", data = "414243" });
                app.Run("Display Image", "logo.png");
                app.Run("Set Background", "bg.png");
                app.Run("Set Colors", "FF0000", "00FF00");
                // 150 is outside 0 to 100 and is refused before sending; 40 is accepted and stored
                // as [true,40].
                app.Run("Set Backlight", "150");
                app.Run("Set Backlight", "40");
                // The folder "ads" reaches the reader as "ads/" with the delay 5, as the logged
                // call shows.
                app.Run("Start Slideshow", "ads", "5");
                app.Run("Start Screen Saver", "swipe1.avi");
                app.Run("Play Audio", "beep.wav");
                app.Run("Capture Signature", "2");
                // Events arrive asynchronously; waiting for their text keeps the order of lines in
                // App.Result fixed before the next command runs.
                App.WaitFor(() => App.Result.Contains("\n Signature"));
                app.Run("Start Camera");
                App.WaitFor(() => App.Result.Contains("ASCII Data: ABC"));
                // Set Default Slideshow only prints that it is not supported here.
                app.Run("Set Default Slideshow");
                // Display Image stores the file name followed by the fixed values the form adds.
                Assert.Equal("[\"logo.png\",0,0,2,false,true]", App.Memory(Vp)["lcd_DisplayImage"].ToString(Newtonsoft.Json.Formatting.None));
                Assert.Equal("[\"FF0000\",\"00FF00\"]", App.Memory(Vp)["lcd_ForeBackColor"].ToString(Newtonsoft.Json.Formatting.None));
                Assert.Equal("[true,40]", App.Memory(Vp)["lcd_Backlight"].ToString(Newtonsoft.Json.Formatting.None));
                Assert.Equal("[\"bg.png\",true]", App.Memory(Vp)["lcd_BackgroundImage"].ToString(Newtonsoft.Json.Formatting.None));
                foreach (string call in new[] { "[\"lcd_startSlideShow\",\"ads/\",0,0,2,true,false,true,5,0,true]", "[\"lcd_startScreenSaver\",\"swipe1.avi\"]", "[\"lcd_playAudio\",\"beep.wav\",1]", "[\"lcd_captureSignature\",60,2]", "[\"lcd_startCameraCapture\",30]" })
                    Assert.Contains(call, App.Log(Vp));
                Assert.Equal("Display Image Success  \nBackground Image Success  \nSet Color Success  \nInvalid value specified. Must be a value between 0 and 100  \nSet Backlight Successful\n"
                    + "Start Slideshow Success  \nStart Screen Saver Success: \nStart Audio Success: \nCapture Signature started successful\n Signature\nStart Camera Success: \n"
                    + " Camera Event Data:\nHex Data: 414243\nASCII Data: ABC \nCommand not supported on terminal version of uDemo\n", App.Result);

                // a delay or an image format that is not a number is refused before the reader is told anything
                string before = App.Log(Vp);
                // The non-numeric delay and the non-numeric format are each refused locally;
                // comparing the whole log before and after proves neither reached the reader.
                app.Run("Start Slideshow", "ads", "three");
                Assert.EndsWith("Invalid delay time specified.  \n", App.Result);
                app.Run("Capture Signature", "png");
                Assert.EndsWith("Invalid image format specified.  \n", App.Result);
                Assert.Equal(before, App.Log(Vp));
            }
        }

        [Fact]
        public void DemoMenuRunsThroughItsScreensOnTheReadersTouchesAndKeysAndLeaves()
        {
            using (var app = Open(Vp))
            {
                // enter and cancel differ only in their last byte; touch carries the same 01020304
                // that VivoCommand:8305 returns as the button id.
                const string enter = "000300030000000000000D", cancel = "000300030000000000001B", touch = "0003000001020304000000000000000000";
                JObject memory = App.Memory(Vp);
                memory["VivoCommand:8305"] = "01020304";   // the id of the Execute (and Back) button
                // Each menu (and the results screen) starts key capture with one poll, then waits: main menu: Execute touched
                // on item 6 (LCD menu); LCD menu: Enter on item 2 (results "TODO LCD->Capture Signature"); results: Enter (back); LCD menu: Cancel.
                memory["VivoCommand:8306:00"] = new JArray("", touch, "", enter, "", enter, "", cancel);
                // Two answers, used in order, one per menu that reads them.
                memory["VivoCommand:8315"] = new JArray("00003600", "00003200");
                app.Run("VP8800 Demo");
                string log = App.Log(Vp), text = IDTechSDK.Common.getHexStringFromBytes(System.Text.Encoding.ASCII.GetBytes("TODO LCD->Capture Signature"));
                // Finds where the results screen with the expected label was drawn; the hex prefix
                // is matched as it stands.
                int results = log.IndexOf("VivoCommand:8328:37003535003330340032393200310034003200" + text, StringComparison.OrdinalIgnoreCase);
                Assert.True(log.IndexOf("4c4344204d656e75", StringComparison.OrdinalIgnoreCase) > 0 && results > 0, log);
                // The hex string that must occur before the results screen must also occur after
                // it, showing the demo went back to the previous menu.
                Assert.True(log.LastIndexOf("4c4344204d656e75", StringComparison.OrdinalIgnoreCase) > results, "back to the LCD menu");
                // Leaving the demo ends with custom display mode switched off and a reset, in that
                // order, as the last logged calls.
                Assert.EndsWith("[\"lcd_customDisplayMode\",false],[\"lcd_resetInitialState\"]]", log);
                // Only the final cancel is left, so every earlier queued response was used.
                Assert.Equal("\"" + cancel + "\"", memory["VivoCommand:8306:00"].ToString(Newtonsoft.Json.Formatting.None).Replace("[", "").Replace("]", ""));

                // The main menu's own item 1, "Exit Demo", leaves too.
                memory["VivoCommand:8306:00"] = enter;
                // With this answer and a single enter, the demo leaves from the main menu at once
                // and prints nothing.
                memory["VivoCommand:8315"] = "00003100";
                app.Run("VP8800 Demo");
                Assert.EndsWith("[\"lcd_customDisplayMode\",false],[\"lcd_resetInitialState\"]]", App.Log(Vp));
                Assert.Equal("", App.Result);
            }
        }

        [Fact]
        public void FeliCaSendsThePanelsValuesAndPrintsTheReadersResponse()
        {
            using (var app = Open(Vp))
            {
                // Preloaded answer to command 0600, printed as-is by FeliCa Send Command.
                App.Memory(Vp)["felica_SendCommand:0600"] = "07AABB";
                app.Select("FeliCa Write");
                Controls.f_command.Text = "0B09";
                Controls.f_blockList.Text = "8001";
                // One block in the list and one block of 16 bytes; reads return the block just
                // written.
                Controls.f_blockCount.Text = Controls.f_numBlocks.Text = "1";
                Controls.f_block.Text = "00112233445566778899AABBCCDDEEFF";
                app.Run("FeliCa Write");
                app.Run("FeliCa Read");
                Controls.f_blockNumber.Text = "1";
                app.Run("FeliCa Write w/Mac");
                app.Run("FeliCa Read w/Mac");
                // A three-byte block list is sent, and the reader rejects it with 0x3D; the empty
                // list at the next step is refused locally as "Invalid Block List".
                Controls.f_blockList.Text = "800180";
                app.Run("FeliCa Read");
                Controls.f_blockList.Text = "";
                app.Run("FeliCa Read w/Mac");
                Controls.f_command.Text = "0600";
                app.Run("FeliCa Send Command");
                app.Run("FeliCa Authentication");
                Assert.Equal("Felica Write Successful\nFelica Read Successful\n00112233445566778899AABBCCDDEEFF\nFelica Write with Mac Successful\n"
                    + "Felica Read with Mac Successful\n00112233445566778899AABBCCDDEEFF\nFelica Read failed Error Code: 0x3D: Invalid parameter\nInvalid Block List \n"
                    + "Felica Command Successful\n07AABB\nFelica Authentication Successful\n", App.Result);
                // Authentication sends the command field's value, here 0600.
                Assert.Contains("[\"felica_authentication\",\"0600\"]", App.Log(Vp));
            }
        }
    }
}
