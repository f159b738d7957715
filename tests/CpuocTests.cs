/*
 * End-to-end tests that run ConsoleCPUOC_Background on a fresh Machine and assert on its OutLog
 * lines, the XTU values file and app settings bytes. Cpuoc seeds a processor name, three XTU
 * controls set away from their defaults, an AC state and saved OC values. This lets each assertion
 * tell defaults, saved values and untouched values apart. Runs take six numbers: init type, WMI
 * 122 bit 23, WMI 16 bit 6, BIOS load default, power mode and custom id.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Tests
{
    public class CpuocTests
    {
        const string I7_13700HX = "13th Gen Intel(R) Core(TM) i7-13700HX", I7_9750H = "Intel(R) Core(TM) i7-9750H CPU @ 2.60GHz";
        /// <summary>
        /// Defaults matches the seeded xtu_controls, and Saved matches the bytes Cpuoc writes from
        /// page 6 index 0x21 onward.
        /// </summary>
        const string Defaults = "CoreRatio 45|IccMax 200|CoreVoltage 0", Saved = "CoreRatio 50|IccMax 230|CoreVoltage -50";

        // XTU's three controls, set away from their defaults, and saved OC values behind the saved flag.
        static Machine Cpuoc(string processor = I7_13700HX, string ac = "1", byte savedFlag = 0)
        {
            var machine = new Machine();
            machine.Registry("HKLM", @"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString", processor);
            machine.Write("xtu_controls", Defaults.Split('|'));
            machine.Write("xtu_values", "CoreRatio 40", "IccMax 100", "CoreVoltage -20");
            machine.Write("ac", ac);
            // From 0x20: the saved flag, then 50, 0 for core ratio, 230, 0 for Icc max, and 0xCE,
            // 0xFF (read as -50) for core voltage.
            machine.AppSettings(6, 0x20, savedFlag, 50, 0, 230, 0, 0xCE, 0xFF);
            return machine;
        }

        [Fact]
        public void SixArgumentsAreReadInOrderOtherCountsKeepDefaults()
        {
            var six = Cpuoc();
            six.Run("ConsoleCPUOC_Background", "1 1 1 0 3 7");
            // The first log line names every argument, which pins down their order.
            Assert.Equal("CPUOC_BG, _InitType=1, _WMI122Bit23=1, _WMI16Bit6=1, _BiosLoadDefault=0, _CurrentPowerMode=3, _CustomId=7", six.Log("OutLog")[0]);
            var three = Cpuoc();
            three.Run("ConsoleCPUOC_Background", "1 1 1");
            Assert.Equal(new[] { "CPUOC_BG argument error.", "CPUOC_BG, _InitType=0, _WMI122Bit23=0, _WMI16Bit6=0, _BiosLoadDefault=0, _CurrentPowerMode=0, _CustomId=0" }, three.Log("OutLog").Take(2));
        }

        [Theory]
        [InlineData("0 0", I7_9750H, "XTU3SERVICE, exp|CPUOC_BG, xtu srv should be stopped.")]
        [InlineData("0 1", I7_13700HX, "XTU3SERVICE, exp|CPUOC_BG, xtu srv should be stopped.")]
        [InlineData("0 1", "12th Gen Intel(R) Core(TM) i7-1260P", "XTU3SERVICE, exp|CPUOC_BG, xtu srv should be stopped.")]
        [InlineData("1 0", I7_13700HX, "CPUOC_BG, xtu srv should be stopped.")]
        [InlineData("0 1", I7_9750H, "XTU3SERVICE, exp|CPUOC_BG, Lock wait for CC30_BG")]
        [InlineData("1 1", I7_13700HX, "XTU3SERVICE, exp|CPUOC_BG, Lock wait for CC30_BG")]
        public void XtuServiceIsStoppedByBits23And6AndGeneration(string bits23And6, string processor, string steps)
        {
            var machine = Cpuoc(processor);
            machine.Run("ConsoleCPUOC_Background", "1 " + bits23And6 + " 0 2 0");
            // Skip(1) passes over the arguments line, and the next two lines are compared only up
            // to their first '=', so exception text does not matter.
            Assert.Equal(steps, string.Join("|", machine.Log("OutLog").Skip(1).Take(2).Select(l => l.Split('=')[0])));
        }

        [Fact]
        public void LockIsTakenBeforePlatformCheckAndHeldOnEarlyEnds()
        {
            var amd = Cpuoc("AMD Ryzen 9 7945HX");
            amd.Run("ConsoleCPUOC_Background", "1 1 1 0 2 0");
            // The lock line comes before the CPU name line, and the run ends right after the
            // failed check, leaving the lock byte at 1.
            Assert.Equal(new[] { "CPUOC_BG, SetLockForWaitingCC30_BG = True", "CPUOC_BG, CheckPlatformCompatibility, CPU_NAME=AMD Ryzen 9 7945HX", "CPUOC_BG, CheckPlatformCompatibility = false" }, amd.Log("OutLog").Skip(3));
            Assert.Equal(1, amd.AppSetting(7, 0x10));
            var notReady = Cpuoc();
            // With no controls file, XTU lists nothing, so LoadControls reports that XTU is not
            // ready.
            File.Delete(Path.Combine(notReady.State, "xtu_controls"));
            notReady.Run("ConsoleCPUOC_Background", "1 1 1 0 2 0");
            Assert.Equal("CPUOC_BG, LoadingDataFromXTU, XTU is not ready.", notReady.Log("OutLog").Last());
            Assert.Equal(1, notReady.AppSetting(7, 0x10));
        }

        [Fact]
        public void Flow1WithBit23ClearKillsCpuoc2AndLoadsDefaultsAfterBiosLoadDefault()
        {
            var machine = Cpuoc(I7_9750H);
            // Byte 0xD0 of package 18 set to 1 is what separates this run from the second one,
            // whose log shows 0 and CPUCore1WithDefaultValue=False.
            machine.Package(18, 0xD0, new byte[] { 1 });
            machine.AppSettings(7, 0, 3);
            string cpuoc2Path = Path.Combine(machine.State, "CPUOC2.0");
            // A copy of sleep named CPUOC2.0 gives the program a running process; the expected
            // PowerBiosServerLog line carries its PID.
            File.Copy("/bin/sleep", cpuoc2Path);
            using (Process cpuoc2 = Process.Start(new ProcessStartInfo(cpuoc2Path, "30") { UseShellExecute = false }))
            {
                machine.Run("ConsoleCPUOC_Background", "1 0 1 0 2 0");
                // Ends the sleep process whether or not the program did, so it cannot outlive the
                // test.
                cpuoc2.Kill();
                Assert.Equal(new[] { @"w_arg254^C:\Windows\System32\taskkill.exe /F /PID " + cpuoc2.Id }, machine.Log("PowerBiosServerLog"));
            }
            Assert.Contains("CPUOC_BG, ResetXTUInfo(), powerMode=3", machine.Log("OutLog"));
            Assert.Equal(Defaults, string.Join("|", machine.XtuValues()));
            var noDefault = Cpuoc(I7_9750H);
            noDefault.Run("ConsoleCPUOC_Background", "1 0 1 0 2 0");
            Assert.Contains("_Data_WMI18[0xD0]=0, CPUCore1WithDefaultValue=False", noDefault.Log("OutLog"));
            // Without the package flag, the core ratio keeps its seeded 40 instead of the default
            // 45.
            Assert.Equal("CoreRatio 40", noDefault.XtuValues()[0]);
        }

        /// <summary>
        /// Cases vary the AC state, BIOS load default, power mode, saved flag and the page 6 0xFC
        /// offset. For example, offset 3 with nothing saved gives 45 + 3 = 48 for the core ratio,
        /// while Icc max and core voltage keep the seeded 100 and -20.
        /// </summary>
        [Theory]
        [InlineData("0", "0 2", 1, 0, "CPUOC_BG, AC OUT BIOS Load Default.", Defaults)]
        [InlineData("1", "1 2", 0, 0, "CPUOC_BG, WMI 70, bit 12 == 1, BIOS Load Default.", Defaults)]
        [InlineData("1", "1 2", 1, 0, "CPUOC_BG, Set OC Info to XTU From FnKey.", Saved)]
        [InlineData("1", "0 1", 1, 0, "CPUOC_BG, Reset OC Info to XTU.", Defaults)]
        [InlineData("1", "0 2", 0, 3, "CPUOC_BG, SetXTU From FnKey with CPU Ratio Default Offset.", "CoreRatio 48|IccMax 100|CoreVoltage -20")]
        [InlineData("1", "0 2", 0, 0, "CPUOC_BG, SetXTU From FnKey, isSaved == false.", Defaults)]
        public void Flow1WithBit23SetAppliesValuesByAcLoadDefaultModeAndSavedFlag(string ac, string loadDefaultAndMode, byte savedFlag, byte offset, string step, string xtuValues)
        {
            var machine = Cpuoc(I7_13700HX, ac, savedFlag);
            machine.AppSettings(6, 0xFC, offset);
            machine.Run("ConsoleCPUOC_Background", "1 1 1 " + loadDefaultAndMode + " 0");
            Assert.Contains(step, machine.Log("OutLog"));
            Assert.Equal(xtuValues, string.Join("|", machine.XtuValues()));
            Assert.Equal(1, machine.AppSetting(7, 0x0F));
        }

        /// <summary>
        /// The four values after 2 are WMI 122 bit 23, WMI 16 bit 6, BIOS load default and power
        /// mode. The saved flag starts at 1 and is expected to be cleared only when AC is on and
        /// BIOS load default is 1.
        /// </summary>
        [Theory]
        [InlineData("0", "1 1 0 2", "CPUOC_BG, BIOS Load Default.", Defaults, 1)]
        [InlineData("0", "1 1 0 1", "CPUOC_BG, Set Core Ratio, Icc Max, Voltage Default Value.", Defaults, 1)]
        [InlineData("1", "1 1 1 2", "CPUOC_BG, BIOS Load Default.", Defaults, 0)]
        [InlineData("1", "1 1 1 1", "CPUOC_BG, Set Core Ratio, Icc Max, Voltage Default Value.", Defaults, 0)]
        [InlineData("1", "1 1 0 2", "CPUOC_BG, Set OC Info to XTU From FnKey.", Saved, 1)]
        [InlineData("1", "0 1 0 2", "CPUOC_BG, BIOS Load Default.", Defaults, 1)]
        [InlineData("1", "1 1 0 1", "CPUOC_BG, Set Core Ratio, Icc Max, Voltage Default Value.", Defaults, 1)]
        public void Flow2AppliesValuesByAcLoadDefaultModeAndOcEnable(string ac, string bitsLoadDefaultAndMode, string step, string xtuValues, byte savedFlagAfter)
        {
            var machine = Cpuoc(I7_9750H, ac, 1);
            machine.Run("ConsoleCPUOC_Background", "2 " + bitsLoadDefaultAndMode + " 0");
            Assert.Contains(step, machine.Log("OutLog"));
            Assert.Equal(xtuValues, string.Join("|", machine.XtuValues()));
            Assert.Equal(savedFlagAfter, machine.AppSetting(6, 0x20));
            Assert.Equal(1, machine.AppSetting(7, 0x0F));
        }

        [Fact]
        public void ReadyAfterVersionCheckEventLogAndLockRelease()
        {
            var machine = Cpuoc();
            machine.Run("ConsoleCPUOC_Background", "1 1 1 0 1 0");
            string[] log = machine.Log("OutLog");
            // The last four lines fix the closing order: XTU version, event log, lock release,
            // then ready.
            Assert.Equal(new[] { "CPUOC_BG, XTU Version: 7.14.0.0", "CPUOC_BG, InitialEventLog, inlog=PowerBiosServerLog", "CPUOC_BG, SetLockForWaitingCC30_BG = False", "CPUOC_BG OnReady" }, log.Skip(log.Length - 4));
            Assert.Equal(0, machine.AppSetting(7, 0x10));
        }

        [Fact]
        public void RatioOffsetIsFoundByProcessorNameInPackage17()
        {
            var match = Cpuoc();
            // The entry name, part of the seeded processor name, is followed by offset byte 3; the
            // default 45 plus 3 gives the expected 48.
            match.Package(17, 0x90, Encoding.ASCII.GetBytes("i7-13700H\u0003"));
            match.Run("ConsoleCPUOC_Background", "1 1 1 0 2 0");
            Assert.Contains("CheckCPUOCDefault, Ratio Offset =3", match.Log("OutLog"));
            Assert.Equal(3, match.AppSetting(6, 0xFC));
            Assert.Equal("CoreRatio 48", match.XtuValues()[0]);
            var other = Cpuoc();
            other.Package(17, 0x70, Encoding.ASCII.GetBytes("i9-13900H\u0003"));
            // A non-matching entry gives offset 0, and the stored 5 is expected to stay untouched.
            other.AppSettings(6, 0xFC, 5);
            other.Run("ConsoleCPUOC_Background", "1 1 1 0 2 0");
            Assert.Contains("CheckCPUOCDefault, Ratio Offset =0", other.Log("OutLog"));
            Assert.Equal(5, other.AppSetting(6, 0xFC));
        }
    }
}
