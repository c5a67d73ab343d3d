/*
 * Handles EMV kernel callbacks for the demo's on-screen LCD and PIN pad, along with a set of
 * button handlers that each send one device command. processEMVCallback receives each callback,
 * passes those with a display mode to IDTechSoftwareDevice.UpdateEMVResponse, and routes the
 * callback by type. UI requests render text or selection screens, PIN requests either go to
 * callbackEMV or start on-screen entry with pinMode set, and PAN encryption requests hand a prompt
 * to DisplayMSRPrompMethod. The Enter, Cancel and Backspace handlers later read pinMode, the
 * buffered IDTechSoftwareDevice.m_posOnlinePIN and the stored IDTechSoftwareDevice.emvCallbackInfo
 * to decide what response to send. So a callback must be processed before those buttons have
 * anything to act on. Most remaining handlers read the ident, make one controller call, and log
 * either success or the hex return code followed by the extended error.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IDTechSDK;
using System.Net;
using System.IO;
using System.Net.Http;

namespace USDKDemo
{
    internal partial class SDKDemo{

        /// <summary>
        /// Queries the EMV configuration check value for the device chosen by getIdentValue, then
        /// logs either the value or the failure code with its description.
        /// </summary>
        private void btnGetConfigurationCV_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            String emvConfiCV = "";

            // The value arrives only through the ref string; on failure it stays empty and is not
            // shown.
            RETURN_CODE rt = IDT_Device.SharedController.emv_getEMVConfigurationCheckValue(ref emvConfiCV, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("EMV Configuration Check Value: "
                    + emvConfiCV + "\r\n", ident);
            }
            else
            {
                // The return code is cast to int and printed in hex, so a code of 255 is printed
                // as "0xFF", followed by the text from errorCode.getErrorString.
                tbOutputAppendText("EMV Configuration Check Value failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                // Adds the device's last extended error to the log, so the primary code and the
                // detail appear together.
                checkLastExtendedErrorCode(ident);
            }
        }

        private void showPINPad(bool showPINButton)
        {

        }

        private void showMenuPad(bool showPINButton)
        {

        }

        private void processEMVCallback(EMV_Callback emvCallback, String ident)
        {
            // Callbacks whose display mode is NONE are not passed to the software device by this
            // path; every other mode is, before any branch below runs.
            if (emvCallback.lcd_displayMode != EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_NONE) {
                IDTechSoftwareDevice.UpdateEMVResponse(emvCallback);
            }

            // The four type checks below test different enum values, so a single callback enters
            // at most one of these blocks.
            if (emvCallback.callbackType == EMV_CALLBACK_TYPE.EMV_CALLBACK_TYPE_USER_INTERFACE_REQUEST)
            {
                if (emvCallback.lcd_displayMode == EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_NOTIFICATION)
                {
                    // A notification clears the output LCD by setting empty text; no response is
                    // sent from here.
                    SetOutputTextLCD("", ident);
                }
                else if (emvCallback.lcd_displayMode == EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_MESSAGE ||
                    emvCallback.lcd_displayMode == (EMV_LCD_DISPLAY_MODE)242 ||
                    emvCallback.lcd_displayMode == (EMV_LCD_DISPLAY_MODE)243)
                {
                    // Message mode and the raw values 242 and 243 are all rendered the same way,
                    // as plain text, and nothing is sent back to the device.
                    showMessageOnLCD(emvCallback.language, emvCallback.lcd_messages, ident);
                }
                else if (emvCallback.lcd_displayMode == (EMV_LCD_DISPLAY_MODE)244)
                {
                    // Value 244 is rendered and then answered immediately with a response carrying
                    // the same mode and a value of 0, so no button press is needed to continue.
                    showMessageOnLCD(emvCallback.language, emvCallback.lcd_messages, ident);
                    tbOutputAppendText("Mode 4 Callback - Awaiting Response.  \r\n", ident);
                    IDT_Device.SharedController.emv_callbackResponseLCD((EMV_LCD_DISPLAY_MODE)244, 0, ident);
                }
                else
                {
                    // Any other display mode goes to processLCDMenuSelect, which reads the stored
                    // IDTechSoftwareDevice.emvCallbackInfo rather than this argument.
                    processLCDMenuSelect(ident);
                }
            }

            if (emvCallback.callbackType == EMV_CALLBACK_TYPE.EMV_CALLBACK_TYPE_PIN_ENTRY_REQUEST)
            {
                if (emvCallback.pin_pinMode == EMV_PIN_MODE.EMV_PIN_MODE_ONLINE_SO_PINPAD ||
                    emvCallback.pin_pinMode == EMV_PIN_MODE.EMV_PIN_MODE_OFFLINE_SO_PINPAD)
                {
                    // callbackEMV takes no arguments, so the ident and the callback must be placed
                    // in the shared fields cbIdent and emvc before it is called.
                    cbIdent = ident;
                    emvc = emvCallback;
                    callbackEMV();
                }
                else
                {
                    // Other PIN modes use the on-screen pad: the prompt is shown, the PIN buffer
                    // is emptied, and pinMode is set so the next Enter or Cancel click answers
                    // this request directly.
                    processPINPad(ident);
                    showMessageOnLCD(emvCallback.language, emvCallback.lcd_messages, ident);
                    pinMode = true;
                }
            }

            if (emvCallback.callbackType == EMV_CALLBACK_TYPE.EMV_CALLBACK_TYPE_HYBRID_PIN_ENTRY_REQUEST)
            {
                // Hybrid PIN entry gets the same on-screen handling, so Enter later answers it
                // through emv_callbackResponsePIN because pinMode is set.
                processPINPad(ident);
                showMessageOnLCD(emvCallback.language, emvCallback.lcd_messages, ident);
                pinMode = true;
            }

            if (emvCallback.callbackType == EMV_CALLBACK_TYPE.EMV_CALLBACK_TYPE_ENCRYPT_PAN_REQUEST)
            {
                showMessageOnLCD(emvCallback.language, emvCallback.lcd_messages, ident);
                // DisplayMSRPrompMethod takes no arguments and reads msrPromptData and
                // msrPromptIdent, so both fields are set before it is called; the hex payload is
                // fixed and passed as-is.
                msrPromptData = "022601803F4D286BA49B3B303135393032373D39393939393939393939393939393939393D343130343130333030303030303030303030303030333336343738313139303030303031343039303D30303030303030303030303030303030303D3D303D353438353936303336343738313730363F33DB35EA39AAD494725F4DF6C5C461B2B3F8C513AA241CC9BA4CC13B7A30C77D15E71D986317CC72B928CBCCEA1FA1F192873798937CE93C2DA73E459728FA5E2C5DA0767905DC8501A2693F1784C1FF502E917602B9C375A2E7D9B60F22EC54D0B0AB365D93660C99483F2ECD09C68A2721E51AABCA5B08290000000000000000000000000000000000000000000000000000000000000000000000000000000036333754393434323535629949000000000001F5DACE03";
                msrPromptIdent = ident;
                DisplayMSRPrompMethod();
            }
        }

        /// <summary>
        /// Prepares the screen for UI modes that need a choice, using the callback stored in
        /// IDTechSoftwareDevice.emvCallbackInfo; it does nothing until a callback has been stored.
        /// </summary>
        private void processLCDMenuSelect(String ident)
        {
            //Handle menu key presses. This is just a suggestion. 
            //Take any action necessary for your UI when the menu key is pressed. 

            if (IDTechSoftwareDevice.emvCallbackInfo is null)
            {
                return;
            }
            // Only UI requests are handled; if the stored callback is a PIN request, this method
            // does nothing.
            if (IDTechSoftwareDevice.emvCallbackInfo.callbackType == EMV_CALLBACK_TYPE.EMV_CALLBACK_TYPE_USER_INTERFACE_REQUEST)
            {
                switch (IDTechSoftwareDevice.emvCallbackInfo.lcd_displayMode)
                {
                    // Cancel, confirmation, notification, OK, keypad and yes/no modes need no
                    // extra screen here, so they share one empty case.
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_CANCEL:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_CONFIRMATION_CODE_PINPAD_OK_CANCEL:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_NOTIFICATION:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_OK:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_OK_CANCEL:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_PINPAD:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_YES_NO:
                        {
                            break;
                        }
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_APP_SELECT:
                        {
                            // App select lists the candidate applications, each numbered by its id
                            // byte, and brings up the pad for picking one.
                            showMessageOnLCD(IDTechSoftwareDevice.emvCallbackInfo.language, IDTechSoftwareDevice.emvCallbackInfo.lcd_messages, ident);
                            showPINPad(true);
                            break;
                        }
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_GRID_MENU_DYNAMIC:
                        {
                            // The dynamic grid menu uses the menu pad instead of the PIN pad.
                            showMessageOnLCD(IDTechSoftwareDevice.emvCallbackInfo.language, IDTechSoftwareDevice.emvCallbackInfo.lcd_messages, ident);
                            showMenuPad(true);
                            break;
                        }
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_LANGUAGE_SELECT:
                        {
                            // Language select shows language names; showMessageOnLCD converts each
                            // code through getLanguageCode.
                            showMessageOnLCD(IDTechSoftwareDevice.emvCallbackInfo.language, IDTechSoftwareDevice.emvCallbackInfo.lcd_messages, ident);
                            showPINPad(true);
                            break;
                        }
                }
            }
        }

        private void processPINPad(string ident)
        {
            // Shows message 9 in the language from convertLang, brings up the pad, and empties the
            // shared PIN buffer, so Backspace and Enter start from zero digits.
            SetOutputTextLCD(getLCDDisplayMessage(convertLang(), 9), ident);
            showPINPad(true);
            IDTechSoftwareDevice.m_posOnlinePIN = "";
        }

        //Language code : Language Str : Language
        //"FR" : "Français": french
        //"EF" : "English - Français": english
        //"ES" : "Español": spanish
        //"PT" : "Português": porteguese
        //"ZH" : "中文": Chinese
        //"JA" : "日本語" : Japaness
        
        public static String getLCDDisplayMessage(byte[] language, int id)
        {
            // Ids above 126 return an empty string before any lookup; any other id is cast
            // straight to the message identifier enum.
            if (id > 126)
            {
                return "";
            }
            else
            {
                string messageLine1 = "";
                string messageLine2 = "";
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                // Only the first two bytes are decoded and then upper-cased, so "fr" becomes "FR";
                // an array shorter than two bytes makes GetString throw.
                string languageStr = asciiEncoding.GetString(language, 0, 2).ToUpper();
                // Any code that is not listed below, including "EN", keeps the ENGLISH default.
                DisplayMessages.DISPLAY_MESSAGE_LANGUAGE messageLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.ENGLISH;
                if (languageStr.Equals("FR")) messageLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.FRANCAIS;
                if (languageStr.Equals("EF")) messageLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.ENGLISH_FRANCAIS;
                if (languageStr.Equals("ES")) messageLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.ESPANOL;
                if (languageStr.Equals("PT")) messageLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.PORTUGUESA;
                if (languageStr.Equals("ZH")) messageLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.ZHONGWEN;
                if (languageStr.Equals("JA")) messageLanguage = DisplayMessages.DISPLAY_MESSAGE_LANGUAGE.NIHONGO;
                // The table returns two lines through ref arguments, and they are joined with
                // CRLF, so lines "A" and "B" give "A\r\nB".
                DisplayMessages.retrieveMessage(messageLanguage, (DisplayMessages.DISPLAY_MESSAGE_IDENTIFIER)id, ref messageLine1, ref messageLine2);
                return messageLine1 + "\r\n" + messageLine2;
            }

        }
        /// <summary>
        /// Supplies the language bytes used by getLCDDisplayMessage, taken from the code last
        /// stored by getLanguageCode; null or any length other than 2 falls back to a fixed
        /// two-byte code.
        /// </summary>
        private static byte[] convertLang()
        {
            if (_sLanguage == null)
            {
                return new byte[] { 0x45, 0x4E };
            }
            else if (_sLanguage.Length != 2)
            {
                return new byte[] { 0x45, 0x4E };
            }

            // _sLanguage is stored upper-cased, so these bytes already match the comparisons in
            // getLCDDisplayMessage.
            return System.Text.Encoding.ASCII.GetBytes(_sLanguage);
        }
        /// <summary>
        /// Maps a two-letter code to a display name and also stores that code upper-cased for
        /// convertLang; comparisons ignore case, so "Es" and "sp" both return "ESPANOL". A null
        /// argument throws at ToUpper before any comparison.
        /// </summary>
        public static String getLanguageCode(String sLanguage)
        {
            // The code is stored before matching, so an unsupported code is still recorded even
            // though "(Unsupported)" is returned.
            _sLanguage = sLanguage.ToUpper();
            if (String.Compare(sLanguage, "en", true) == 0)
            {
                return "ENGLISH";
            }
            else if (String.Compare(sLanguage, "fr", true) == 0)
            {
                return "FRANCAIS";
            }
            else if (String.Compare(sLanguage, "sp", true) == 0 || String.Compare(sLanguage, "es", true) == 0)
            {
                return "ESPANOL";
            }
            else if (String.Compare(sLanguage, "zh", true) == 0)
            {
                return "中文";
            }
            else if (String.Compare(sLanguage, "pt", true) == 0)
            {
                return "PORTUGUESA";
            }
            else if (String.Compare(sLanguage, "ef", true) == 0)
            {
                return "ENGLISH-FRANCAIS";
            }
            else if (String.Compare(sLanguage, "ja", true) == 0)
            {
                return "日本語";
            }
            else
            {
                return "(Unsupported)";
            }
        }

        private void showMessageOnLCD(byte[] language, byte[] message, String ident)
        {
            // The stored callback's display mode decides the numbering and footer below, so
            // without a stored callback nothing is drawn.
            if (IDTechSoftwareDevice.emvCallbackInfo is null)
            {
                return;
            }
            if (message == null)
            {
                return;
            }
            // Entries start with an id byte; if its top bit is set, the next byte is a message
            // number to look up, otherwise ASCII text follows up to a 0x1C separator.
            StringBuilder lcdText = new StringBuilder();
            int i = 0;
            while (i < message.Length)
            {
                // The id byte is consumed first; if it is the last byte of the array, the inner
                // check fails and it adds nothing.
                byte id = message[i++];
                if (i < message.Length)
                {
                    if ((id & 0x80) == 0x80)
                    {
                        // For example, bytes 0x81 0x09 append message 9 in the given language; the
                        // byte is widened to int for the id.
                        lcdText.Append(getLCDDisplayMessage(language, message[i++]));
                    }
                    else
                    {
                        StringBuilder entryText = new StringBuilder();
                        // Text is copied one byte at a time as ASCII until a separator or the end
                        // of the array; the separator itself is not consumed here.
                        while (i < message.Length && message[i] != 0x1c)
                        {
                            entryText.Append(Encoding.ASCII.GetString(new byte[] { message[i++] }, 0, 1));
                        }
                        if (IDTechSoftwareDevice.emvCallbackInfo.lcd_displayMode == EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_LANGUAGE_SELECT)
                        {

                            // Language entries appear as "<decimal id> : <name>", so id 1 with
                            // text "fr" gives "1 : FRANCAIS". Each call also overwrites
                            // _sLanguage, so the last entry listed becomes the code convertLang
                            // returns.
                            lcdText.Append(String.Format("{0:D}", id) + " : " + getLanguageCode(entryText.ToString()));
                        }
                        else if (IDTechSoftwareDevice.emvCallbackInfo.lcd_displayMode == EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_APP_SELECT)
                        {
                            // App entries appear as "<decimal id> : <label>" using the raw text.
                            lcdText.Append(String.Format("{0:D}", id) + " : " + entryText);
                        }
                        else
                        {
                            lcdText.Append(entryText.ToString());
                        }
                    }
                    // Skips the byte after each entry, which is the 0x1C separator in the text
                    // case, before checking for more entries.
                    i++;
                    // A line break is added only when more bytes follow, so the last entry has no
                    // trailing newline.
                    if (i < message.Length)
                    {
                        lcdText.AppendLine();
                    }
                }
            }
            // Selection modes add a footer prompt and use the three-argument SetOutputTextLCD with
            // true; all other modes use the two-argument form.
            if (IDTechSoftwareDevice.emvCallbackInfo.lcd_displayMode == EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_LANGUAGE_SELECT)
            {
                lcdText.AppendLine("");
                lcdText.Append("--Select Language--");
                SetOutputTextLCD(lcdText.ToString(), ident, true);
            }
            else if (IDTechSoftwareDevice.emvCallbackInfo.lcd_displayMode == EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_APP_SELECT)
            {
                lcdText.AppendLine("");
                lcdText.Append("--Select App--");
                SetOutputTextLCD(lcdText.ToString(), ident, true);
            }
            else
            {
                SetOutputTextLCD(lcdText.ToString(), ident);
            }
        }

        private void btnPINPadBack_Click(object sender, EventArgs e)
        {
            InputNumBackspace();
        }
        /// <summary>
        /// Removes the last buffered PIN digit and redraws the masked prompt, but only while the
        /// stored callback is a PIN or hybrid PIN request.
        /// </summary>
        private void InputNumBackspace()
        {
            String ident = getIdentValue();

            if (IDTechSoftwareDevice.emvCallbackInfo is null)
            {
                return;
            }
            if ((IDTechSoftwareDevice.emvCallbackInfo.callbackType == EMV_CALLBACK_TYPE.EMV_CALLBACK_TYPE_PIN_ENTRY_REQUEST)
                || (IDTechSoftwareDevice.emvCallbackInfo.callbackType == EMV_CALLBACK_TYPE.EMV_CALLBACK_TYPE_HYBRID_PIN_ENTRY_REQUEST))
            {
                switch (IDTechSoftwareDevice.emvCallbackInfo.pin_pinMode)
                {
                    // A stored PIN mode of NONE only hides the pad.
                    case EMV_PIN_MODE.EMV_PIN_MODE_NONE:
                        {
                            showPINPad(false);
                            break;
                        }

                    // These three modes share the editing path; any other PIN mode matches no case
                    // and the click does nothing.
                    case EMV_PIN_MODE.EMV_PIN_MODE_ONLINE_DUKPT:
                    case EMV_PIN_MODE.EMV_PIN_MODE_ONLINE_MKSK:
                    case EMV_PIN_MODE.EMV_PIN_MODE_OFFLINE:
                        {
                            int nPINLen = IDTechSoftwareDevice.m_posOnlinePIN.Length;
                            if (nPINLen > 0)
                            {
                                // Drops one character, so "1234" becomes "123" and a single digit
                                // becomes an empty string.
                                if (nPINLen > 1)
                                {
                                    IDTechSoftwareDevice.m_posOnlinePIN = IDTechSoftwareDevice.m_posOnlinePIN.Substring(0, nPINLen - 1);
                                }
                                else
                                {
                                    IDTechSoftwareDevice.m_posOnlinePIN = "";
                                }

                                // Redraws prompt message 9 with the mask from getPIN_MASK for the
                                // shortened PIN on the next line.
                                var pinMessage = getLCDDisplayMessage(convertLang(), 0x09);
                                pinMessage += "\r\n";
                                pinMessage += getPIN_MASK(IDTechSoftwareDevice.m_posOnlinePIN);
                                SetOutputTextLCD(pinMessage, ident);
                            }
                            else
                            {
                                // With an empty buffer there is nothing to delete, so a warning
                                // beep is played instead.
                                IDTechSoftwareDevice.WarringBeep();
                            }
                            break;
                        }

                }
            }
        }

        /// <summary>
        /// Posts a UTF-8 XML body and returns the response text on 200 OK. It returns "ERROR: "
        /// plus the message when a WebException is raised while writing or reading, and null for a
        /// non-OK status that does not throw; other exception types propagate.
        /// </summary>
        private String postXMLData(String destinationUrl, String requestXml, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(destinationUrl);

            // SecurityProtocol is a process-wide ServicePointManager setting, so it also applies
            // to later connections made elsewhere in the program.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            byte[] bytes;
            bytes = System.Text.Encoding.UTF8.GetBytes(requestXml);
            request.ContentType = "text/xml; encoding='utf-8'";
            // The length comes from the encoded byte count, not the string length, so multi-byte
            // characters are counted correctly.
            request.ContentLength = bytes.Length;
            request.Method = "POST";
            // Timeout is in milliseconds and applies to both GetRequestStream and GetResponse.
            request.Timeout = timeout;
            try
            {
                // The request stream is written in full and disposed before GetResponse is called,
                // as HttpWebRequest requires.
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (WebException we)
            {
                return "ERROR: " + we.Message;
            }

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException we)
            {
                return "ERROR: " + we.Message;
            }
            return null;
        }

        /// <summary>
        /// Enter either answers a pending on-screen PIN request with the buffered digits or,
        /// outside pinMode, runs threadResponseEnter on a background thread so the UI thread is not
        /// blocked.
        /// </summary>
        private void btnPINPadEnter_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            if (pinMode)
            {
                // pinMode is cleared before responding, so a second click takes the other branch
                // instead of resending the PIN.
                pinMode = false;
                // The PIN goes out as ASCII bytes with the mode always set to OFFLINE, whether the
                // request was plain or hybrid.
                IDT_Device.SharedController.emv_callbackResponsePIN
                    (EMV_PIN_MODE.EMV_PIN_MODE_OFFLINE, null, Encoding.ASCII.GetBytes(IDTechSoftwareDevice.m_posOnlinePIN), ident);
                // The key log codes and the LCD are reset once the PIN has been sent.
                codes = new StringBuilder();
                SetOutputTextLCD(null, ident);
            }
            else
            {
                Thread _tidEMV = new Thread(threadResponseEnter);
                // As a background thread it does not keep the process alive on exit.
                _tidEMV.IsBackground = true;
                _tidEMV.Start();
            }
        }
        /// <summary>
        /// Sends the cancel response that matches the stored callback: a UI response for selection
        /// and grid modes, a PIN response with mode NONE for PIN requests, and the _ETC variant for
        /// hybrid requests.
        /// </summary>
        private void threadResponseCancel(String ident)
        {
            if (IDTechSoftwareDevice.emvCallbackInfo is null)
            {
                return;
            }
            if (IDTechSoftwareDevice.emvCallbackInfo.callbackType == EMV_CALLBACK_TYPE.EMV_CALLBACK_TYPE_USER_INTERFACE_REQUEST)
            {
                switch (IDTechSoftwareDevice.emvCallbackInfo.lcd_displayMode)
                {
                    // These UI modes get no response from this method.
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_CANCEL:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_CONFIRMATION_CODE_PINPAD_OK_CANCEL:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_NOTIFICATION:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_OK:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_OK_CANCEL:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_PINPAD:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_YES_NO:
                        {
                            break;
                        }
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_APP_SELECT:
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_LANGUAGE_SELECT:
                        {
                            // App and language selection are answered with CANCEL mode and value
                            // 0, and then the menu pad is hidden.
                            IDT_Device.SharedController.emv_callbackResponseLCD
                               (EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_CANCEL,
                                0, ident);
                            showMenuPad(false);
                            break;
                        }
                    case EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_GRID_MENU_DYNAMIC:
                        {
                            // The grid menu hides the pad first, then answers with its own mode
                            // and value 0x43 rather than CANCEL.
                            showMenuPad(false);
                            IDT_Device.SharedController.emv_callbackResponseLCD
                                (EMV_LCD_DISPLAY_MODE.EMV_LCD_DISPLAY_MODE_GRID_MENU_DYNAMIC,
                                0x43, ident);
                            break;
                        }

                }
            }
            else if (IDTechSoftwareDevice.emvCallbackInfo.callbackType == EMV_CALLBACK_TYPE.EMV_CALLBACK_TYPE_PIN_ENTRY_REQUEST)
            {
                IDT_Device.SharedController.emv_callbackResponsePIN(EMV_PIN_MODE.EMV_PIN_MODE_NONE, null, null, ident);
                showPINPad(false);
            }
            else if (IDTechSoftwareDevice.emvCallbackInfo.callbackType == EMV_CALLBACK_TYPE.EMV_CALLBACK_TYPE_HYBRID_PIN_ENTRY_REQUEST)
            {
                // Hybrid requests are cancelled through emv_callbackResponsePIN_ETC, while plain
                // PIN requests use emv_callbackResponsePIN above.
                IDT_Device.SharedController.emv_callbackResponsePIN_ETC(EMV_PIN_MODE.EMV_PIN_MODE_NONE, null, null, ident);
                showPINPad(false);
            }
        }
        /// <summary>
        /// Cancel is ignored while inTest is set. In pinMode the PIN request is answered directly;
        /// otherwise threadResponseCancel runs on a task while the UI is cleared at once.
        /// </summary>
        private void btnPINPadCancel_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            if (inTest)
            {
                return;
            }
            if (pinMode)
            {
                // pinMode is cleared first, as in the Enter handler, so a repeated click does not
                // send a second PIN response.
                pinMode = false;
                IDT_Device.SharedController.emv_callbackResponsePIN(EMV_PIN_MODE.EMV_PIN_MODE_NONE, null, null, ident);
                IDTechSoftwareDevice.m_posOnlinePIN = "";
                codes = new StringBuilder();
                SetOutputTextLCD(null, ident);
            }
            else
            {
                // The lambda captures ident as read at click time, and the LCD and codes below may
                // be cleared before the task sends its response.
                Task.Run(() =>
                {
                    threadResponseCancel(ident);
                });
                codes = new StringBuilder();
                SetOutputTextLCD(null, ident);
            }
        }

        private void rbEMV_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void btnControBeepWithSW_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // Passing false hands the beeper to software; SoftwareController.softwareControlBeeper
            // is set only when the device accepts, so a rejected call leaves it unchanged.
            rt = IDT_Device.SharedController.config_setBeeperController(false, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                SoftwareController.softwareControlBeeper = true;
                tbOutputAppendText("Beep controller with SW successfully\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Beep controller with SW failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btnsetMerchantRecord(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // Sends merchant record 1 with true, a fixed identifier string and null as the last
            // argument; nothing here is read from the form.
            rt = IDT_Device.SharedController.device_setMerchantRecord(1, true, "pass.example.merchant", null, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Merchant Record successfully\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Merchant Record failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btngetMerchantRecord(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;

            byte[] merchantRecord = null;
            // The record starts null and is filled through ref; it is formatted as hex only on
            // success.
            rt = IDT_Device.SharedController.device_getMerchantRecord(1, ref merchantRecord, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Merchant Record successfully:\r\n" + Common.getHexStringFromBytes(merchantRecord) + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Get Merchant Record failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void customdisplay(bool turnOn)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // The same call starts or stops custom display mode, and turnOn only changes which
            // success text is logged.
            rt = IDT_Device.SharedController.lcd_customDisplayMode(turnOn, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (turnOn)
                {
                    tbOutputAppendText("Custom display mode start successfully\r\n", ident);
                }
                else
                {
                    tbOutputAppendText("Custom display mode stop successfully\r\n", ident);
                }
            }
            else
            {
                tbOutputAppendText("Custom display failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void notifications(bool turnOn)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // Sends reading characteristic 2 when turnOn is true and 1 otherwise; the log reports
            // this as notifications ON or OFF.
            rt = IDT_Device.SharedController.icc_setReadingCharacteristics(((turnOn) ? 2 : 1), ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Notifications set to" + ((turnOn) ? "ON" : "OFF") + ":\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set notifications failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btnclearLineNumber_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            int nLine = 0;
            try
            {
                // Convert.ToInt32 throws on empty or non-numeric text, which is reported as
                // invalid parameters and stops before any device call.
                nLine = Convert.ToInt32(Controls.tblcdLine.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Parameters\r\n", ident);
                return;
            }

            if (Controls.tblcdLine.Text.ToString().Length == 0)
            {
                tbOutputAppendText("Missing Required Parameters\r\n", ident);
                return;
            }
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // Clears the parsed line number; the full-display handler makes the same call with 0.
            rt = IDT_Device.SharedController.lcd_clearDisplay(nLine, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Clear Line Number Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Clear Line Number failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btnclearDisplay_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            rt = IDT_Device.SharedController.lcd_clearDisplay(0, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Clear Display Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Clear Line Number failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btnclearAllLines_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // Uses the separate all-lines call, which takes no line number.
            rt = IDT_Device.SharedController.lcd_clearAllLines(ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Clear Display Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Clear Line Number failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btnsavePrompt_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();

            // An empty prompt box is caught here before parsing; any non-numeric text then fails
            // the parse below.
            if (Controls.tbLCDPrompt.Text.ToString().Length == 0)
            {
                tbOutputAppendText("Missing Required Parameters\r\n", ident);
                return;
            }
            int prompt = 0;
            try
            {
                prompt = Convert.ToInt32(Controls.tbLCDPrompt.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Parameters\r\n", ident);
                return;
            }
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // The message text is passed as typed, so an empty message box is still sent with the
            // prompt number.
            rt = IDT_Device.SharedController.lcd_savePrompt(prompt,
                                                                    Controls.tbLCDMessage.Text.ToString(),
                                                                    ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Save Prompt Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Save Prompt failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btndisplayPrompt_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            // Both boxes must be non-empty before parsing, and either parse failure stops the
            // call.
            if ((Controls.tbLCDPrompt.Text.ToString().Length == 0) || (Controls.tblcdLine.Text.ToString().Length == 0))
            {
                tbOutputAppendText("Missing Required Parameters\r\n", ident);
                return;
            }
            int prompt = 0;
            int nLine = 0;
            try
            {
                prompt = Convert.ToInt32(Controls.tbLCDPrompt.Text.ToString());
                nLine = Convert.ToInt32(Controls.tblcdLine.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Parameters\r\n", ident);
                return;
            }
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            rt = IDT_Device.SharedController.lcd_displayPrompt(prompt, nLine, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Display Prompt Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Display Prompt failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btndisplayMessage_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            if (Controls.tblcdLine.Text.ToString().Length == 0)
            {
                tbOutputAppendText("Missing Required Parameters\r\n", ident);
                return;
            }
            int nLine = 0;
            try
            {
                nLine = Convert.ToInt32(Controls.tblcdLine.Text.ToString());
            }
            catch
            {
                tbOutputAppendText("Invalid Parameters\r\n", ident);
                return;
            }
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // Shows the typed message on the parsed line; only the line box is checked, and the
            // message may be empty.
            rt = IDT_Device.SharedController.lcd_displayMessage(nLine,
                                                                        Controls.tbLCDMessage.Text.ToString(), ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Display Message Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Display Message failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }


        private void startMonitor()
        {
            String ident = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // Starts socket connection monitoring with true, false, 10 and 0; this call takes no
            // ident, which is used only for logging.
            rt = IDT_Device.SharedController.ip_monitorSocketConnectionStatus(true, false, 10, 0);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("IP Monitoring Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("IP Monitoring failed Error Code: 0x" + String.Format("{0:X}", (int)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }

        }
        private void stopMonitor()
        {
            String ident = getIdentValue();
            RETURN_CODE rt = RETURN_CODE.RETURN_CODE_DO_SUCCESS;
            // Uses the same arguments as startMonitor with the first flag set to false to stop
            // monitoring.
            rt = IDT_Device.SharedController.ip_monitorSocketConnectionStatus(false, false, 10, 0);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("IP Monitoring Stop Successful\r\n", ident);
            }
            else
            {
                tbOutputAppendText("IP Monitoring Stop failed Error Code: 0x" + String.Format("{0:X}", (int)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }

        private void btnenableBacklight_Click(object sender, EventArgs e)
        {
            String ident = getIdentValue();
            RETURN_CODE rt = (RETURN_CODE.RETURN_CODE_DO_SUCCESS);
            // Turns the backlight on; this handler never sends false, so it cannot turn the
            // backlight off.
            rt = IDT_Device.SharedController.lcd_enableBacklight(true, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Backlight Enabled Successful\r\n", ident);

            }
            else
            {
                tbOutputAppendText("Backlight Enabled failed Error Code: 0x"
                                   + String.Format("{0:X}", (int)rt)
                                   + ": " + errorCode.getErrorString(rt) + "\r\n",
                                   ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
    }
}
