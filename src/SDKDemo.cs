/*
 * Holds the demo's shared state and the handlers for device events. The constructor stores the UI
 * top-level form, which isVP8800 later reads for the current device name. Fields keep connection,
 * transaction, file-transfer, key and UI state for the class. The callback methods receive SDK
 * events (10-key entry, buttons, long press, PIN, MSR, card notification, logging) and print them
 * through SetOutputText or SetOutputTextLog, tagged with the ident the SDK supplies.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Threading;

namespace USDKDemo
{
    internal partial class SDKDemo
    {
        private SDKDemoTerminalApp.UICatalogTopLevel Form;
        private const int port = 1025;
        bool pinMode = false;
        System.Text.StringBuilder codes;
        IDTechSDK.IDT_Device.connectionInfo currentFlags = null;
        IDTechSDK.IDTTransactionData lastcData;
        byte[] lastRawData;
        byte[] lastUnencryptedTags;
        List<string> connectedDeviceList = new List<string>();

        private string _lastIP = "";
        private string _lastFW = "";
        private string _lastTransfer = "";
        private string _lastCAPK = "";

        public string memo;
        public IDTechSDK.Configs.InstallRules rules;
        public List<IDTechSDK.Configs.DeviceCommand> cmds;
        int currentPiscesMenu = 0;
        private string lastconnectident = "";
        string currentFWFile = "";
        /// <summary>
        /// isVP8800 reads Form.currentDevice, so the form stored here must be non-null or that call
        /// throws NullReferenceException.
        /// </summary>
        public SDKDemo(SDKDemoTerminalApp.UICatalogTopLevel form) {
            this.Form = form;
        }
        #region +++++++++++ Application-specific Globals ++++++++++++++
        private System.Drawing.Color color_out = System.Drawing.Color.Black;
        private System.Drawing.Color color_in = System.Drawing.Color.Blue;
        /// <summary>
        /// color_error marks the failure lines written by the device actions. color_in and
        /// color_out colour incoming and outgoing traffic in LoggingCallback.
        /// </summary>
        private System.Drawing.Color color_error = System.Drawing.Color.Red;
        private System.Drawing.Color color_success = System.Drawing.Color.Green;
        private int lastPercent = -1;
        private bool inStartup;
        private int screenCounter = 0;
        private string[] properties = new string[] { "BackColor", "Dock",
                                                        "Font", "Location", "Margin", "Multiline", "Size", 
                                                        "Tag", "Text", "TextAlign", "ReadOnly", "ScrollBars",
                                                        "AutoSize", "Padding", "UseVisualStyleBackColor" };
        private bool ftSuccessful = false;
        private byte itemSelected;
        private int imageCounter = 1;
        private bool lastEncryptAES = false;
        private bool waitForBackground = false;
        private bool waitForImage = false;
        private string ssDirectory;
        private int fileCounter = 0;
        private string[] fileDownloads;
        private bool isSDCard = false;
        private string directory;
        private bool skipCheck = false;
        private int fwLoops = 0;
        private bool inTest = false;

        private Dictionary<string, IDTechSDK.RKI_KEY_TYPE> foundKeys = new Dictionary<string, IDTechSDK.RKI_KEY_TYPE>();
        private List<string> foundKeysName = new List<string>();
        private StringBuilder rkisb = new StringBuilder();
        
        string fwfileK81 = "";
        string fwfile88 = "";
        string fwfile98 = "";
        string fwip = "";

        string msrPromptData = "";
        string msrPromptIdent = "";

        private string mcpogIdent = "";
        private string command = "";
        private string currentIPAddress = "";
        private string cbIdent = "";
        #endregion

        int MaxOuputWindowsSize = int.MaxValue;
        bool keepInLoop = true;
        #region ++++++++++++ Device Connection Related ++++++++++++++++++
        Dictionary<string, IDTechSDK.IDT_Device.connectionInfo> listedDevices = new Dictionary<string, IDTechSDK.IDT_Device.connectionInfo>();
        bool inBuild = false;
        object buildLock = new object();
        bool suppressConnectNotification = false;
        IDTechSDK.EMV_RESULT_CODE lastResultCode = (IDTechSDK.EMV_RESULT_CODE)(-1);
        #endregion

        #region +++++++++++++++++++ File and config saving ++++++++++++++
        void saveSettings()
        {

        }
        void loadSettings()
        {

        }

        #endregion

        #region  ++++++++++++++  xCallbackX  ++++++++++++++++++

        /// 10-Key Prompt Callback
        void TenKeyCallback(IDTechSDK.IDT_DEVICE_Types sender, UInt16 screenID, string screenName,
                                        string data, string ident)
        {
            // Writes screen ID, screen name and entered data as three separate lines; the sender
            // device type is not used.
            SetOutputText("10-Key, Screen ID: " + screenID.ToString() + "\n", ident);
            SetOutputText("10-Key, Screen Name: " + screenName + "\n", ident);
            SetOutputText("10-Key, data: " + data + "\n", ident);
        }
        /// Button Prompt Callback
        void ButtonCallback(IDTechSDK.IDT_DEVICE_Types sender, UInt16 screenID, UInt16 itemID,
                                        string screenName, string buttonName, bool isLongPress, string ident)
        {
            // Prints four identifying lines, then the long-press flag. itemID is labelled as the
            // button ID, and buttonName as the object name.
            SetOutputText("Button Pressed, Screen ID: " + screenID.ToString() + "\n", ident);
            SetOutputText("Button Pressed, Button ID: " + itemID.ToString() + "\n", ident);
            SetOutputText("Button Pressed, Screen name: " + screenName + "\n", ident);
            SetOutputText("Button Pressed, Object name: " + buttonName + "\n", ident);

            if (isLongPress)
            {
                SetOutputText("Button Pressed, is LongPress: TRUE\n", ident);
            }
            else
            {
                SetOutputText("Button Pressed, is LongPress: FALSE\n", ident);
            }
        }
        /// Button Long Press Callback
        void LongPressCallback(IDTechSDK.IDT_DEVICE_Types sender, ushort screenID, byte area, string ident)
        {
            SetOutputText("Button Pressed, Screen ID: " + screenID.ToString() + "\n", ident);
            // Only area 0 is reported as top left; every other value, not only 1, is reported as
            // top right.
            if (area == 0)
            {
                SetOutputText("Top Left Long Press Detected \n", ident);
            }
            else
            {
                SetOutputText("Top Right Long Press Detected \n", ident);
            }
        }
        ////////////////////////
        // PIN Input Callback //
        ////////////////////////
        void pinInputCallback(string ident, IDTechSDK.IDTTransactionData transactionData)
        {
            // Dereferences transactionData directly, so this callback expects a non-null object.
            SetOutputText(": PIN Input Callback : " + transactionData.pin_KeyEntry + "\r\n", ident);
        }

        ///////////////////////
        // PIN Swipe Callback //
        ///////////////////////
        void pinSwipeCallback(string ident, IDTechSDK.IDTTransactionData transactionData)
        {
            SetOutputText("PIN Swipe Callback\r\n", ident);

            // Each track is printed only when both transactionData and that track are non-null, so
            // a null transactionData produces just the header line.
            if (transactionData != null && transactionData.msr_track1 != null)
            {
                SetOutputText("Track 1 - " + transactionData.msr_track1 + "\r\n", ident);
            }
            if (transactionData != null && transactionData.msr_track2 != null)
            {
                SetOutputText("Track 2 - " + transactionData.msr_track2 + "\r\n", ident);
            }
            if (transactionData != null && transactionData.msr_track3 != null)
            {
                SetOutputText("Track 3 - " + transactionData.msr_track3 + "\r\n", ident);
            }

        }

        void cardNotificationCallback(byte status, string ident)
        {
            SetOutputText("Card Notification Callback: ", ident);

            // Bits 2 and 3 (mask 12) carry the insertion state. Both set means inserted and both
            // clear means removed; if only one is set, neither message is printed.
            if ((status & 12) == 12)
            {
                SetOutputText("CARD INSERTED ", ident);
            }

            if ((status & 12) == 0)
            {
                SetOutputText("CARD REMOVED ", ident);
            }

            // Bits 0 and 1 (mask 3) carry the MSR result: neither set means unrecognised, bit 0 a
            // bad swipe, and bit 1 a good swipe. Status 14 prints CARD INSERTED and GOOD MSR
            // SWIPE, while status 0 prints CARD REMOVED and CANNOT RECOGNIZE MSR STRIP.
            if ((status & 3) == 0)
            {
                SetOutputText("CANNOT RECOGNIZE MSR STRIP ", ident);
            }

            if ((status & 1) == 1)
            {
                SetOutputText("BAD MSR SWIPE - NO DATA CAPTURED ", ident);
            }

            if ((status & 2) == 2)
            {
                SetOutputText("GOOD MSR SWIPE - DATA CAPTURED ", ident);
            }

            // The line break is written only when bit 1 is set, so other notifications leave the
            // line open for the next output.
            if ((status & 2) == 2)
            {
                SetOutputText("\r\n", ident);
            }
        }

        ///////////////////////
        // PIN Failure Callback //
        ///////////////////////
        void pinFailureCallback(string ident, IDTechSDK.RETURN_CODE errorCode)
        {
            // Writes the failure label and the error text with no line break between or after
            // them, then increments screenCounter.
            SetOutputText("PIN FAILURE", ident);
            SetOutputText(IDTechSDK.errorCode.getErrorString(errorCode), ident);
            screenCounter++;
        }

        //////////////////////////
        // PIN Timeout Callback //
        //////////////////////////
        void pinTimeoutCallback(string ident)
        {
            SetOutputText("PIN Timeout Callback\r\n", ident);
        }
        //////////////////////////
        // PIN Cancel Prompt Callback //
        //////////////////////////
        void pinCancelPromptCallback(string ident)
        {
            SetOutputText("PIN Cancel Prompt Callback\r\n", ident);
        }
        ///////////////////////
        // MSR Swipe Callback //
        ///////////////////////
        void msrSwipeCallback(string ident, IDTechSDK.IDTTransactionData transactionData)
        {
            SetOutputText("MSR Swipe Callback\r\n", ident);
            // Card data output is delegated to displayCardData with the same ident.
            displayCardData(transactionData, ident);
        }

        ///////////////////////
        // MSR Failure Callback //
        ///////////////////////
        void msrFailureCallback(string ident, IDTechSDK.RETURN_CODE errorCode)
        {
            // The SDK error code is turned into text through errorCode.getErrorString and written
            // on one line.
            SetOutputText("MSR Failure Callback : " + IDTechSDK.errorCode.getErrorString(errorCode) + "\r\n", ident);
        }

        //////////////////////////
        // MSR Timeout Callback //
        //////////////////////////
        void msrTimeoutCallback(string ident)
        {
            SetOutputText("MSR Timeout Callback\r\n", ident);
        }

        ////////////////////
        // Logging Callback //
        ////////////////////
        void LoggingCallback(byte[] data, bool isOutgoing, DateTime timestamp, string ident)
        {
            // Builds each log line as time, direction and hex payload, for example "09:05:03.042
            // OUT: " followed by the bytes. Incoming data uses the defaults color_in and IN;
            // outgoing data switches to color_out and OUT.
            string timeText = timestamp.ToString("HH:mm:ss.fff") + "  ";
            System.Drawing.Color c = color_in;
            string direction = "IN: ";
            if (isOutgoing)
            {
                c = color_out;
                direction = "OUT: ";
            }
            // Log lines go through SetOutputTextLog with an explicit colour, whereas the event
            // callbacks above use SetOutputText.
            SetOutputTextLog(timeText + direction + IDTechSDK.Common.getHexStringFromBytes(data), c, ident);
        }






        #endregion

        #region ++++++++++++ EMV Callbacks ++++++++++++++        


      
        IDTechSDK.EMV_Callback emvc;



        #endregion

        #region ++++++++++++++++++++ SSCOM / ASCII Related ++++++++++++++++++
        string NEONAME = "NEO2";
        /// <summary>
        /// Returns true when Form.currentDevice is VP8800 or equals NEONAME, which holds NEO2. A
        /// null currentDevice becomes an empty string and gives false. Only Form.currentDevice
        /// decides the result.
        /// </summary>
        bool isVP8800() {
            string cd = Form.currentDevice ?? "";
            string rd = "";
            return cd.Equals("VP8800") || rd.Equals("VP8800") || cd.Equals(NEONAME) || rd.Equals("NEO2");
        }


        #endregion

        #region  +++++++++++++ File Transfer / Firmware Related +++++++++++++++++++++


        #endregion


        #region ++++++++++++++ RKI Related ++++++++++++++++++++
        #endregion


        #region ++++++++++++++++ Utility Functions ++++++++++++++++++


        private void closeAllDevices()
        {
            // Takes no ident, so the call is not tied to any single device.
            IDTechSDK.IDT_Device.closeAllCommConnections();
        }
        public static string GetTimestamp()
        {
            // Uses the same HH:mm:ss.fff format and two-space suffix as the prefix LoggingCallback
            // builds, so timestamps from both line up.
            return DateTime.Now.ToString("HH:mm:ss.fff") + "  ";
        }

        #endregion
    }
}
