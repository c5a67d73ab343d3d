/*
 * Handlers that set auto poll mode and query the reader's product type, processor type, hardware
 * description, MCU unique ID and module version. Each makes a single IDT_Device.SharedController
 * call for the device chosen by getIdentValue. Where the code has a mapping, it turns raw answers
 * into readable text: product bytes through Common.getProductName, processor type by its first
 * byte, and hardware strings through getHardwareDes. The UID and module version are printed as
 * returned. Failures print the return code in hex with its text, then call
 * checkLastExtendedErrorCode.
 */
using System;

using Terminal.Gui;
using IDTechSDK;

namespace USDKDemo
{
    //event handlers
    partial class SDKDemo
    {
        /// <summary>
        /// Set Poll Mode Auto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAutoPoll_Click(object sender, EventArgs e)
        {
            string strDevice = getIdentValue();
            // Mode 0 is sent without a prompt; it is the auto counterpart of
            // btnPollOnDemand_Click, which sends mode 1.
            RETURN_CODE rt = IDT_Device.SharedController.device_setPollMode(0, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Poll Mode Auto Successful\r\n", strDevice);
            }
            else
            {
                tbOutputAppendText("Set Poll Mode Auto failed Error Code: 0x" + string.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Activated event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UniversalSDKDemo_Activated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Get Product Type
        /// </summary>
        private void getProductType()
        {
            string strDevice = getIdentValue();

            // A three-byte buffer is passed by ref, and Common.getProductName reads whatever array
            // the call leaves in it.
            byte[] byResp = new byte[3];
            RETURN_CODE rt = IDT_Device.SharedController.device_getProductType(ref byResp, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // The product name is built only on success, so getProductName never sees the
                // buffer after a failed call.
                String strPType = Common.getProductName(byResp);
                tbOutputAppendText("Get Product Type Successful: " + strPType + "\r\n", strDevice);
            }
            else
            {
                tbOutputAppendText("Get Product Type failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Get Processor Type
        /// </summary>
        private void getProcessorType()
        {
            string strDevice = getIdentValue();
            // The two-byte buffer is passed by ref, but only its first byte is examined below.
            byte[] byResp = new byte[2];
            RETURN_CODE rt = IDT_Device.SharedController.device_getProcessorType(ref byResp, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                String strPType = "";
                // Only the first byte decides the name. Any byte other than the three listed falls
                // to "name unknown" rather than failing.
                if (byResp[0] == 0x45) //"E"
                {
                    strPType = "ARM7 / LPC21xx";
                }
                else if (byResp[0] == 0x4D) //"M"
                {
                    strPType = "ARM Cortex-M4/ K21 Family";
                }
                else if (byResp[0] == 0x4E) //"N"
                {
                    strPType = "ARM Cortex-M4/ K81 Family";
                }
                else
                {
                    strPType = "name unknown";
                }
                tbOutputAppendText("Get Processor Type Successful: " + strPType + "\r\n", strDevice);
            }
            else
            {
                tbOutputAppendText("Get Processor Type failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Get Hardware Info
        /// </summary>
        private void getHardwareInfor()
        {
            string strDevice = getIdentValue();
            String strHWInfor = "";
            // The raw hardware string comes back through ref and is mapped to a display name
            // before printing.
            RETURN_CODE rt = IDT_Device.SharedController.device_getHardwareInfor(ref strHWInfor, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                String strDescript = getHardwareDes(strHWInfor);
                tbOutputAppendText("Get Hardware Information Successful: " + strDescript + "\r\n", strDevice);
            }
            else
            {
                tbOutputAppendText("Get Hardware Information failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Get Hardware Description
        /// </summary>
        /// <param name="ascii"></param>
        /// <returns></returns>
        private static String getHardwareDes(String ascii)
        {
            // A null input gives "Unknown". Any string that does not match a case exactly is
            // returned unchanged, including strings that differ only in case or spacing, since a
            // string switch compares ordinally.
            if (ascii == null) return "Unknown";
            switch (ascii)
            {
                // Each case compares the literal text "<CR><LF>", not carriage-return and
                // line-feed characters. A device string hits a case only if it carries those
                // bracketed tokens verbatim.
                case "HW,VPVendi<CR><LF>K21F Rev9": return "Vendi";
                case "HW,VP3300 Audio Jack<CR><LF>K21F Rev9": return "Unipay III";
                case "HW,VPUnipay1.5<CR><LF>K21F Rev9": return "UniPay 1.5 TTK";
                case "HW,VP3300 USB<CR><LF>K21F Rev9": return "VP3300 USB, VP3300 USB OEM ";
                case "HW,VP3300 USB-E<CR><LF>K21F Rev9": return "VP3300 USB-E";
                case "HW,VP3300 USB-C<CR><LF>K21F Rev9": return "VP3300 USB-C";
                case "HW,VPVP3300 Bluetooth<CR><LF>K21F Rev9": return "VP3300 Bluetooth ";
                case "HW,.VP6300<CR><LF>K81F.Rev4": return "VP6300";
                default: return ascii;
            }

        }

        /// <summary>
        /// Get UID
        /// </summary>
        private void getUIDofMCU()
        {
            String strDevice = getIdentValue();
            String strUIDofMCU = "";
            // The UID string is printed as returned, with no formatting or length check.
            RETURN_CODE rt = IDT_Device.SharedController.device_getUIDofMCU(ref strUIDofMCU, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get UID Successful: " + strUIDofMCU + "\r\n", strDevice);
            }
            else
            {
                tbOutputAppendText("Get UID failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }

        /// <summary>
        /// Get Module Version
        /// </summary>
        private void getModuleVer()
        {
            String strDevice = getIdentValue();
            String strModuleVer = "";
            // The module version string is printed as returned; the empty initial value shows only
            // if a successful call leaves it unset.
            RETURN_CODE rt = IDT_Device.SharedController.device_getModuleVer(ref strModuleVer, strDevice);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Get Module Version Information Successful: " + strModuleVer + "\r\n", strDevice);
            }
            else
            {
                tbOutputAppendText("Get Module Version Information failed Error Code: 0x" + String.Format("{0:X}", (UInt16)rt) + ": " + errorCode.getErrorString(rt) + "\r\n", strDevice, color_error);
                checkLastExtendedErrorCode(strDevice);
            }
        }
    }
}
