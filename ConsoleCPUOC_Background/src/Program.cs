/*
 * Runs as a hidden console process that uses six numeric arguments to decide whether the XTU
 * service keeps running, then pushes saved overclocking values, a ratio offset or firmware
 * defaults to it. Main parses the arguments into static fields, and DefineXTUStatus may stop
 * XTU3SERVICE and end the run. Otherwise a lock is held while the compatibility, service and XTU
 * data checks run, and the first argument picks the 1.0 or 2.0 start-up path. Both paths go
 * through DCHU and share two settings slots: the saved flag at (0x0006, 0x0020) and the ratio
 * offset at (0x0006, 0x00FC). The lock is released only after the SDK version check and event log
 * setup, and Console.ReadLine then keeps the process alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Timers;
using Microsoft.Win32;
using CPUOC_Background.Model;
using System.Management;
using System.Windows;
using Intel.Rst.ComLink;
using CPUOC_Background;
using UnderVolting;
using WinformTPStatus;

namespace ConsoleCPUOC_Background
{
    partial class Program
    {
        #region Hide Window

        const int SW_HIDE = 0;
        const int SW_SHOW = 5;
        /// <summary>
        /// GetConsoleWindow returns the handle of this process's console so that Main can pass it
        /// to ShowWindow with SW_HIDE.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        #endregion

        #region CounterLog
        static EventLog inlog;
        /// <summary>
        /// Created in Main for the "_Total" instance of "% Processor Performance", opened
        /// read-only.
        /// </summary>
        static PerformanceCounter cpuCounterClock;
        #endregion

        public static void Main(string[] args)
        {
            IntPtr hWnd = GetConsoleWindow();
            ShowWindow(hWnd, SW_HIDE);
            // Arguments are used only when exactly six are given. With any other count the fields
            // keep whatever values they already held. A single argument that fails to parse is set
            // to 0 by TryParse, so "abc" in the first position gives _InitType 0, which later
            // selects the 1.0 path.
            if (args.Length == 6)
            {
                int.TryParse(args[0], out _InitType);
                int.TryParse(args[1], out _WMI122Bit23);
                int.TryParse(args[2], out _WMI16Bit6);
                int.TryParse(args[3], out _BiosLoadDefault);
                int.TryParse(args[4], out _CurrentPowerMode);
                int.TryParse(args[5], out _CustomId);
            }
            else
            {
                DebugLog.WriteDbgLog2Outlog("CPUOC_BG argument error.");
            }
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, _InitType=" + _InitType + ", _WMI122Bit23=" + _WMI122Bit23 + ", _WMI16Bit6=" + _WMI16Bit6 + ", _BiosLoadDefault=" + _BiosLoadDefault + ", _CurrentPowerMode=" + _CurrentPowerMode + ", _CustomId=" + _CustomId);
            // Nothing else runs if XTU should be off. That includes the CC30_BG lock below, so it
            // is never set on this path.
            if (!DefineXTUStatus())
            {
                DebugLog.WriteDbgLog2Outlog("CPUOC_BG, xtu srv should be stopped.");
                return;
            }
            CheckXTUService();
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Lock wait for CC30_BG");
            // The lock is taken before the platform check. Each early return after this point
            // leaves it set, because only the final SetLockForWaitingCC30_BG(false) clears it.
            SetLockForWaitingCC30_BG(true);
            if (!CheckPlatformCompatibility())
            {
                DebugLog.WriteDbgLog2Outlog("CPUOC_BG, CheckPlatformCompatibility = false");
                return;
            }

            //xtu service preparation
            CheckIfXTUServiceIsOK();
            //check CPUOC default ratio 
            CheckUnderVoltingController();
           

            cpuCounterClock = new PerformanceCounter("Processor Information", "% Processor Performance", "_Total", true);
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, cpuCounterClock=" + cpuCounterClock?.ToString());
            //initial xtuModel_PerSecond
            xtuModel_PerSecond = new XTUModel();
            // xtuModel_PerSecond must exist before this call and before CheckXTUSdkVersion, which
            // reads the SDK version from it.
            if (!LoadingDataFromXTU())
                return;

            // Only the value 2 selects the 2.0 path. Every other value, including 0 from a failed
            // parse, uses 1.0.
            if (_InitType == 2)
                XTUTimerTick2_0();
            else
                XTUTimerTick1_0();
            CheckXTUSdkVersion();

            InitialEventLog();

            SetLockForWaitingCC30_BG(false);
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG OnReady");
            Console.ReadLine();
        }
        #region Initial setting

        /// <summary>
        /// Returns true when XTU should stay active. Both flags 1 gives true. Bit6 1 with bit23 0
        /// gives true only when the detected generation is 11 or lower; a failed detection returns
        /// 0, which also gives true. Both flags 0 stops the service and gives false. Any other
        /// combination, such as bit6 0 with bit23 1, gives false without stopping the service.
        /// </summary>
        private static bool DefineXTUStatus()
        {
            if(_WMI16Bit6 == 1 && _WMI122Bit23 == 1)
            {
                return true;
            }
            else if (_WMI16Bit6 == 1 && _WMI122Bit23 == 0)
            {
                //2024 release, set xtu 4.0 service stop
                int CPU_Generation = GetIntelCPUGeneration();
                if (CPU_Generation > 11)
                {
                    SetStopXTU();
                    return false;
                }
                else
                    return true;
            }
            else if(_WMI16Bit6 == 0 && _WMI122Bit23 == 0)
            {
                //Set xtu status to STOP
                SetStopXTU();
                return false;
            }
            return false;
        }

        private static int GetIntelCPUGeneration()
        {
            int GenerationOfCpu = 0;
            try
            {
                // Reads the processor name of the first logical CPU. If the key or value is
                // missing, the resulting exception is caught below and 0 is returned.
                var registry_key = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0\");
                var name = registry_key.GetValue("ProcessorNameString").ToString();
                string[] split_name = name.Split(' ');

                foreach (var substr in split_name)
                {
                    // Every space-separated token that starts with "i" is parsed, and the last one
                    // wins. A token with no dash makes dash_split[1] throw, so the method returns
                    // the generation found up to that point.
                    if (substr.StartsWith("i"))
                    {
                        var dash_split = substr.Split('-');
                        // Keeps only the digits after the first dash, so "13700H" becomes "13700".
                        string str = System.Text.RegularExpressions.Regex.Replace(dash_split[1], "[^0-9]", "");

                        // The generation is taken from the leading digits of the model number. A
                        // four-digit model like "9750" gives 9, one starting with 1 like "1260"
                        // gives 12, and a five-digit model like "13700" gives 13. Any other length
                        // is converted in full.
                        if (str.Length == 4)
                        {
                            str = str.Remove(str.StartsWith("1") ? 2 : 1);
                        }
                        else if (str.Length == 5)
                        {
                            str = str.Remove(2);
                        }
                        GenerationOfCpu = Convert.ToInt32(str);
                    }
                }
            }
            catch (Exception ex)
            {
                // Handle any exceptions
                Console.WriteLine("An error occurred: " + ex.Message);
            }
            return GenerationOfCpu;
        }

        /// <summary>
        /// Stops the service only if it is installed. The lookup result is used only as an
        /// existence check, because all enumerated controllers are disposed right away. Stop is
        /// requested on a fresh controller and is not waited on. Any exception is logged and
        /// swallowed.
        /// </summary>
        private static void SetStopXTU()
        {
            try
            {
                //Set xtu status to STOP
                ServiceController[] services = ServiceController.GetServices();
                ServiceController service = services.FirstOrDefault(s => s.ServiceName == "XTU3SERVICE");
                foreach (ServiceController s in services)
                    s.Dispose();
                if (service == null)
                {
                    DebugLog.WriteDbgLog2Outlog("XTU3SERVICE Service not found");
                    return;
                }
                using (ServiceController xtuService = new ServiceController())
                {
                    xtuService.ServiceName = "XTU3SERVICE";
                    DebugLog.WriteDbgLog2Outlog("XTU3SERVICE stop");
                    xtuService.Stop();
                }
            }
            catch (Exception exp)
            {
                DebugLog.WriteDbgLog2Outlog("XTU3SERVICE, exp=" + exp.Message);
            }
        }

        #endregion

        private static void XTUTimerTick1_0()
        {
            // With OC disabled, the CPUOC2.0 process is handled and the WMI 18 byte decides
            // whether to load defaults. With OC enabled, the ratio offset is stored first, because
            // SetXTU1_0 reads it back from slot 0x00FC.
            if (_WMI122Bit23 == 0)
            {
                KillApp("CPUOC2.0.exe");
                GetWMI18Package();
                if (CPUCore1WithDefaultValue)
                {
                    LoadDefault(dchuModel.GetCurrentPowerMode());
                }
            }
            else
            {
                CheckCPUOC_Ratio_Offset();
                SetXTU1_0();
                SetCPU_OC_Initial_Flag(1);
            }
        }
        /// <summary>
        /// Call after COM client 17 ready
        /// </summary>
        /// <returns></returns>
        public static int SetXTU1_0()
        {
            // Returns 1 only when saved values are pushed through SetToXTU. Every other outcome
            // returns 0: battery power, a BIOS load default with no saved values, a
            // non-performance mode, or the ratio-offset and reset branches.
            BAT_PowerStatus.UpdatePowerInfo();
            if (BAT_PowerStatus.PowerLineStatus == PowerLineStatus.Offline)
            {
                DebugLog.WriteDbgLog2Outlog("CPUOC_BG, AC OUT BIOS Load Default.");
                LoadDefault(dchuModel.GetCurrentPowerMode());
                DebugLog.WriteDbgLog2Outlog("CPUOC_BG, BIOS Load Default Done.");
                return 0;
            }
            else
            {
                DebugLog.WriteDbgLog2Outlog("CPUOC_BG, AC IN");
                if (_BiosLoadDefault == 1)
                {
                    // A BIOS load default is applied only when nothing is saved. If the flag is 1,
                    // execution falls through to the power mode checks.
                    if (GetIsSavedFlag() == 0)
                    {
                        DebugLog.WriteDbgLog2Outlog("CPUOC_BG, WMI 70, bit 12 == 1, BIOS Load Default.");
                        LoadDefault(dchuModel.GetCurrentPowerMode());
                        DebugLog.WriteDbgLog2Outlog("CPUOC_BG, BIOS Load Default Done.");
                        return 0;
                    }
                }
                if (_CurrentPowerMode != 2)
                {
                    DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Power Mode = " + _CurrentPowerMode);
                    DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Reset OC Info to XTU.");
                    ResetXTUInfo(dchuModel.GetCurrentPowerMode());
                    DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Reset OC Info to XTU Done.");
                    return 0;
                }
                else
                {
                    //FNKey: polling before cc30 polling
                    DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Power Mode = Performance, Start SetXTU.");
                    Byte[] OCOriValue = new Byte[4];
                    // Reads the same saved-flag slot as GetIsSavedFlag. Only the first byte is
                    // filled and the other three stay 0, so on little-endian Windows ToInt32
                    // yields that byte's value, for example 01 00 00 00 gives 1.
                    DCHU.ReadAppSettings(0x0006, 0x0020, 0x0001, ref OCOriValue[0]);
                    int IsSaved_value = BitConverter.ToInt32(OCOriValue, 0);
                    DebugLog.WriteDbgLog2Outlog("CPUOC_BG, IsSaved_value=" + IsSaved_value);
                    if (IsSaved_value == 1)
                    {
                        DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Set OC Info to XTU From FnKey.");
                        SetToXTU();
                        DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Set OC Info to XTU From FnKey Done.");
                    }
                    else
                    {
                        Byte[] ratioOriValue = new Byte[4];
                        // Reads the offset that CheckCPUOC_Ratio_Offset stored. A 0 means either
                        // that no table entry matched or that nothing was written.
                        DCHU.ReadAppSettings(0x0006, 0x00FC, 0x0001, ref ratioOriValue[0]);
                        int CPU_Ratio_Offset_Value = BitConverter.ToInt32(ratioOriValue, 0);
                        DebugLog.WriteDbgLog2Outlog("CPUOC_BG, CPU_Ratio_Offset=" + CPU_Ratio_Offset_Value);
                        if (CPU_Ratio_Offset_Value!=0)
                        {
                            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, SetXTU From FnKey with CPU Ratio Default Offset.");
                            SetRatioDefaultOffset();
                            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, SetXTU From FnKey with CPU Ratio Default Offset Done.");
                        }
                        else
                        {
                            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, SetXTU From FnKey, isSaved == false.");
                            ResetXTUInfo(dchuModel.GetCurrentPowerMode());
                            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, SetXTU From FnKey, isSaved == false Done.");
                        }
                        return 0;
                    }
                    return 1;
                }
            }
        }

        public static void GetWMI18Package()
        {
            //Check if CPU_0 is 0, that means BIOS-Load-Default
            Byte[] _Data_WMI18 = DCHU.GetWMIPackage(18);
            // Any nonzero byte at 0xD0 of the WMI 18 package sets the flag. XTUTimerTick1_0 then
            // loads defaults for the current power mode.
            if (_Data_WMI18[0xD0] != 0)
                CPUCore1WithDefaultValue = true;
            else
                CPUCore1WithDefaultValue = false;
            DebugLog.WriteDbgLog2Outlog("_Data_WMI18[0xD0]=" + _Data_WMI18[0xD0].ToString() + ", CPUCore1WithDefaultValue=" + CPUCore1WithDefaultValue);
        }

        #region Initial Flad's Timer
        /// <summary>
        /// Unlike the 1.0 path, this always stores the ratio offset, runs SetXTU2_0 and sets the
        /// initial flag, whether or not OC is enabled. A disabled OC only adds the KillApp step.
        /// </summary>
        private static void XTUTimerTick2_0()
        {
            Boolean enableOC = false;
            if (_WMI122Bit23 == 1)
                enableOC = true;
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, XTUTimerTick2_0(), powerMode=" + _CurrentPowerMode + ", OC_Enable=" + enableOC);
            if (!enableOC)
                KillApp("CPUOC2.0.exe");
            CheckCPUOC_Ratio_Offset();
            SetXTU2_0();
            SetCPU_OC_Initial_Flag(1);

        }

        public static void SetCPU_OC_Initial_Flag(int value)
        {
            DebugLog.WriteDbgLog2Outlog("SetCPU_OC_Initial_Flag = " + value);
            // 0x070F is split into function 0x07 (value >> 8) and sub-function 0x0F (value &
            // 0xFF).
            int WMI = 0x070F;
            int WMI_Function = WMI >> 8;
            int WMI_SubFunction = WMI & 0xFF;
            // With length 1, only the first of the four bytes matters. For a value of 1 that is
            // 0x01 on little-endian Windows.
            Byte[] data = BitConverter.GetBytes(value);
            int length = 1;
            DCHU.WriteAppSettings(WMI_Function, WMI_SubFunction, length, data);
        }

        /// <summary>
        /// Call after COM client 18 ready
        /// </summary>
        /// <returns></returns>
        public static int SetXTU2_0()
        {
            
            // Returns 0 on battery and after a BIOS load default. Otherwise it returns 1,
            // whichever branch ran on AC.
            Boolean enableOC = false;
            if (_WMI122Bit23 == 1)
                enableOC = true;
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, SetXTU2_0(), powerMode=" + _CurrentPowerMode + ", OC_Enable=" + enableOC);
            BAT_PowerStatus.UpdatePowerInfo();
            if (BAT_PowerStatus.PowerLineStatus == PowerLineStatus.Offline)
            {
                if (_CurrentPowerMode == 2)
                {
                    DebugLog.WriteDbgLog2Outlog("CPUOC_BG, BIOS Load Default.");
                    LoadDefault(dchuModel.GetCurrentPowerMode());
                    DebugLog.WriteDbgLog2Outlog("CPUOC_BG, BIOS Load Default Done.");
                }
                else
                {
                    DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Set Core Ratio, Icc Max, Voltage Default Value.");
                    SetDefaultRatioVRVoltageToXTU();
                    DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Set Core Ratio, Icc Max, Voltage Default Value Done.");
                }
                return 0;
            }
            else
            {
                DebugLog.WriteDbgLog2Outlog("CPUOC_BG SetXTU2_0(), AC IN");
                //EC, WMI 18 bit 10 POST_BIOS_LOAD_DEFAULT_DONE ready
                if (_BiosLoadDefault == 1)
                {
                    // The saved flag is cleared first, so later GetIsSavedFlag calls read 0 and
                    // saved OC values are not reapplied after a BIOS default.
                    SetIsSavedFlag(0x00000000);
                    if(_CurrentPowerMode == 2)
                    {
                        DebugLog.WriteDbgLog2Outlog("CPUOC_BG, BIOS Load Default.");
                        LoadDefault(dchuModel.GetCurrentPowerMode());
                        DebugLog.WriteDbgLog2Outlog("CPUOC_BG, BIOS Load Default Done.");
                    }
                    else
                    {
                        DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Set Core Ratio, Icc Max, Voltage Default Value.");
                        SetDefaultRatioVRVoltageToXTU();
                        DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Set Core Ratio, Icc Max, Voltage Default Value Done.");
                    }
                    return 0;
                }
                else
                {
                    if (_CurrentPowerMode == 2)
                    {
                        // Saved values are pushed only in performance mode with OC enabled and the
                        // flag at exactly 1. Any other flag value, or OC disabled, loads defaults
                        // instead.
                        if (enableOC && GetIsSavedFlag()==1)
                        {
                            // The pause comes before pushing saved values.
                            System.Threading.Thread.Sleep(1000);
                            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Set OC Info to XTU From FnKey.");
                            SetToXTU();
                            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Set OC Info to XTU From FnKey Done.");
                        }
                        else//Release 2024, if OC isn't supported and IsSave==1
                        {
                            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, BIOS Load Default.");
                            LoadDefault(dchuModel.GetCurrentPowerMode());
                            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, BIOS Load Default Done.");
                        }
                    }
                    else
                    {
                        DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Set Core Ratio, Icc Max, Voltage Default Value.");
                        SetDefaultRatioVRVoltageToXTU();
                        DebugLog.WriteDbgLog2Outlog("CPUOC_BG, Set Core Ratio, Icc Max, Voltage Default Value Done.");
                    }
                    return 1;
                }
            }            
        }

        /// <summary>
        /// Writes the low byte of v into the slot that GetIsSavedFlag and SetXTU1_0 read.
        /// </summary>
        public static void SetIsSavedFlag(int v)
        {
            Byte[] OCSaveValue = BitConverter.GetBytes(v);
            DCHU.WriteAppSettings(0x0006, 0x0020, 0x0001, ref OCSaveValue[0]);
        }

        /// <summary>
        /// Reads one byte into a zeroed 4-byte buffer, so the result ranges from 0 to 255.
        /// </summary>
        public static int GetIsSavedFlag()
        {
            Byte[] OCOriValue = new Byte[4];
            DCHU.ReadAppSettings(0x0006, 0x0020, 0x0001, ref OCOriValue[0]);
            return BitConverter.ToInt32(OCOriValue, 0);
        }

        #endregion

        #region Kill App
        /// <summary>
        /// No process is ended here. For each running process with the given name, minus its
        /// extension, a taskkill command for that PID is passed to DebugLog.WriteDbgLog2Inlog. If
        /// none are running, nothing is written.
        /// </summary>
        public static void KillApp(String name)
        {
            string args = "";
            string processName = System.IO.Path.GetFileNameWithoutExtension(name);
            Process[] prs = Process.GetProcessesByName(processName);
            foreach (Process pr in prs)
            {
                if (pr.ProcessName.Equals(processName))
                {
                    args = "/F /PID " + pr.Id;
                    DebugLog.WriteDbgLog2Inlog("w_arg254^C:\\Windows\\System32\\taskkill.exe " + args);
                }
            }
        }
        #endregion


        #region ratio offset
        public static void CheckCPUOC_Ratio_Offset()
        {
            // Throws if the registry key or value is missing, because there is no exception
            // handling here.
            var registry_key = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0\");
            var name = registry_key.GetValue("ProcessorNameString").ToString();
            DebugLog.WriteDbgLog2Outlog("CheckCPUOCDefault, Current_CPU_NAME =" + name);

            Byte[] _Data_WMI17 = DCHU.GetWMIPackage(17);
            /*
             * Start from 0x70, each CPU 16 bytes
            0x70 - 0x7F	13th Gen Intel(R) Core(TM) i9-13900HX	B0 00 00 00 02 00 00 FF 00 00 00 00 00 00 2B 00
            0x80 - 0x8F	13th Gen Intel(R) Core(TM) i9-13900H	B0 00 00 00 02 00 00 FF 00 00 00 00 00 00 2B 00

            0x90 - 0x9F	13th Gen Intel(R) Core(TM) i7-13700HX	20 00 00 00 02 00 00 FF 00 00 00 00 00 00 19 00
            0xA0 - 0xAF	13th Gen Intel(R) Core(TM) i7-13700H	20 00 00 00 02 00 00 FF 00 00 00 00 00 00 19 00

            0xB0 - 0xBF	13th Gen Intel(R) Core(TM) i5-13500HX	00 00 00 00 02 00 00 FF 00 00 00 00 00 00 0A 00
            0xC0 - 0xCF	13th Gen Intel(R) Core(TM) i5-13420H	00 00 00 00 02 00 00 FF 00 00 00 00 00 00 0A 00
             */

            int CPUOC_Ratio_Offset = 0;
            // Checks six 16-byte entries starting at 16 * 7 = 0x70. For i = 2 the entry starts at
            // 144 (0x90): its first 9 bytes are read as ASCII, and the offset byte is at 153
            // (0x99). If several entries match, the last one wins.
            for (int i=0;i<6;i++)
            {
                Byte[] CPUBrand = new Byte[9];
                Array.Copy(_Data_WMI17, 16 * (7+i), CPUBrand, 0, 9);
                String cpu_name = Encoding.ASCII.GetString(CPUBrand);
                // The 9 ASCII bytes must appear as a substring of the registry processor name. Any
                // zero bytes inside them are part of the compared string.
                if (name.Contains(cpu_name))
                {
                    //ratio offset = 0x79, 0x89 + i*16
                    CPUOC_Ratio_Offset = _Data_WMI17[16 * (7+i) + 9];
                }
            }

            DebugLog.WriteDbgLog2Outlog("CheckCPUOCDefault, Ratio Offset =" + CPUOC_Ratio_Offset);
            // Only a nonzero offset is written, so a value stored in slot 0x00FC by an earlier run
            // is left in place when nothing matches.
            if (CPUOC_Ratio_Offset!=0)
            {
                Byte[] ratioOriValue = new Byte[1];
                ratioOriValue[0] = (byte)CPUOC_Ratio_Offset;
                DCHU.WriteAppSettings(0x0006, 0x00FC, 0x0001, ratioOriValue);
            }
        }

        #endregion

        #region Checking XTU SDK version
        private static void CheckXTUSdkVersion()
        {

            Version version = xtuModel_PerSecond.GetSdkVersion();
            // Only the minor number is compared. Version 7.12 turns core voltage reading off,
            // while 8.5 leaves IsCoreVoltageReadable as it was.
            if (version.Minor >= 12)
            {
                IsCoreVoltageReadable = false;
            }
            DebugLog.WriteDbgLog2Outlog("CPUOC_BG, XTU Version: " + version);
        }

        #endregion

    }
}
