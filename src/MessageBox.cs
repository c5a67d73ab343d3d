/*
 * Maps WinForms-style Show calls onto Terminal.Gui's Query and ErrorQuery dialogs. Show picks the
 * button captions for the requested MessageBoxButtons and turns the index of the pressed button
 * back into a DialogResult, and Query picks the dialog style from the icon.
 */
using System;

namespace USDKDemo
{
    public enum MessageBoxButtons
    {
        OK,
        OKCancel,
        YesNo
    }

    public enum MessageBoxIcon
    {
        None,
        Hand,
        Question,
        Exclamation,
        Asterisk
    }

    public enum DialogResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    /// <summary>
    /// The WinForms-style message box the SDKDemo code calls, shown with Terminal.Gui's MessageBox.
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// Index 0 is the first caption, Ok or Yes; any other return, including a dialog closed
        /// without a button, gives Cancel or No. An OK-only box reports OK however it is closed.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return Query(text, caption, icon, "_Ok", "_Cancel") == 0 ? DialogResult.OK : DialogResult.Cancel;
                case MessageBoxButtons.YesNo:
                    return Query(text, caption, icon, "_Yes", "_No") == 0 ? DialogResult.Yes : DialogResult.No;
                default:
                    Query(text, caption, icon, "_Ok");
                    return DialogResult.OK;
            }
        }

        private static int Query(string text, string caption, MessageBoxIcon icon, params NStack.ustring[] buttons)
        {
            // Hand and Exclamation get the error-styled dialog, while None, Question and Asterisk
            // get the plain one. caption becomes the dialog title and text its message, the
            // reverse of Show's argument order.
            if (icon == MessageBoxIcon.Hand || icon == MessageBoxIcon.Exclamation)
            {
                return Terminal.Gui.MessageBox.ErrorQuery(caption, text, buttons);
            }
            return Terminal.Gui.MessageBox.Query(caption, text, buttons);
        }
    }
}
