/*
 * Prepares XTU and pushes core ratio, Icc max and core voltage to it. The service helpers start
 * XTU3SERVICE when it is stopped and wait up to 30 seconds for it to run, logging failures instead
 * of throwing. LoadingDataFromXTU must succeed before SetXTUValue is useful, since SetXTUValue
 * checks the cached control list. CheckUnderVoltingController must run first for core voltage to
 * be sent. Values come from saved app settings on page 6, from XTU defaults, or from the default
 * ratio plus a stored offset.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using Microsoft.Win32;
using CPUOC_Background;
using CPUOC_Background.Model;
using UnderVolting;
using WinformTPStatus;

namespace ConsoleCPUOC_Background
{
    partial class Program
    {
        /// <summary>
        /// Filled from the six command-line arguments in this order; the tests expect all of them
        /// to stay 0 when only three arguments are given.
        /// </summary>
        static int _InitType, _WMI122Bit23, _WMI16Bit6, _BiosLoadDefault, _CurrentPowerMode, _CustomId;
        /// <summary>
        /// Null until assigned, so it must be set before LoadingDataFromXTU or SetXTUValue runs.
        /// </summary>
        static XTUModel xtuModel_PerSecond;
        static DCHUModel dchuModel = new DCHUModel();
        static bool CPUCore1WithDefaultValue;
        static bool IsCoreVoltageReadable;

        #region XTU service
        private static void CheckXTUService()
        {
            try
            {
                using (ServiceController xtuService = new ServiceController("XTU3SERVICE"))
                {
                    // Only a stopped service is started, and Start does not wait for it;
                    // CheckIfXTUServiceIsOK does the waiting.
                    if (xtuService.Status == ServiceControllerStatus.Stopped)
                    {
                        DebugLog.WriteDbgLog2Outlog("XTU3SERVICE start");
                        xtuService.Start();
                    }
                }
            }
            catch (Exception exp)
            {
                DebugLog.WriteDbgLog2Outlog("XTU3SERVICE, exp=" + exp.Message);
            }
        }

        private static void CheckIfXTUServiceIsOK()
        {
            try
            {
                using (ServiceController xtuService = new ServiceController("XTU3SERVICE"))
                    xtuService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                DebugLog.WriteDbgLog2Outlog("XTU3SERVICE running");
            }
            catch (Exception exp)
            {
                DebugLog.WriteDbgLog2Outlog("XTU3SERVICE, exp=" + exp.Message);
            }
        }
        #endregion

        private static void SetLockForWaitingCC30_BG(bool isLock)
        {
            // The lock that CC30_BG waits on is kept in the app settings, page 0x07 index 0x10.
            Byte[] lockValue = { (byte)(isLock ? 1 : 0) };
            // The tests expect this byte to read 1 after early exits and 0 once the program
            // reports ready.
            DCHU.WriteAppSettings(0x0007, 0x0010, 0x0001, lockValue);
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, SetLockForWaitingCC30_BG = " + isLock);
        }

        private static bool CheckPlatformCompatibility()
        {
            string name = Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString", ""));
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, CheckPlatformCompatibility, CPU_NAME=" + name);
            // A case-sensitive substring test; a missing value becomes an empty string and so
            // returns false.
            return name.Contains("Intel");
        }

        private static void CheckUnderVoltingController()
        {
            // Builds its own XTU client to look for a CoreVoltage control; SetXTUValue reads the
            // cached result.
            IsCoreVoltageReadable = UnderVoltingController.IsCoreVoltageReadable();
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, UnderVoltingController, IsCoreVoltageReadable=" + IsCoreVoltageReadable);
        }

        private static bool LoadingDataFromXTU()
        {
            try
            {
                // False means XTU listed no controls, which is treated as XTU not being ready.
                if (!xtuModel_PerSecond.LoadControls())
                {
                    DebugLog.WriteDbgLog2Outlog("CPUOC_BG, LoadingDataFromXTU, XTU is not ready.");
                    return false;
                }
                foreach (var control in xtuModel_PerSecond.Controls.Values)
                    DebugLog.WriteDbgLog2Outlog("CPUOC_BG, XTU " + control.Name + "=" + control.Value + ", default=" + control.Default);
                return true;
            }
            catch (Exception exp)
            {
                DebugLog.WriteDbgLog2Outlog("CPUOC_BG, LoadingDataFromXTU, exp=" + exp.Message);
                return false;
            }
        }

        private static void InitialEventLog()
        {
            // When the log does not exist, inlog is left unchanged.
            if (EventLog.Exists("PowerBiosServerLog"))
            {
                inlog = new EventLog
                {
                    Source = "PowerBiosServerSource",
                    Log = "PowerBiosServerLog"
                };
            }
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, InitialEventLog, inlog=" + inlog?.Log);
        }

        #region Set OC Info to XTU
        // App settings page 0x06: 0x20 the saved flag, then the saved OC values, two bytes each, low
        // byte first: 0x21 core ratio, 0x23 Icc max, 0x25 core voltage; 0xFC the CPU ratio default offset.
        private static void SetToXTU()
        {
            // Each value passes through SetXTUValue, so a missing control skips only that one
            // value.
            SetXTUValue("CoreRatio", ReadSavedValue(0x0021));
            SetXTUValue("IccMax", ReadSavedValue(0x0023));
            SetXTUValue("CoreVoltage", ReadSavedValue(0x0025));
        }

        private static int ReadSavedValue(int index)
        {
            Byte[] savedValue = new Byte[2];
            DCHU.ReadAppSettings(0x0006, index, 0x0002, ref savedValue[0]);
            // Reads the pair as a signed 16-bit value: bytes 50, 0 give 50, and 0xCE, 0xFF give
            // -50.
            return BitConverter.ToInt16(savedValue, 0);
        }

        private static void SetRatioDefaultOffset()
        {
            Byte[] ratioOriValue = new Byte[1];
            DCHU.ReadAppSettings(0x0006, 0x00FC, 0x0001, ref ratioOriValue[0]);
            // Adds an unsigned one-byte offset to the default: a CoreRatio default of 45 with
            // offset 3 sets 48. Icc max and core voltage keep their current values.
            SetXTUValue("CoreRatio", xtuModel_PerSecond.GetDefault("CoreRatio") + ratioOriValue[0]);
        }

        private static void SetDefaultRatioVRVoltageToXTU()
        {
            foreach (string control in new[] { "CoreRatio", "IccMax", "CoreVoltage" })
                SetXTUValue(control, xtuModel_PerSecond.GetDefault(control));
        }

        private static void ResetXTUInfo(int powerMode)
        {
            // powerMode is only logged; the reset is the same for every mode.
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, ResetXTUInfo(), powerMode=" + powerMode);
            SetDefaultRatioVRVoltageToXTU();
        }

        private static void LoadDefault(int powerMode)
        {
            ResetXTUInfo(powerMode);
        }

        private static void SetXTUValue(string control, int value)
        {
            // A control missing from the cached list is never sent. CoreVoltage also needs
            // IsCoreVoltageReadable, which is false until CheckUnderVoltingController has run.
            if (!xtuModel_PerSecond.Controls.ContainsKey(control) || (control == "CoreVoltage" && !IsCoreVoltageReadable))
            {
                DebugLog.WriteDbgLog2Outlog("CPUOC_BG, XTU " + control + " skipped.");
                return;
            }
            // The value goes to XTU directly; the cached Controls still hold what was loaded, not
            // what was set.
            xtuModel_PerSecond.SetValue(control, value);
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, XTU " + control + " set to " + value);
        }
        #endregion
    }
}
