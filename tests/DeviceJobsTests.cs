/*
 * Runs device commands through the app as a user would: pick a reader, select or run a tree label,
 * answer input boxes or fill panel fields, then check the result text, the reader's memory and its
 * call log. The reader list passed to App.With seeds each reader's memory, which the read commands
 * report back. Values that setters store land in the same memory, so a later Get reads back what a
 * Set stored. Confirm wraps app.Run with an Iteration handler for commands that open a confirm
 * dialog, and each test opens and disposes its own App.
 */
using System;
using System.Linq;
using Terminal.Gui;
using USDKDemo;
using Xunit;

namespace SDKuDemoTerminal.Tests
{
    /// <summary>
    /// Device identity, housekeeping, indicators, clock, interface modes and network,
    /// run from the Commands tree against stand-in readers, as a user would.
    /// </summary>
    public class DeviceJobsTests
    {
        // The shipped two readers plus the others these jobs need; "127.0.0.1" is a NEO 2 reached over IP.
        const string Readers = @"[
 {'ident':'VP6300_A1001','type':'IDT_DEVICE_NEO','connectionInfo':{'Gen':3,'pid':17536},'memory':{'device_FirmwareVersion':'VP6300 FW v1.01.012','config_SerialNumber':'6300A1001','device_HardwareInfor':'VP6300 HW Rev B'}},
 {'ident':'AUGUSTA_B2002','type':'IDT_DEVICE_AUGUSTA','connectionInfo':{'pid':14368},'memory':{}},
 {'ident':'AUGKB_C3003','type':'IDT_DEVICE_AUGUSTAKB','connectionInfo':{},'memory':{}},
 {'ident':'UNIPAY3_D4004','type':'IDT_DEVICE_UNIPAYIII','connectionInfo':{},'memory':{'device_HardwareInfor':'HW,VP3300 Audio Jack<CR><LF>K21F Rev9'}},
 {'ident':'VENDI_E5005','type':'IDT_DEVICE_VENDI','connectionInfo':{},'memory':{'device_HardwareInfor':'HW,VPVendi<CR><LF>K21F Rev9'}},
 {'ident':'SPECPRO_F6006','type':'IDT_DEVICE_SPECTRUMPRO','connectionInfo':{},'memory':{}},
 {'ident':'PIP_G7007','type':'IDT_DEVICE_PIP','connectionInfo':{},'memory':{}},
 {'ident':'K100_H8008','type':'IDT_DEVICE_K100','connectionInfo':{},'memory':{}},
 {'ident':'VP3300_J9009','type':'IDT_DEVICE_VP3300','connectionInfo':{},'memory':{}},
 {'ident':'127.0.0.1','type':'IDT_DEVICE_NEO','connectionInfo':{'Gen':2},'memory':{}}
]";

        /// <summary>
        /// Builds a fresh App over the reader list above instead of the default one.
        /// </summary>
        static App Open()
        {
            // Single quotes keep the JSON readable inside the verbatim string and are turned into
            // double quotes here, so no value in the list can contain a quote character of its
            // own.
            return App.With(Readers.Replace('\'', '"'));
        }

        /// <summary>Runs a command whose confirm box gets the button labelled choice; returns what the box said.</summary>
        static string Confirm(App app, string label, string choice)
        {
            // Stays null if no Dialog ever becomes current while the command runs.
            string said = null;
            Action press = () =>
            {
                // Runs on every UI iteration but acts only while a Dialog is current. It gathers
                // the label texts from the dialog's grandchild views, then presses the button
                // whose text equals choice exactly, hotkey underscore included, as in "_Ok". If
                // several dialogs appear, the text of the last one is returned.
                if (Application.Current is Dialog d)
                {
                    said = string.Join(" ", d.Subviews.SelectMany(v => v.Subviews).OfType<Label>().Select(l => l.Text.ToString()));
                    ((Button)App.Find(d, v => v is Button b && b.Text.ToString() == choice)).OnClicked();
                }
            };
            Application.Iteration += press;
            try
            {
                app.Run(label);
            }
            finally
            {
                // Removed in finally so that even when Run throws, the handler cannot press
                // buttons in dialogs of later tests.
                Application.Iteration -= press;
            }
            return said;
        }

        [Fact]
        public void ReadsIdentityAndNamesTheHardware()
        {
            using (var app = Open())
            {
                app.Pick("VP6300_A1001");
                app.Run("Get Firmware Version");
                app.Run("Get Serial Number");
                app.Run("Get Hardware Info");
                Assert.Contains("Firmware Ver: VP6300 FW v1.01.012", App.Result);
                Assert.Contains("6300A1001", App.Result);
                Assert.Contains("Get Hardware Information Successful: VP6300 HW Rev B", App.Result);
                // The first reader's memory holds no model number, and this read is expected to
                // report a failure with a hex error code.
                app.Run("Get Model Number");
                Assert.Contains("Get Model Number Fail Error Code: 0x", App.Result);

                // Vendi and UniPay III are named.
                app.Pick("UNIPAY3_D4004");
                app.Run("Get Hardware Info");
                Assert.Contains("Get Hardware Information Successful: Unipay III", App.Result);
                app.Pick("VENDI_E5005");
                app.Run("Get Hardware Info");
                Assert.Contains("Get Hardware Information Successful: Vendi", App.Result);
            }
        }

        [Fact]
        public void SetsPollModeAndSleepModeAndRefusesBadValues()
        {
            using (var app = Open())
            {
                app.Pick("VP6300_A1001");
                app.Run("Set Poll Mode");
                // Answer types into the input box the command opened. An out-of-range value must
                // both print the error and store nothing, which the Null check on memory confirms.
                app.Answer("9");
                Assert.Contains("Invalid Entry", App.Result);
                Assert.Null(App.Memory("VP6300_A1001")["device_PollMode"]);
                app.Run("Set Poll Mode");
                app.Answer("1");
                app.Run("Get Poll Mode");
                Assert.Contains("Set Poll Mode Successful", App.Result);
                // The "Successful = 1" line comes from Get Poll Mode reading back the value Set
                // stored.
                Assert.Contains("Successful = 1", App.Result);

                // A bad sleep time is refused before the SDK is called.
                app.Pick("AUGUSTA_B2002");
                // Select shows the command's panel so its fields exist before they are filled; Run
                // then executes the command with those field values.
                app.Select("Set Sleep Mode");
                Controls.tbSleepMode.Text = "soon";
                app.Run("Set Sleep Mode");
                Assert.Contains("Invalid value entered", App.Result);
                // Refused input must print no success text and leave the sleep time unset.
                Assert.DoesNotContain("successful", App.Result);
                Assert.Null(App.Memory("AUGUSTA_B2002")["device_SleepModeTime"]);
                Controls.tbSleepMode.Text = "30";
                app.Run("Set Sleep Mode");
                Assert.Contains("Set Sleep Mode  successful", App.Result);
                // The accepted text "30" is stored in memory as an integer.
                Assert.Equal(30, (int)App.Memory("AUGUSTA_B2002")["device_SleepModeTime"]);
            }
        }

        [Fact]
        public void DrivesBeeperLedsAndInterface()
        {
            using (var app = Open())
            {
                app.Pick("K100_H8008");
                app.Select("Send Beep");
                // An empty frequency counts as missing, while a non-numeric one counts as invalid;
                // EndsWith shows the invalid message is the last line written.
                Controls.tbFrequency.Text = "";
                app.Run("Send Beep");
                Assert.Contains("Missing Required Parameters", App.Result);
                Controls.tbFrequency.Text = "2000";
                Controls.tbDuration.Text = "150";
                app.Run("Send Beep");
                Assert.Contains("Beep  successful", App.Result);
                // Each log entry is a JSON array of the SDK call name and its arguments, here with
                // the panel text parsed to the numbers 2000 and 150.
                Assert.Contains("[\"pin_sendBeep\",2000,150]", App.Log("K100_H8008"));
                Controls.tbFrequency.Text = "high";
                app.Run("Send Beep");
                Assert.EndsWith("Invalid Parameters\n", App.Result);

                app.Pick("VP6300_A1001");
                app.Run("Enable Blue LED Sequence");
                // The short hex string is refused and the longer one accepted; the log checks
                // below show that the accepted strings reach the SDK unchanged.
                app.Answer("0100");
                Assert.Contains("Input Is Not valid", App.Result);
                app.Run("Enable Blue LED Sequence");
                app.Answer("030101F401F4");
                Assert.Contains("Enable Blue LED Sequence Success", App.Result);
                app.Select("Interface Control");
                Controls.tbInterfaceControl.Text = "0A0101";
                app.Run("Interface Control");
                Assert.Contains("Interface Control successful", App.Result);
                Assert.Contains("[\"device_enaBlueLED\",\"030101F401F4\"]", App.Log("VP6300_A1001"));
                Assert.Contains("[\"device_controlUserInterface\",\"0A0101\"]", App.Log("VP6300_A1001"));
            }
        }

        [Fact]
        public void ClockBaudAndDelays()
        {
            using (var app = Open())
            {
                app.Pick("VP6300_A1001");
                app.Run("Set Time");
                // Hour 25 is refused before any minute is asked for; with a valid hour a second
                // box takes the minute, so Set Time needs two answers.
                app.Answer("25");
                Assert.Contains("Invalid Hour", App.Result);
                app.Run("Set Time");
                app.Answer("9");
                app.Answer("41");
                app.Run("Get Time");
                Assert.Contains("Hour=  9\nMinute=  41", App.Result);
                app.Run("Set Read Delay");
                // An empty answer is refused as an invalid delay.
                app.Answer("", false);
                Assert.Contains("Invalid delay value", App.Result);
                app.Run("Set Read Delay");
                app.Answer("75");
                Assert.Contains("New Value For Read Delay: 75", App.Result);

                app.Select("Set Baud");
                // Item 0 of the baud radio group is refused, while item 7 is accepted and read
                // back as 57600.
                Controls.Baud_RG.SelectedItem = 0;
                app.Run("Set Baud");
                Assert.Contains("Invalid Baud Rate Selected", App.Result);
                Controls.Baud_RG.SelectedItem = 7;
                app.Run("Set Baud");
                app.Run("Get Baud");
                Assert.Contains("Baud Rate 57600", App.Result);

                // The reader's clock is set from the computer's, then read back.
                app.Pick("SPECPRO_F6006");
                app.Run("Set Date Time");
                // Only the MM/dd/yyyy part is compared, so the seconds between Set and Get do not
                // affect the check.
                DateTime now = DateTime.Now;
                app.Run("Get Date Time");
                Assert.Contains("Set Date Time Successful", App.Result);
                Assert.Contains("Get Date Time Successful " + now.ToString("MM/dd/yyyy"), App.Result);
            }
        }

        [Fact]
        public void InterfaceSwitchesRebuildTheTree()
        {
            using (var app = Open())
            {
                app.Pick("VP6300_A1001");
                app.Run("Enable L100 Passthrough");
                Assert.Contains("Enable L100 Passthrough Successful", App.Result);
                // Enabling passthrough removes its own label from the tree and disabling puts it
                // back, so both commands rebuild the tree.
                Assert.DoesNotContain("Enable L100 Passthrough", App.Labels());
                app.Run("Disable L100 Passthrough");
                Assert.Contains("Enable L100 Passthrough", App.Labels());
                app.Run("Stop Listening");
                Assert.Contains("Stop listening for notifications OFF-", App.Result);

                // QuickChip: cancelled in its confirm box nothing happens; confirmed, the KB reader gets the full tree.
                app.Pick("AUGKB_C3003");
                Assert.DoesNotContain("Start EMV Trans", App.Labels());
                // Confirm returns the dialog's text. Cancel must leave the mode unset in memory,
                // while Ok must add the transaction labels the KB reader lacked before.
                Assert.Contains("QuickChip", Confirm(app, "QuickChip On", "_Cancel"));
                Assert.Null(App.Memory("AUGKB_C3003")["device_QuickChipMode"]);
                Confirm(app, "QuickChip On", "_Ok");
                Assert.Contains("Quickchip Mode On Successful.", App.Result);
                Assert.Contains("Start EMV Trans", App.Labels());
                app.Run("Get QuickChip Mode");
                Assert.Contains("Quickchip Mode Is On.", App.Result);

                app.Pick("AUGUSTA_B2002");
                // The confirmed switch reaches the SDK with true, as the log entry shows.
                Confirm(app, "Switch To USB KB", "_Ok");
                Assert.Contains("MSR Enter into USB KB Successful.", App.Result);
                Assert.Contains("[\"msr_switchUSBInterfaceMode\",true]", App.Log("AUGUSTA_B2002"));

                app.Pick("PIP_G7007");
                // A Set followed by a Get shows the stored mode is reported back.
                app.Run("Set KB Mode");
                app.Run("Get Device Mode");
                Assert.Contains("PIP is in KB Mode-", App.Result);
            }
        }

        [Fact]
        public void NetworkWiFiBleAndIpCommands()
        {
            using (var app = Open())
            {
                app.Pick("VP6300_A1001");
                app.Run("Set Wireless Work Mode");
                // A non-numeric work mode is refused; "2" is stored and then read back.
                app.Answer("two");
                Assert.Contains("Invalid Work Mode", App.Result);
                app.Run("Set Wireless Work Mode");
                app.Answer("2");
                app.Run("Get Wireless Work Mode");
                Assert.Contains("Get WiFi Work Mode successfully = 2.", App.Result);

                // Select first, so the WiFi panel fields exist; the Get output then shows the
                // stored SSID, password, address and port.
                app.Select("Set WiFi Configuration");
                Controls.tWorkMode.Text = "1";
                Controls.tSSID.Text = "shop-net";
                Controls.tPassword.Text = "s3cret";
                Controls.tIPAddress.Text = "127.0.0.1";
                Controls.tSubnet.Text = "255.0.0.0";
                Controls.tGateway.Text = "127.0.0.1";
                Controls.tSSLServer.Text = "127.0.0.1";
                Controls.tSSLServerPort.Text = "8443";
                app.Run("Set WiFi Configuration");
                app.Run("Get WiFi Configuration");
                Assert.Contains("Set WiFi Config successfully.", App.Result);
                Assert.Contains("SSID = shop-net\nPassword = s3cret\nIP Address = 127.0.0.1", App.Result);
                Assert.Contains("SSL Remote Port = 8443", App.Result);
                app.Select("Set Wired SSL Server Address");
                // The wired command's panel reads the same port field, so non-numeric text there
                // makes it refuse its parameters.
                Controls.tSSLServerPort.Text = "port";
                app.Run("Set Wired SSL Server Address");
                Assert.Contains("Invalid paramters.", App.Result);

                app.Pick("VP3300_J9009");
                app.Run("Set BLE Parameters");
                // Three answers are given in turn, and only the first, the name, is read back.
                app.Answer("Till-3");
                app.Answer("123456");
                app.Answer("654321");
                app.Run("Get BLE Name");
                Assert.Contains("BLE Name = Till-3", App.Result);

                // The NEO 2 at 127.0.0.1: scan, find its socket, standby, wake and close it.
                app.Pick("127.0.0.1");
                // This reader's ident is its address. The labels " standby", " Wake IP" and "
                // close" are passed with their leading spaces, exactly as they stand in the tree,
                // and each one then asks for the address.
                Confirm(app, "Auto Connect To Socket", "_Yes");
                app.Run("Get Socket List");
                app.Run("Is IP Connected");
                Assert.Contains("Found Sockets: \n127.0.0.1\nDevice Connected", App.Result);
                app.Run(" standby");
                app.Answer("127.0.0.1");
                Assert.Contains("Standby Mode Successful", App.Result);
                app.Run(" Wake IP");
                app.Answer("127.0.0.1");
                Assert.Contains("Wake Executed Successful", App.Result);
                app.Run("  close");
                app.Answer("127.0.0.1");
                // After close the same check reports the device as not connected.
                app.Run("Is IP Connected");
                Assert.Contains("Device Not Connected", App.Result);
            }
        }
    }
}
