/*
 * Reads the precision touchpad's Enabled flag from the current user's registry, then acts on the
 * first command-line argument. "ms" sends a Win+Ctrl+F24 key chord only when the touchpad is
 * enabled, and "re" sends it only when it is disabled. "0" or no argument writes the state to the
 * OutLog event log instead.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WinformTPStatus
{
    static class Program
    {
        //宣告keybd_event
        const uint KEYEVENTF_KEYUP = 0x0002; //Key up flag
        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

        /// <summary>
        /// 應用程式的主要進入點。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                // Substrings are tested in this order, so an argument holding both, such as
                // "msre", takes this branch; an argument matching none does nothing.
                if ((args[0].ToLower()).Contains("ms")) // 啟用
                {
                    if (GetI2C_TP() == true)
                    {
                        Send_Win_Ctrl_F24(0);
                    }
                }
                else if ((args[0].ToLower()).Contains("re")) // 復原
                {
                    if (GetI2C_TP() == false)
                    {
                        Send_Win_Ctrl_F24(1);

                    }
                }
                else if ((args[0].ToLower()).Contains("0"))
                {
                    // Report strings carry 1 for enabled or 0 for disabled after the prefix; the
                    // last field is 0 here and 1 when no argument is given.
                    if (GetI2C_TP() == true)
                    {
                        DebugLog.WriteDbgLog2Outlog("GTP^1^0");
                    }
                    else
                    {
                        DebugLog.WriteDbgLog2Outlog("GTP^0^0");
                    }
                }
            }
            else
            {
                if (GetI2C_TP() == true)
                {
                    DebugLog.WriteDbgLog2Outlog("GTP^1^1");
                }
                else
                {
                    DebugLog.WriteDbgLog2Outlog("GTP^0^1");
                }
            }
        }
        public static bool GetI2C_TP()
        {
            // A missing Enabled value falls back to 0, and any value other than 1 counts as
            // disabled.
            int iEnable = Convert.ToInt16(Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\PrecisionTouchPad\\Status", "Enabled", 0));
            if (iEnable == 1) return true; else return false;
        }
        private static void Send_Win_Ctrl_F24(int status)
        {
            // Virtual keys 17, 91 and 135 (Ctrl, left Win, F24) are all pressed before any is
            // released, so they form one chord.
            keybd_event(17, 0, 0, 0);
            keybd_event(91, 0, 0, 0);
            keybd_event(135, 0, 0, 0);

            // Each key also needs a key-up event, or Windows would treat it as still held down.
            keybd_event(17, 0, KEYEVENTF_KEYUP, 0);
            keybd_event(91, 0, KEYEVENTF_KEYUP, 0);
            keybd_event(135, 0, KEYEVENTF_KEYUP, 0);
        }

    }
}
