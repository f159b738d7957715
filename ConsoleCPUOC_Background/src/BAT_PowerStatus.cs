/*
 * Reads the AC line status from Windows through GetSystemPowerStatus and keeps it in a static
 * field that callers read after calling UpdatePowerInfo. A failed call leaves the last value in
 * place, and an exception is logged rather than thrown.
 */
using System;
using System.Runtime.InteropServices;
using WinformTPStatus;

namespace CPUOC_Background
{
    // Windows' AC line status values.
    public enum PowerLineStatus
    {
        Offline = 0,
        Online = 1,
        Unknown = 255
    }

    public class BAT_PowerStatus
    {
        [StructLayout(LayoutKind.Sequential)]
        struct SYSTEM_POWER_STATUS
        {
            /// <summary>
            /// Field order and widths mirror the native structure, so this sequential layout must
            /// not be reordered.
            /// </summary>
            public byte ACLineStatus, BatteryFlag, BatteryLifePercent, SystemStatusFlag;
            public int BatteryLifeTime, BatteryFullLifeTime;
        }

        [DllImport("kernel32.dll")]
        static extern bool GetSystemPowerStatus(out SYSTEM_POWER_STATUS status);

        /// <summary>
        /// Starts as Unknown, so a read before the first successful update reports Unknown.
        /// </summary>
        public static PowerLineStatus PowerLineStatus = PowerLineStatus.Unknown;

        public static void UpdatePowerInfo()
        {
            try
            {
                if (GetSystemPowerStatus(out SYSTEM_POWER_STATUS status))
                    PowerLineStatus = (PowerLineStatus)status.ACLineStatus;
            }
            catch (Exception exp)
            {
                DebugLog.WriteDbgLog2Outlog("BAT_PowerStatus, exp=" + exp.Message);
            }
        }
    }
}
