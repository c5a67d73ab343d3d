/*
 * Builds the input views of the command panels and lays out one panel at a time in the right-hand
 * scroll pane. initPanels fills the static fields, and each panel method then calls Begin to reset
 * the row cursor and scroll position and places its views through Stack and Pair. Stack and Pair
 * share one row counter and call Fit to grow the pane's content height, so the order of those
 * calls inside a panel is the order of its lines on screen. Some views appear on more than one
 * panel, so a value set on one panel shows on the other.
 */
using System;
using System.Collections.Generic;
using NStack;
using Terminal.Gui;

namespace USDKDemo
{
    /// <summary>
    /// The input fields of the command panels. initPanels() creates every field once, so what the user typed stays
    /// while he moves between commands; each panel method lays its fields out in UICatalogTopLevel.RightPane.
    /// The bool argument asks the panel to empty RightPane first (the callers pass false: they have just emptied it).
    /// </summary>
    internal static class Controls
    {
        /// <summary>
        /// Captions kept as fields rather than created on each call; the AID, terminal, MSR,
        /// Felica, LCD and network panels place these same instances every time they are shown.
        /// </summary>
        public static Label aidDataLabel, aidLabel, alignmentL, colorl, configlabel, f_blockCount_tb, f_blockList_tb,
            f_blockNumber_tb, f_block_tb, f_command_tb, f_numBlocks_tb, fontidl, heightl, labell, ledl, newxl, newyl,
            objectIDl, screenIDl, valLab, wGateway, wIPAddress, wPassword, wSSID, wSSLServer, wSSLServerPort, wSubnet,
            wWorkMode, widthl, xl, yl;

        /// <summary>
        /// Text inputs; those given non-empty start text in initPanels, such as ctlsAmt at "1.00"
        /// or paeTimeout at "8000", show that value until the user edits it.
        /// </summary>
        public static TextField RKLHMAC, RKLKeys, RKLNonce, RKLTR31, alignmentT, app1, app2, app3, colort, ctlsAmt,
            ctlsTags, f_block, f_blockCount, f_blockList, f_blockNumber, f_command, f_numBlocks, fontidt, heightt, labelt,
            ledt, mactb, newxt, newyt, objectIDt, paeCommand, paeTimeout, pinMax, pinMessage1, pinMessage2, pinMin,
            pinPAN, pinVerify1, pinVerify2, responseCode8A, screenIDT, sdk1, sdk2, sdk3, tGateway, tIPAddress,
            tPassword, tSSID, tSSLServer, tSSLServerPort, tSubnet, tWorkMode, tbAPDU, tbActivateTLV, tbActiveTimeout,
            tbAdditionalTags, tbAid, tbAidData, tbAmount, tbAuthenticate, tbCAPKData, tbCRLList, tbCommand,
            tbCommandAscii, tbComplete, tbDuration, tbFID, tbFrequency, tbImages, tbInterfaceControl, tbLCDMessage,
            tbLCDPrompt, tbMacData, tbMemo, tbNetworkAddress, tbNetworkDNS, tbNetworkGateway, tbNetworkSubnet,
            tbRetrieveTags, tbSleepMode, tbTA, tbTaskID, tbTerm, tbTime, tbTimeout, tbTimeoutNeo, tbTimout, tblcdLine,
            tbp2Ascii, tbp2cmd, tbp2data, tbp2sub, textBoxFunctionID, textBoxMSRSetting, whiteListtb, widtht, xt, yt;

        /// <summary>
        /// Options placed by the panel methods; cbAllowFallback, cbAutoAuthenticate and both
        /// encryption checkboxes start checked, and every other one starts clear.
        /// </summary>
        public static CheckBox abortFW, cb9F1E, cbAidCTLS, cbAids, cbAllowFallback, cbAutoAuthenticate, cbAutoComplete,
            cbAutoCompleteCtls, cbCAPK, cbCAPKCtls, cbCRL, cbConfigGroups, cbDFED22, cbFinalize, cbFinalizeHID,
            cbForceOnline, cbImageFolder, cbImages, cbM1, cbM2, cbM3, cbMacData, cbMemo, cbMulti, cbNoHost, cbNoResponse,
            cbNoResponseNeo, cbReset, cbSelfCheckTime, cbSetDateTime, cbT1, cbT2, cbT3, cbT30, cbTerminalData,
            checkBoxEncryptControlEMV, checkBoxEncryptControlMSR, checkBoxMSR_Notification, checkBoxWithICCNotification,
            downloadApps, downloadSDK, eraseAppFlash, eraseSDKFlash, keyedAddress, keyedCVC, keyedMod10, keyedZip,
            rebootStart, rebootStop, startApplication, stopApplication;

        /// <summary>
        /// When stacked, a radio group takes one pane row per label, so its height comes from its
        /// label count, e.g. 10 rows for Pin_RG.
        /// </summary>
        public static RadioGroup App_RG, Baud_RG, NGA_RG, NeoRG, Pin_RG, VCIndicator, btnStatic;

        /// <summary>
        /// Read-only drop-down lists built by Combo; each is the last view of the panel it appears
        /// on, so nothing is stacked under it.
        /// </summary>
        public static ComboBox buttonCB, comboBoxTermConfig;

        /// <summary>
        /// Next free row in Pane for the panel being built; Begin sets it to 0, Stack and Pair move
        /// it down, and Fit reads it.
        /// </summary>
        private static int row;

        /// <summary>
        /// Looked up on every access rather than cached, so each layout call uses the RightPane the
        /// top-level holds at that moment.
        /// </summary>
        private static ScrollView Pane
        {
            get { return SDKDemoTerminalApp.UICatalogTopLevel.RightPane; }
        }

        /// <summary>
        /// Must run before any panel method: until then the fields are null, and Place would throw
        /// on the first null view. Calling it again replaces every view with a new instance, which
        /// drops what the user typed and restores each start value below.
        /// </summary>
        public static void initPanels()
        {
            aidDataLabel = new Label("AID Data (TLV hex)");
            aidLabel = new Label("AID (hex)");
            alignmentL = new Label("Alignment");
            colorl = new Label("Color (hex)");
            configlabel = new Label("Major Config");
            f_blockCount_tb = new Label("Block Count");
            f_blockList_tb = new Label("Block List (hex)");
            f_blockNumber_tb = new Label("Block Number");
            f_block_tb = new Label("Block Data (hex)");
            f_command_tb = new Label("Command");
            f_numBlocks_tb = new Label("Number of Blocks");
            fontidl = new Label("Font ID");
            heightl = new Label("Height");
            labell = new Label("Label");
            ledl = new Label("LED (8 hex)");
            newxl = new Label("New X");
            newyl = new Label("New Y");
            objectIDl = new Label("Object ID");
            screenIDl = new Label("Screen ID");
            valLab = new Label("Setting Value (hex)");
            wGateway = new Label("Gateway");
            wIPAddress = new Label("IP Address");
            wPassword = new Label("Password");
            wSSID = new Label("SSID");
            wSSLServer = new Label("SSL Server");
            wSSLServerPort = new Label("SSL Server Port");
            wSubnet = new Label("Subnet");
            wWorkMode = new Label("Work Mode");
            widthl = new Label("Width");
            xl = new Label("X");
            yl = new Label("Y");

            RKLHMAC = new TextField("");
            RKLKeys = new TextField("1");
            RKLNonce = new TextField("");
            RKLTR31 = new TextField("");
            alignmentT = new TextField("");
            colort = new TextField("");
            fontidt = new TextField("");
            heightt = new TextField("");
            labelt = new TextField("");
            ledt = new TextField("");
            newxt = new TextField("");
            newyt = new TextField("");
            objectIDt = new TextField("");
            screenIDT = new TextField("");
            widtht = new TextField("");
            xt = new TextField("");
            yt = new TextField("");
            app1 = new TextField("");
            app2 = new TextField("");
            app3 = new TextField("");
            sdk1 = new TextField("");
            sdk2 = new TextField("");
            sdk3 = new TextField("");
            // ctlsAmt and tbAmount are separate fields, so the CTLS and transaction panels each
            // keep their own amount.
            ctlsAmt = new TextField("1.00");
            ctlsTags = new TextField("");
            f_block = new TextField("");
            f_blockCount = new TextField("");
            f_blockList = new TextField("");
            f_blockNumber = new TextField("");
            f_command = new TextField("");
            f_numBlocks = new TextField("");
            mactb = new TextField("");
            whiteListtb = new TextField("");
            paeCommand = new TextField("");
            paeTimeout = new TextField("8000");
            pinMax = new TextField("12");
            pinMin = new TextField("4");
            pinPAN = new TextField("");
            pinMessage1 = new TextField("Enter PIN");
            pinMessage2 = new TextField("");
            pinVerify1 = new TextField("Re-enter PIN");
            pinVerify2 = new TextField("");
            tbTimeout = new TextField("30");
            tGateway = new TextField("");
            tIPAddress = new TextField("");
            tPassword = new TextField("");
            tSSID = new TextField("");
            tSSLServer = new TextField("");
            tSSLServerPort = new TextField("");
            tSubnet = new TextField("");
            tWorkMode = new TextField("");
            tbAPDU = new TextField("");
            tbActivateTLV = new TextField("");
            tbActiveTimeout = new TextField("15");
            tbAmount = new TextField("1.00");
            tbAdditionalTags = new TextField("");
            tbAuthenticate = new TextField("");
            tbComplete = new TextField("");
            responseCode8A = new TextField("3030");
            tbAid = new TextField("");
            tbAidData = new TextField("");
            tbCAPKData = new TextField("");
            tbCRLList = new TextField("");
            tbTerm = new TextField("");
            tbRetrieveTags = new TextField("");
            tbInterfaceControl = new TextField("");
            tbTA = new TextField("");
            tbCommand = new TextField("");
            tbCommandAscii = new TextField("");
            // tbTimout and tbTimeoutNeo are separate, so the NGA and Neo panels keep their own
            // timeouts, both starting at 3000.
            tbTimout = new TextField("3000");
            tbp2cmd = new TextField("");
            tbp2sub = new TextField("");
            tbp2data = new TextField("");
            tbp2Ascii = new TextField("");
            tbTimeoutNeo = new TextField("3000");
            tbTaskID = new TextField("");
            tbFID = new TextField("");
            tbMacData = new TextField("");
            tbFrequency = new TextField("");
            tbDuration = new TextField("");
            tbSleepMode = new TextField("");
            tblcdLine = new TextField("");
            tbLCDPrompt = new TextField("");
            tbLCDMessage = new TextField("");
            tbNetworkAddress = new TextField("");
            tbNetworkSubnet = new TextField("");
            tbNetworkGateway = new TextField("");
            tbNetworkDNS = new TextField("");
            tbTime = new TextField("");
            tbMemo = new TextField("");
            tbImages = new TextField("");
            textBoxFunctionID = new TextField("");
            textBoxMSRSetting = new TextField("");

            abortFW = new CheckBox("Abort FW");
            cbSetDateTime = new CheckBox("Set Date/Time");
            cbSelfCheckTime = new CheckBox("Set Self-Check Time");
            cbAids = new CheckBox("Keep All AIDs");
            cbAidCTLS = new CheckBox("Keep All CTLS AIDs");
            cbCAPK = new CheckBox("Keep All CAPKs");
            cbCAPKCtls = new CheckBox("Keep All CTLS CAPKs");
            cbCRL = new CheckBox("Keep All CRLs");
            cbConfigGroups = new CheckBox("Keep All Config Groups");
            cbTerminalData = new CheckBox("Keep All Terminal Data");
            cbImages = new CheckBox("Keep All Images");
            cbReset = new CheckBox("Bypass CTLS Reset");
            cbDFED22 = new CheckBox("Set DFED22");
            cb9F1E = new CheckBox("Set 9F1E");
            cbFinalize = new CheckBox("Finalize in KB Mode");
            cbFinalizeHID = new CheckBox("Finalize in HID Mode");
            cbMemo = new CheckBox("Memo");
            cbImageFolder = new CheckBox("Load Images (folder)");
            cbAllowFallback = new CheckBox("Allow Fallback", true);
            cbAutoAuthenticate = new CheckBox("Auto Authenticate", true);
            cbForceOnline = new CheckBox("Force Online");
            cbNoHost = new CheckBox("No Host");
            cbAutoComplete = new CheckBox("Auto Complete");
            cbAutoCompleteCtls = new CheckBox("Auto Complete CTLS");
            // The cbM track checkboxes used by panelSwipeMask are distinct from the cbT ones of
            // panelSwipeForce, despite the same captions, so the two panels hold independent
            // choices.
            cbM1 = new CheckBox("Track 1");
            cbM2 = new CheckBox("Track 2");
            cbM3 = new CheckBox("Track 3");
            cbT1 = new CheckBox("Track 1");
            cbT2 = new CheckBox("Track 2");
            cbT3 = new CheckBox("Track 3");
            cbT30 = new CheckBox("Track 3 Card 0");
            cbMacData = new CheckBox("MAC Data");
            cbMulti = new CheckBox("Multi-byte Setting");
            // cbNoResponse and cbNoResponseNeo are separate instances, one for the NGA panel and
            // one for the Neo panel.
            cbNoResponse = new CheckBox("No Response");
            cbNoResponseNeo = new CheckBox("No Response");
            checkBoxEncryptControlMSR = new CheckBox("MSR Encryption", true);
            checkBoxEncryptControlEMV = new CheckBox("EMV Encryption", true);
            // Two separate "With Notification" checkboxes: this one is placed by
            // panelEnterBufferMode, the next by panelEnableICC.
            checkBoxMSR_Notification = new CheckBox("With Notification");
            checkBoxWithICCNotification = new CheckBox("With Notification");
            keyedZip = new CheckBox("Ask ZIP");
            keyedCVC = new CheckBox("Ask CVC");
            keyedAddress = new CheckBox("Ask Address");
            keyedMod10 = new CheckBox("Mod 10 Check");
            stopApplication = new CheckBox("Stop Application");
            rebootStop = new CheckBox("Reboot after Stop");
            eraseAppFlash = new CheckBox("Erase App Flash");
            eraseSDKFlash = new CheckBox("Erase SDK Flash");
            downloadApps = new CheckBox("Download Apps");
            downloadSDK = new CheckBox("Download SDK");
            startApplication = new CheckBox("Start");
            rebootStart = new CheckBox("Reboot after Start");

            // Radio's first argument is the index selected at start: 0 picks the first label.
            App_RG = Radio(0, "Application", "SDK (SRED)", "UX");
            // Index 3 starts the baud rate on "9600".
            Baud_RG = Radio(3, "1200", "2400", "4800", "9600", "14400", "19200", "38400", "57600", "115200");
            NGA_RG = Radio(0, "Standard", "NGA", "ITP");
            NeoRG = Radio(0, "Protocol 2", "Protocol 3", "Protocol 4");
            Pin_RG = Radio(0, "Ignore PAN", "Zero Enabled", "Optional PIN", "Zero + Optional", "Double Zero",
                "Double Zero + Zero", "Bypass", "Bypass + Zero", "Bypass + Optional", "Bypass + Zero + Optional");
            // Index 1 starts on "Write".
            VCIndicator = Radio(1, "VCM (Primary, Reboot)", "Write", "GCM Only");
            btnStatic = Radio(0, "DHCP", "Static IP");

            buttonCB = Combo(0, "Button Type 1", "Button Type 2", "Button Type 3");
            // Index 4 starts the list on "5C".
            comboBoxTermConfig = Combo(4, "1C", "2C", "3C", "4C", "5C");
        }

        private static RadioGroup Radio(int selected, params string[] labels)
        {
            // RadioGroup takes ustring labels, so each string goes through NStack's implicit
            // conversion; selected becomes the initial selection.
            return new RadioGroup(Array.ConvertAll(labels, s => (ustring)s), selected);
        }

        private static ComboBox Combo(int selected, params string[] items)
        {
            // Width 20 lasts only until Place, which sets the width of every ComboBox it places
            // (28 through Stack). Height 5 stays, so the open list reaches below the single row
            // Stack counts for it.
            ComboBox cb = new ComboBox() { Width = 20, Height = 5, ReadOnly = true };
            cb.SetSource(new List<string>(items));
            // Set after SetSource, once the items it indexes exist.
            cb.SelectedItem = selected;
            return cb;
        }

        /// <summary>
        /// Starts every panel: clear empties the pane, row returns to the top line, and the scroll
        /// position goes back to the origin, so the new panel is seen from its first line even if
        /// the previous one was scrolled down.
        /// </summary>
        private static void Begin(bool clear)
        {
            if (clear)
            {
                Pane.RemoveAll();
            }
            row = 0;
            Pane.ContentOffset = new Point(0, 0);
        }

        /// <summary>Puts each view on its own line(s), one under the other.</summary>
        private static void Stack(params View[] views)
        {
            // Every view starts at column 1; the width 28 affects only text fields and combo
            // boxes, through Place.
            foreach (View v in views)
            {
                Place(v, 1, row, 28);
                // A RadioGroup draws one button per line, so it advances row by its label count:
                // Baud_RG moves it 9 rows, while a Label, CheckBox, TextField or ComboBox moves it
                // 1.
                row += (v is RadioGroup rg) ? rg.RadioLabels.Length : 1;
            }
            // Runs once per call, after all the given views are placed.
            Fit();
        }

        /// <summary>Puts a short caption and its field on one line.</summary>
        private static void Pair(View caption, View field)
        {
            // Width 0 has no effect on a caption label, since Place sets Width only for TextField
            // and ComboBox.
            Place(caption, 1, row, 0);
            // The field covers columns 15 to 28 and ends where a stacked field (columns 1 to 28)
            // ends; a caption of up to 14 characters, such as "Number of Keys", stops at column
            // 14, just before it.
            Place(field, 15, row, 14);
            // Caption and field share one line, so the pair advances row by only 1.
            row++;
            Fit();
        }

        /// <summary>
        /// X and Y are absolute positions inside the pane's content area; the view is added to Pane
        /// only after its position and width are set.
        /// </summary>
        private static void Place(View v, int x, int y, int width)
        {
            v.X = x;
            v.Y = y;
            // Other view types keep whatever Width they already have.
            if (v is TextField || v is ComboBox)
            {
                v.Width = width;
            }
            Pane.Add(v);
        }

        /// <summary>
        /// Only the height changes; the width stays at the pane's current value. After panelPin,
        /// row is 24, and Math.Max(100, 25) keeps the height at 100, so only a panel going past row
        /// 99 would enlarge it.
        /// </summary>
        private static void Fit()
        {
            // never below the 100 rows the pane starts with: InputBox draws into the same pane without resizing it
            Pane.ContentSize = new Size(Pane.ContentSize.Width, Math.Max(100, row + 1));
        }

        /// <summary>
        /// VCIndicator's three options take rows 1 to 3 under the caption, so abortFW lands on row
        /// 4.
        /// </summary>
        public static void VivoConfigPanel(bool clear)
        {
            Begin(clear);
            Stack(new Label("Write Option"), VCIndicator, abortFW);
        }

        /// <summary>
        /// Each text field sits right under the checkbox or caption it belongs to: tbTime under its
        /// caption, tbMemo under cbMemo, tbImages under cbImageFolder. All 21 views are one row
        /// each.
        /// </summary>
        public static void panelVC(bool clear)
        {
            Begin(clear);
            Stack(cbSetDateTime, cbSelfCheckTime, new Label("Self-Check Time (HHMM)"), tbTime, cbAids, cbAidCTLS, cbCAPK,
                cbCAPKCtls, cbCRL, cbConfigGroups, cbTerminalData, cbImages, cbReset, cbDFED22, cb9F1E, cbFinalize,
                cbFinalizeHID, cbMemo, tbMemo, cbImageFolder, tbImages);
        }

        /// <summary>
        /// Pair puts the key count on row 0; the three hex fields then stack under their captions
        /// on rows 1 to 6.
        /// </summary>
        public static void panelRKL(bool clear)
        {
            Begin(clear);
            Pair(new Label("Number of Keys"), RKLKeys);
            Stack(new Label("TR-31 Key Block (hex)"), RKLTR31, new Label("Nonce (8 bytes hex)"), RKLNonce,
                new Label("HMAC (32 bytes hex)"), RKLHMAC);
        }

        /// <summary>
        /// Writes defaultMac into mactb on every call, replacing what was typed there. The caption
        /// above mactb reads "BDK (hex)" when defaultMac has text and "MAC (hex, optional)" when it
        /// is empty; defaultMac must not be null, because its Length is read.
        /// </summary>
        public static void panelWhiteList(bool clear, string defaultMac)
        {
            Begin(clear);
            mactb.Text = defaultMac;
            Stack(new Label("White List (hex)"), whiteListtb, new Label(defaultMac.Length > 0 ? "BDK (hex)" : "MAC (hex, optional)"), mactb);
        }

        public static void panelRetrieveTags(bool clear)
        {
            Begin(clear);
            Stack(new Label("Tags (hex)"), tbRetrieveTags);
        }

        /// <summary>
        /// NeoRG takes rows 0 to 2, the command and sub-command pairs rows 3 and 4, the hex and
        /// ASCII data fields rows 5 to 8, the timeout pair row 9 and cbNoResponseNeo row 10.
        /// </summary>
        public static void neoPanel(bool clear)
        {
            Begin(clear);
            Stack(NeoRG);
            Pair(new Label("Command"), tbp2cmd);
            Pair(new Label("Sub-Command"), tbp2sub);
            Stack(new Label("Data (hex)"), tbp2data, new Label("Data (ASCII)"), tbp2Ascii);
            Pair(new Label("Timeout (ms)"), tbTimeoutNeo);
            Stack(cbNoResponseNeo);
        }

        /// <summary>
        /// NGA_RG takes rows 0 to 2 and the hex and ASCII command fields rows 3 to 6, then the
        /// timeout pair goes on row 7 and cbNoResponse on row 8.
        /// </summary>
        public static void ngaPanel(bool clear)
        {
            Begin(clear);
            Stack(NGA_RG, new Label("Command (hex)"), tbCommand, new Label("Command (ASCII)"), tbCommandAscii);
            Pair(new Label("Timeout (ms)"), tbTimout);
            Stack(cbNoResponse);
        }

        public static void panelInterfaceControl(bool clear)
        {
            Begin(clear);
            Stack(new Label("Data (hex)"), tbInterfaceControl);
        }

        public static void panelSwipeForce(bool clear)
        {
            Begin(clear);
            Stack(new Label("Force Encryption"), cbT1, cbT2, cbT3, cbT30);
        }

        public static void panelSwipeMask(bool clear)
        {
            Begin(clear);
            Stack(new Label("Mask"), cbM1, cbM2, cbM3);
        }

        public static void panelMSRMulti(bool clear)
        {
            Begin(clear);
            Stack(new Label("Function ID (hex)"), textBoxFunctionID, valLab, textBoxMSRSetting, cbMulti);
        }

        public static void panelTerm(bool clear)
        {
            Begin(clear);
            Stack(new Label("Terminal Data (TLV hex)"), tbTerm, configlabel, comboBoxTermConfig);
        }

        /// <summary>
        /// Pin_RG's ten options fill rows 2 to 11, so pinPAN lands on row 13 and the min and max
        /// pairs on rows 14 and 15; the message and verify fields end on row 23.
        /// </summary>
        public static void panelPin(bool clear)
        {
            Begin(clear);
            Pair(new Label("Timeout (s)"), tbTimeout);
            Stack(new Label("PAN-less Option"), Pin_RG, new Label("PAN (optional)"), pinPAN);
            Pair(new Label("Min Length"), pinMin);
            Pair(new Label("Max Length"), pinMax);
            Stack(new Label("Message Line 1"), pinMessage1, new Label("Message Line 2"), pinMessage2,
                new Label("Verify Line 1"), pinVerify1, new Label("Verify Line 2"), pinVerify2);
        }

        public static void panelTA(bool clear)
        {
            Begin(clear);
            Stack(new Label("Certificate (.DER hex or PEM)"), tbTA);
        }

        public static void panelEnterBufferMode(bool clear)
        {
            Begin(clear);
            Stack(checkBoxMSR_Notification);
        }

        public static void panelEncControl(bool clear)
        {
            Begin(clear);
            Stack(checkBoxEncryptControlMSR, checkBoxEncryptControlEMV);
        }

        public static void panelAPDU(bool clear)
        {
            Begin(clear);
            Stack(new Label("APDU (hex)"), tbAPDU);
        }

        public static void panelEnableICC(bool clear)
        {
            Begin(clear);
            Stack(checkBoxWithICCNotification);
        }

        /// <summary>
        /// cbAllowFallback, cbAutoAuthenticate, cbForceOnline and cbAutoCompleteCtls are the same
        /// instances panelCTLS places, so a box checked on either panel shows checked on the other.
        /// </summary>
        public static void panelTrans(bool clear)
        {
            Begin(clear);
            Pair(new Label("Amount"), tbAmount);
            Stack(new Label("Additional Tags (hex)"), tbAdditionalTags, cbAllowFallback, cbAutoAuthenticate, cbForceOnline,
                new Label("Authenticate TLV (hex)"), tbAuthenticate, new Label("Complete TLV (hex)"), tbComplete);
            Pair(new Label("Response 8A"), responseCode8A);
            Stack(cbNoHost, cbAutoComplete, cbAutoCompleteCtls);
        }

        public static void panelCTLS(bool clear)
        {
            Begin(clear);
            Pair(new Label("Amount"), ctlsAmt);
            Stack(new Label("Tags (hex)"), ctlsTags, cbAllowFallback, cbAutoAuthenticate, cbForceOnline, cbAutoCompleteCtls);
        }

        public static void panelAID(bool clear)
        {
            Begin(clear);
            Stack(aidLabel, tbAid, aidDataLabel, tbAidData);
        }

        public static void panelActivate(bool clear)
        {
            Begin(clear);
            Stack(new Label("TLV Data (hex)"), tbActivateTLV);
            Pair(new Label("Timeout (s)"), tbActiveTimeout);
        }

        public static void panelCAPK(bool clear)
        {
            Begin(clear);
            Stack(new Label("CAPK Data (hex)"), tbCAPKData);
        }

        public static void panelCRL(bool clear)
        {
            Begin(clear);
            Stack(new Label("Data (hex)"), tbCRLList);
        }

        public static void panelKeyed(bool clear)
        {
            Begin(clear);
            Stack(keyedZip, keyedCVC, keyedAddress, keyedMod10);
        }

        /// <summary>
        /// The task ID is paired on row 0. The sub-function caption is 21 characters, wider than
        /// the 14 columns a Pair caption has, so it is stacked on its own line.
        /// </summary>
        public static void panelMacData(bool clear)
        {
            Begin(clear);
            Pair(new Label("Task ID (hex)"), tbTaskID);
            Stack(new Label("Sub-Function ID (hex)"), tbFID, new Label("Data (hex)"), tbMacData, cbMacData);
        }

        public static void panelSleepMode(bool clear)
        {
            Begin(clear);
            Stack(new Label("Sleep Time (seconds)"), tbSleepMode);
        }

        public static void panelBeep(bool clear)
        {
            Begin(clear);
            Stack(new Label("Frequency (Hz)"), tbFrequency, new Label("Duration (ms)"), tbDuration);
        }

        /// <summary>
        /// The line and prompt numbers are pairs on rows 0 and 1; the message caption and field
        /// follow on rows 2 and 3.
        /// </summary>
        public static void panelLCD(bool clear)
        {
            Begin(clear);
            Pair(new Label("Line #"), tblcdLine);
            Pair(new Label("Prompt #"), tbLCDPrompt);
            Stack(new Label("Message"), tbLCDMessage);
        }

        /// <summary>
        /// Baud_RG's nine rates take rows 1 to 9.
        /// </summary>
        public static void panelBaud(bool clear)
        {
            Begin(clear);
            Stack(new Label("Baud Rate"), Baud_RG);
        }

        /// <summary>
        /// btnStatic's two options take rows 0 and 1, and the address fields stack from row 2
        /// whichever option is selected; this method hides none of them.
        /// </summary>
        public static void panelEthernet(bool clear)
        {
            Begin(clear);
            Stack(btnStatic, new Label("IP Address"), tbNetworkAddress, new Label("Subnet Mask"), tbNetworkSubnet,
                new Label("Gateway"), tbNetworkGateway, new Label("DNS"), tbNetworkDNS);
        }

        public static void panelNetwork(bool clear)
        {
            Begin(clear);
            // setVisible sets the fields' Visible before it calls this, so the hidden ones leave no gap
            View[] fields = { wWorkMode, tWorkMode, wSSID, tSSID, wPassword, tPassword, wIPAddress, tIPAddress, wSubnet, tSubnet,
                wGateway, tGateway, wSSLServer, tSSLServer, wSSLServerPort, tSSLServerPort };
            // Each visible view costs one Stack call and one row. Captions and fields alternate in
            // the array, so a caption lands directly above its field when both are visible; with
            // every view hidden, nothing is added.
            foreach (View v in fields)
            {
                if (v.Visible)
                {
                    Stack(v);
                }
            }
        }

        public static void paePanel(bool clear)
        {
            Begin(clear);
            Stack(new Label("PAE Command"), paeCommand);
            Pair(new Label("Timeout (ms)"), paeTimeout);
        }

        /// <summary>
        /// App_RG fills rows 15 to 17, between startApplication on row 14 and rebootStart on row
        /// 18.
        /// </summary>
        public static void paeCommandPanel(bool clear)
        {
            Begin(clear);
            Stack(stopApplication, rebootStop, eraseAppFlash, eraseSDKFlash, downloadApps, new Label("App Files"), app1, app2,
                app3, downloadSDK, new Label("SDK Files"), sdk1, sdk2, sdk3, startApplication, App_RG, rebootStart);
        }

        /// <summary>
        /// Captions and fields alternate, with each f_..._tb Label stacked directly above the
        /// TextField it names; f_block ends on row 11.
        /// </summary>
        public static void panelFelica(bool clear)
        {
            Begin(clear);
            Stack(f_command_tb, f_command, f_numBlocks_tb, f_numBlocks, f_blockList_tb, f_blockList, f_blockCount_tb,
                f_blockCount, f_blockNumber_tb, f_blockNumber, f_block_tb, f_block);
        }

        /// <summary>
        /// Thirteen caption/field pairs take rows 0 to 12, so buttonCB is stacked on row 13 at
        /// column 1 with width 28.
        /// </summary>
        public static void panelNeoLCD(bool clear)
        {
            Begin(clear);
            Pair(screenIDl, screenIDT);
            Pair(objectIDl, objectIDt);
            Pair(labell, labelt);
            Pair(xl, xt);
            Pair(yl, yt);
            Pair(newxl, newxt);
            Pair(newyl, newyt);
            Pair(widthl, widtht);
            Pair(heightl, heightt);
            Pair(fontidl, fontidt);
            Pair(colorl, colort);
            Pair(ledl, ledt);
            Pair(alignmentL, alignmentT);
            Stack(buttonCB);
        }
    }
}
