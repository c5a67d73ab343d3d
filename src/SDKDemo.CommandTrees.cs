/*
 * Partial class of a Terminal.Gui demo that drives a card-reader SDK through
 * IDT_Device.SharedController. Each handler gets a device ident from getIdentValue, calls the
 * controller, and writes either a success line or the return code in hex plus
 * errorCode.getErrorString to the output, sometimes followed by checkLastExtendedErrorCode. The
 * build*Tree methods turn connectionInfo flags into a device type and variant number for
 * loadCommandTree; the NEO routing checks generation, then product id, then the L100/L80
 * passthrough flags. DownloadUtility runs a stop, reboot, erase, download, start, reboot sequence
 * on a worker thread, and each stage runs only if the ones before it succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IDTechSDK;
using Terminal.Gui;
using static IDTechSDK.IDT_Device;
namespace USDKDemo
{
    partial class SDKDemo
    {

        private void _btnGetMSRFunctionStatus_Click(object sender, EventArgs e)
        {

            // The three flags start false and are filled by msr_getFunctionStatus through ref
            // parameters; they are read only when the call reports success.
            string ident = getIdentValue();
            bool enabled = false;
            bool buffMode = false;
            bool listenerEnabled = false;

            RETURN_CODE rt = IDT_Device.SharedController.msr_getFunctionStatus(ref enabled, ref buffMode, ref listenerEnabled, ident);

            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // Inside this branch enabled is true, so the first ternary always gives "Enabled
                // ". For example, buffMode false and listenerEnabled true print "MSR Reader
                // Enabled Auto Mode  with Notification.", with two spaces because the notification
                // text starts with a space.
                if (enabled == true)
                    tbOutputAppendText("MSR Reader " + (enabled ? "Enabled " : "Disabled ") + (buffMode ? "Buffer Mode " : "Auto Mode ") + (listenerEnabled ? " with Notification." : " without Notification.") + "\r\n", ident);
                else
                    tbOutputAppendText("MSR Reader Disabled." , ident);
            }
             else
            {
                // The return code is cast to ushort and printed as uppercase hex with no padding,
                // so a code of 10 shows as "0xA". The readable text from errorCode.getErrorString
                // follows the hex value.
                tbOutputAppendText("Get MSR Function Status Failed Error Code: 0x" + (((ushort)rt).ToString("X", System.Globalization.CultureInfo.CurrentCulture))+ ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                // The failure is followed up with checkLastExtendedErrorCode for the same ident.
                // The shorter handlers later in this file, such as RKIStatus and the PIP mode
                // methods, skip this step.
                checkLastExtendedErrorCode(ident);

            }
        }

        private void btnSetEncryptionControl_Click(object sender, EventArgs e)
        {
            string ident = getIdentValue();
            // The checkbox states are read at click time and passed straight through, so setting
            // both flags takes a single controller call.
            bool btnSetmsrchecked = Controls.checkBoxEncryptControlMSR.Checked;
            bool btnSetemvchecked = Controls.checkBoxEncryptControlEMV.Checked;
            RETURN_CODE rt = IDT_Device.SharedController.config_setEncryptionControl(btnSetmsrchecked, btnSetemvchecked, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Set Encryption Control successfully" + "\r\n", ident);
            }
            else
            {
                tbOutputAppendText("Set Encryption Control failed Error Code: 0x" + (((ushort)rt).ToString("X", System.Globalization.CultureInfo.CurrentCulture))+": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
        }
		
		private void btnGetEncryptionControl_Click(object sender, EventArgs e)
		{
			string ident = getIdentValue();			
			bool enabled_msr = false;
			bool enabled_emv = false;

			// Both flags start false and are printed only when the call succeeds. The EMV flag is
			// labelled "ICC" in the output.
			RETURN_CODE rt = IDT_Device.SharedController.config_getEncryptionControl(ref enabled_msr, ref enabled_emv, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                tbOutputAppendText("Encryption Control Status: " + (enabled_msr ? "MSR: ON " : "MSR: OFF ") + (enabled_emv ? "ICC: ON " : "ICC: OFF ") + "\r\n", ident);
			}
			else
			{
                tbOutputAppendText("Get Encryption Control Status Failed Error Code: 0x" + (((ushort)rt).ToString("X", System.Globalization.CultureInfo.CurrentCulture))+ ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
                checkLastExtendedErrorCode(ident);
            }
		}

        /// <summary>
        /// Selecting an entry in the terminal-config combo box runs this handler, which has an
        /// empty body.
        /// </summary>
        private void comboBoxTermConfig_SelectedIndexChanged(object sender, EventArgs e)
        {



        }

		/// <summary>
		/// Forwards to Form.buildTreeView. The source argument defaults to 0 when the caller leaves
		/// it out.
		/// </summary>
		private void buildTreeView( int source = 0)
        {
            Form.buildTreeView(source);
        }

        /// <summary>
        /// Shared entry point for every build*Tree method in this file. Variant values passed in
        /// here are 0 by default, 1, 2 and 3, or flags.isAlternate.
        /// </summary>
        void loadCommandTree(IDT_DEVICE_Types type, int isAlt = 0 )
        {


        }


        /// <summary>
        /// SpectrumPro uses the default variant 0; flags is not consulted.
        /// </summary>
        void buildSpectrumProTree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_SPECTRUMPRO);
        }

        void buildUniPayTree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_UNIPAY_II);
        }


        void buildVP3300Tree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_VP3300);
            
        }

        
        void buildNEOFWTree(IDT_Device.connectionInfo flags )
        {
            // NEO firmware loading reuses the NEO2 device type and selects it with variant 2.
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_NEO2, 2); 

        }


        void  buildNEOTree(IDT_Device.connectionInfo flags)
        {

            // Generation 3 is checked before the passthrough flags. A Gen 3 device with a
            // passthrough flag is therefore routed by buildNEO3Tree, which repeats those checks
            // after its own product-id test.
            if (flags.Gen == 3)
            {
                buildNEO3Tree(flags);
                return;
            }

            bool isL100 = flags.isL100Passthrough;
            bool isL80 = flags.isL80Passthrough;

            // L100 is tested first, so a device with both passthrough flags set gets the L100
            // tree.
            if (isL100 == true )
            {
                buildL100Tree(flags);
                return;
            }
            else
                if (isL80 == true )
            {
                buildL80Tree(flags);
                return;
            }
        

            // Reached only for a device that is not Gen 3 and has no passthrough flag; it loads
            // the plain NEO2 tree with variant 0.
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_NEO2); 
        }

        void buildNEO3Tree(IDT_Device.connectionInfo flags)
        {

            // These two product ids go to the Kiosk III tree ahead of any passthrough check.
            if(flags.pid == 0x4690 || flags.pid == 0x4691)
            { 
                buildKioskIIITree(flags);
                return;
            }

            bool isL100 = flags.isL100Passthrough;
            bool isL80 = flags.isL80Passthrough;

            if (isL100 == true)
            {
                buildL100Tree(flags);
                return;
            }
            else
                if (isL80 == true)
            {
                buildL80Tree(flags);
                return;
            }


            // A Gen 3 reader without passthrough gets NEO2 variant 1. Variant 0 is the
            // earlier-generation default, 2 is firmware and 3 is TMS.
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_NEO2, 1);
        }


        void buildVP8800Tree(IDT_Device.connectionInfo flags)
        {


            // The device's own isAlternate value is passed as the variant instead of a fixed
            // number. buildUniPayI_VTree and buildAugustaTree do the same.
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_VP8800, flags.isAlternate );
        }

        void buildUniPayI_VTree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_UNIPAY_I_ALT, flags.isAlternate );
        }


       void buildVendiTree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_VENDI);
        }

        void buildVendIIITree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_VENDIII);
        }

		
		
		/// <summary>
		/// Reached either directly or from buildNEO3Tree for the two Kiosk product ids.
		/// </summary>
		void buildKioskIIITree(IDT_Device.connectionInfo flags)
		{
			loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_KIOSKIII);

		}
		
		
		/// <summary>
		/// The PIP tree loads the EH300 device type.
		/// </summary>
		void buildPIPTree(IDT_Device.connectionInfo flags)
		{
			loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_EH300);
			
		}

        void buildMiniSmartIITree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_MINISMART_II);
        }

        void buildAugustaTree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA, flags.isAlternate );
            
        }

        public void DownloadUtility()
        {

            // The load sequence runs on a separate thread so the UI stays responsive during long
            // erases, downloads and Sleep calls. The ident is read inside that thread.
            System.Threading.Thread xThread = new System.Threading.Thread(() =>
            {
                string ident = getIdentValue();
                try
                {
                    _executeLoadSequence(ident);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    // File.ReadAllBytes failures surface here, because FileNotFoundException and
                    // DirectoryNotFoundException derive from IOException. The message is shown in
                    // the error colour, and no later step or summary runs. Other exception types
                    // are not caught here.
                    tbOutputAppendText(ex.Message + "\r\n", ident, color_error);
                }
            });
            xThread.Start();




        }

        void _executeLoadSequence(string ident)
        {
            // Every control value is copied into a local before any device call, so the sequence
            // works from one snapshot of the form.
            bool stopApp = Controls.stopApplication.Checked;
            bool rebootStop = Controls.rebootStop .Checked;
            bool eraseAppFlash = Controls.eraseAppFlash.Checked;
            bool eraseSDKFlash = Controls.eraseSDKFlash.Checked;
            bool getApps = Controls.downloadApps.Checked;
            bool getSDK = Controls.downloadSDK.Checked;
            // Exactly one of these three holds only when App_RG selects item 0, 1 or 2. Any other
            // selection leaves all three false, and the start step then does nothing.
            bool startA = Controls.App_RG.SelectedItem == 0;
            bool startSDK = Controls.App_RG.SelectedItem == 1;
            bool startUX = Controls.App_RG.SelectedItem == 2;

            bool startApp = Controls.startApplication.Checked;
            bool rebootStart = Controls.rebootStart.Checked;


            string app1 = ( Controls.app1).Text.ToString();
            string app2 = (Controls.app2).Text.ToString();
            string app3 = (Controls.app3).Text.ToString();
            string sdk1 = (Controls.sdk1).Text.ToString();
            string sdk2 = (Controls.sdk2).Text.ToString();
            string sdk3 = (Controls.sdk3).Text.ToString();

            // rt carries success from stage to stage. Every later stage checks it, so once one
            // step fails, the remaining steps are skipped and the summary reports an error.
            bool rt = true;
           

            // A failed stop prints its own message and returns at once, so no summary line is
            // written.
            if (rt == true && stopApp == true )
            {
                 SetOutputText("Stopping Application....", ident);
                    rt = ApplicationControl(ADF_APP_CONTROL.ADF_APP_STOP);

                    if (rt == false)
                    {
                        SetOutputText("Failed Stopping Application.", ident); 
                        return;
                    }
                
            }
                 

            // A failed reboot only sets rt to false, with no message of its own. The erase,
            // download and start stages are then skipped, and the closing message reports the
            // error condition.
            if (rt == true && rebootStop == true )
            {
                rt = (IDT_Device.SharedController.device_rebootDevice(ident) == RETURN_CODE.RETURN_CODE_DO_SUCCESS);
            }

            if(rt == true && eraseAppFlash == true)
            {
                // The application area is erased with ADF_APP_RAW. After a successful erase the
                // thread waits one second before the next stage; a failed erase returns without a
                // summary.
                rt = EraseFlash(ADF_TYPE.ADF_APP_RAW );
                if (rt == true)
                {
                    System.Threading.Thread.Sleep(1000);
                }
                else
                {
                    SetOutputText("Failed Erasing Application Flash.", ident); 
                    return; 
                }

            }

            if (rt == true && eraseSDKFlash == true  )
            {
                // The same erase-then-wait pattern as above, here for the system area with
                // ADF_SRED_RAW.
                rt = EraseFlash(ADF_TYPE.ADF_SRED_RAW );
                if (rt == true)
                {
                    System.Threading.Thread.Sleep(1000);
                }
                else
                {
                    SetOutputText("Failed Erasing System Flash.", ident); 
                    return; 
                }
            
            }



            // Summing the three path lengths tests whether any slot is filled. For example, app1
            // "" and app2 "a.bin" give 5, so the block runs but only the app2 step does anything.
            int appsDownload = app1.Length + app2.Length + app3.Length;
           

            if (rt == true  && getApps == true  && appsDownload > 0)
            {
                
                RETURN_CODE res; 

              // rt is always true inside this block, so each slot is gated only by its path being
              // non-empty. The slots are sent in order app1, app2, app3, and each file is read
              // whole into memory.
              if (rt == true && (app1.Length > 0))
                {
                    SetOutputText("Downloading App. " + app1 + ". Please Wait", ident);
                    byte[] trx = File.ReadAllBytes(app1);

                    // Application images use FIRMWARE_TYPE.DEVICE_APP. A failure prints the code,
                    // checks the extended error and returns, so later images, the start step and
                    // the summary are skipped.
                    res = IDT_Device.SharedController.device_updateFirmwareType(FIRMWARE_TYPE.DEVICE_APP, trx, ident);
                    if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                        tbOutputAppendText("App update successful...\r\n", ident);
                    else
                    {
                        tbOutputAppendText("App Update Failed Error Code: 0x" + (((ushort)res).ToString("X", System.Globalization.CultureInfo.CurrentCulture))+ ": " + errorCode.getErrorString(res) + "\r\n", ident, color_error);
                        checkLastExtendedErrorCode(ident);
                        return;
                    }
                   
                 

                }
                // The second slot is sent only after the first one succeeded or was left empty.
                if (rt == true && (app2.Length > 0))
                {
                    SetOutputText("Downloading App. " + app2 + ". Please Wait", ident); 
                    byte[] trx = File.ReadAllBytes(app2);

                    res = IDT_Device.SharedController.device_updateFirmwareType(FIRMWARE_TYPE.DEVICE_APP, trx, ident);
                    if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                        tbOutputAppendText("App update successful...\r\n", ident);
                    else
                    {
                        tbOutputAppendText("App Update Failed Error Code: 0x" + (((ushort)res).ToString("X", System.Globalization.CultureInfo.CurrentCulture)) + ": " + errorCode.getErrorString(res) + "\r\n", ident, color_error);
                        checkLastExtendedErrorCode(ident);
                        return;
                    }

                }


                // The third slot follows the same rule as the second.
                if (rt == true && (app3.Length > 0))
                {
                    SetOutputText("Downloading App. " + app3 + ". Please Wait", ident); 
                    byte[] trx = File.ReadAllBytes(app3);

                    res = IDT_Device.SharedController.device_updateFirmwareType(FIRMWARE_TYPE.DEVICE_APP, trx, ident);
                    if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                        tbOutputAppendText("App update successful...\r\n", ident);
                    else
                    {
                        tbOutputAppendText("App Update Failed Error Code: 0x" + (((ushort)res).ToString("X", System.Globalization.CultureInfo.CurrentCulture))+ ": " + errorCode.getErrorString(res) + "\r\n", ident, color_error);
                        checkLastExtendedErrorCode(ident);
                        return;
                    }
                        

                }
            }

            // SDK images are counted the same way as the application images, and are sent only
            // after every application download is done.
            int sdkDownload = sdk1.Length + sdk2.Length + sdk3.Length;

            if (rt == true && getSDK == true && sdkDownload > 0)
            {
                RETURN_CODE res;

                if (rt == true && sdk1.Length > 0)
                {
                    SetOutputText("Downloading SDK. " + sdk1 + ". Please Wait", ident);
                    byte[] trx = File.ReadAllBytes(sdk1);
                    // SDK images are sent as FIRMWARE_TYPE.DEVICE_SRED. Apart from that, each slot
                    // behaves like an application slot, returning early on the first failure.
                    res = IDT_Device.SharedController.device_updateFirmwareType(FIRMWARE_TYPE.DEVICE_SRED, trx, ident);
                    if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                        tbOutputAppendText("SDK update successful...\r\n", ident);
                    else
                    {
                        tbOutputAppendText("SDK Update Failed Error Code: 0x" + (((ushort)res).ToString("X", System.Globalization.CultureInfo.CurrentCulture))+ ": " + errorCode.getErrorString(res) + "\r\n", ident, color_error);
                        checkLastExtendedErrorCode(ident);
                        return;
                    }
                }
                if (rt == true && sdk2.Length > 0)
                {
                    SetOutputText("Downloading SDK. " + sdk2 + ". Please Wait", ident);
                    byte[] trx = File.ReadAllBytes(sdk2);
                    res = IDT_Device.SharedController.device_updateFirmwareType(FIRMWARE_TYPE.DEVICE_SRED, trx, ident);
                    if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                        tbOutputAppendText("SDK update successful...\r\n", ident);
                    else
                    {
                        tbOutputAppendText("SDK Update Failed Error Code: 0x" + (((ushort)res).ToString("X", System.Globalization.CultureInfo.CurrentCulture)) + ": " + errorCode.getErrorString(res) + "\r\n", ident, color_error);
                        checkLastExtendedErrorCode(ident);
                        return;
                    }
                }
                if (rt == true && sdk3.Length > 0)
                {
                    SetOutputText("Downloading SDK. " + sdk3 + ". Please Wait", ident);
                    byte[] trx = File.ReadAllBytes(sdk3);
                    res = IDT_Device.SharedController.device_updateFirmwareType(FIRMWARE_TYPE.DEVICE_SRED, trx, ident);
                    if (res == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
                        tbOutputAppendText("SDK update successful...\r\n", ident);
                    else
                    {
                        tbOutputAppendText("SDK Update Failed Error Code: 0x" + (((ushort)res).ToString("X", System.Globalization.CultureInfo.CurrentCulture)) + ": " + errorCode.getErrorString(res) + "\r\n", ident, color_error);
                        checkLastExtendedErrorCode(ident);
                        return;
                    }
                }
            }
            // Only one start command is sent. Which one depends on the App_RG selection captured
            // at the top of the method.
            if (rt == true && startApp == true  )
            {
                if (startA)
                {
                    rt = ApplicationControl(ADF_APP_CONTROL.ADF_APP_START);
                }
                else if(startSDK )
                {
                    rt = ApplicationControl(ADF_APP_CONTROL.ADF_SRED_START);
                }
                else if(startUX)
                {
                    rt = ApplicationControl(ADF_APP_CONTROL.ADF_UX_START);
            }
            }


            // The second reboot runs after the start step, and only if every step before it
            // succeeded.
            if (rt == true && rebootStart == true )
            {
                rt = (IDT_Device.SharedController.device_rebootDevice(ident) == RETURN_CODE.RETURN_CODE_DO_SUCCESS);
            }
            // This summary is reached only through the rt path. Early returns from the stop, erase
            // and download stages skip it.
            if (rt == true)
                 tbOutputAppendText("All operations completed successfully \r\n", ident);
            else
                 tbOutputAppendText("Operations executed with error condition", ident);



        }
        

      
        /// <summary>
        /// TMS reuses the NEO2 device type with variant 3.
        /// </summary>
        void buildTMSTree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_NEO2,3);
        }


        void buildBTMagTree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_BTMAG);

        }


        void buildSecureKeyTree(IDT_Device.connectionInfo flags)
        {
            // The SecureKey tree loads the VP5300 device type.
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_VP5300);

        }


		
		
		void buildSREDKey2Tree( IDT_Device.connectionInfo flags)
		{
            // The SREDKey2 tree loads the UPP device type.
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_UPP);
			
		}



        void buildSecureMagTree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_SECUREMAG);
        }



        /// <summary>
        /// This variant takes no connection flags and calls Form.loadCommandTree directly with
        /// variant 1, instead of going through the local loadCommandTree.
        /// </summary>
        void buildSecureMagTree2()
        {
             Form.loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_SECUREMAG,1);



        }




        void buildAugustaKBTree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_AUGUSTAKB);

        }

        void buildCM1000Tree(IDT_Device.connectionInfo flags)
        {
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_CONVERGE);

        }

        void buildL80Tree(IDT_Device.connectionInfo flags)
        {

            // For a NEO2 connection the L80 tree loads as variant 1, and only when the passthrough
            // flag is set; otherwise the method returns without loading anything. Other device
            // types load L80 with variant 0.
            if (flags.type == IDT_DEVICE_Types.IDT_DEVICE_NEO2) 
            {
                if (flags.isL80Passthrough == false) { return; }
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_L80,1);
            }
            else
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_L80);
            }



        }

        void buildL100Tree(IDT_Device.connectionInfo flags)
        {

            // The same rule as for L80: a NEO2 connection needs isL100Passthrough to load variant
            // 1, and any other type loads variant 0.
            if (flags.type == IDT_DEVICE_Types.IDT_DEVICE_NEO2)
            {
                if (flags.isL100Passthrough == false) { return; }
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_L100,1);
            }
            else
            {
                loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_L100);
            }



        }


        void buildK100Tree(IDT_Device.connectionInfo flags)
        {
            // The K100 tree loads with the default variant and ignores flags.
            loadCommandTree(IDT_DEVICE_Types.IDT_DEVICE_K100);




        }

        /// <summary>
        /// clearPanels has an empty body, so calling it has no effect.
        /// </summary>
        void clearPanels()
        {

           
        }



        void FastEMV()
        {

           
            string ident = getIdentValue();
            // The checks run left to right and stop at the first failure. lastcData is checked for
            // null before fastEMV, and fastEMV before its Length is read. lastcData is a field
            // passed by ref, so whatever createFastEMVData stores stays in it after this method
            // ends.
            if (IDT_Device.SharedController.createFastEMVData(ref lastcData, ident) == true && lastcData != null && lastcData.fastEMV != null && lastcData.fastEMV.Length > 0)
                {
                    tbOutputAppendText("Fast EMV Data: " + "\r\n", ident);
                    tbOutputAppendText(lastcData.fastEMV, ident);
                }
            else
                {
                    tbOutputAppendText("Error getting Fast EMV Data " + "\r\n", ident);
                }
        }

        void RKIStatus(bool isProduction)
        {
            bool multiKey = false;

            // A modal Yes/No dialog sets multiKey before any device traffic. Any answer other than
            // Yes leaves it false.
            if (MessageBox.Show("Is this a MultiKey status request? ", "MultiKey", MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
            {
                multiKey = true;
            }
         
            string infoString = null;
            string ident = getIdentValue();
            Dictionary<string, RKI_KEY_TYPE> rkiInfo = null;


            tbOutputAppendText("Validating RKI Eligibility. Please wait...\r\n", ident);


            // isProduction comes from the caller and multiKey from the dialog. On success, only
            // infoString is written to the output.
            RETURN_CODE rt = IDT_Device.SharedController.device_getRKIStatus(isProduction, multiKey, ref infoString, ref rkiInfo, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                // A null or empty info string is replaced with a placeholder, so a successful call
                // always prints something.
                if (infoString == null || infoString.Length == 0)
                    infoString = "No value returned";

                tbOutputAppendText(infoString, ident);

            }
            else
                tbOutputAppendText("RKI Update Failed Error Code: 0x" + (((ushort)rt).ToString("X", System.Globalization.CultureInfo.CurrentCulture))+ ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);

        }


        void getDeviceMode()
        {
            string ident = getIdentValue();
            int val = 0;

            // Only mode values 0, 1 and 3 have a message. Any other value, such as 2, prints
            // nothing, yet the method still returns without an error line.
            RETURN_CODE rt = IDT_Device.SharedController.device_getPIPMode(ref val, ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                if (val == 0) SetOutputText("PIP is in HID Mode-\r\n", ident);
                if (val == 1) SetOutputText("PIP is in KB Mode-\r\n", ident);
                if (val == 3) SetOutputText("PIP is in HID-KB Mode-\r\n", ident);
                return;
            }
            tbOutputAppendText("Get Device Mode  Error Code: 0x" + (((ushort)rt).ToString("X", System.Globalization.CultureInfo.CurrentCulture))+ ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);
        }







        void setDeviceMode(int val)
        {
            string ident = getIdentValue();
            // The ident is passed by ref, so the call may change it. On success it is reread from
            // getIdentValue before the result is printed; on failure the value left by the call is
            // used for the error line.
            RETURN_CODE rt = IDT_Device.SharedController.device_setPIPMode(val, ref ident);
            if (rt == RETURN_CODE.RETURN_CODE_DO_SUCCESS)
            {
                ident = getIdentValue();
                // As with getDeviceMode, only values 0, 1 and 3 print a success line.
                if (val == 0) tbOutputAppendText(" Enter into  HID Mode successful.\r\n", ident);
                if (val == 1) tbOutputAppendText(" Enter into  KB Mode successful.\r\n", ident);
                if (val == 3) tbOutputAppendText(" Enter into  HID-KB Mode successful.\r\n", ident);
            }
            else
                tbOutputAppendText("Set Device Mode  Error Code: 0x" + (((ushort)rt).ToString("X", System.Globalization.CultureInfo.CurrentCulture))+ ": " + errorCode.getErrorString(rt) + "\r\n", ident, color_error);

        }



        void mcpog()
        {
           
            // The response is compared with "BYPASS" using case-sensitive Equals, so only that
            // exact text returns without a callback. A lowercase "bypass" is passed on to
            // getByteArray like any other input.
            string response = InputBox("Please enter PIN Blob as Hex Data", "Data", "",-1,-1,10,"_mcpog");
            if (response.Equals("BYPASS"))
            {
            return; 
            }

            // Empty input is reported under mcpogIdent rather than a freshly read ident. The PIN
            // callback is still answered, with null data, so the pending request gets a response.
            if (response.Length == 0)
            {
                tbOutputAppendText("No data specified.  \r\n", mcpogIdent);
                IDT_Device.SharedController.emv_callbackResponsePIN(EMV_PIN_MODE.AMEX_OFFLINE_BYPASS, null, null);
                return;
            }
           
            // Non-empty input is turned from hex text into bytes by Common.getByteArray and sent
            // as the third argument of the AMEX_OFFLINE_BYPASS callback.
            IDT_Device.SharedController.emv_callbackResponsePIN(EMV_PIN_MODE.AMEX_OFFLINE_BYPASS, null, Common.getByteArray(response));



        }
    
    }
}
