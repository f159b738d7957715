/*
 * Runs WinformTPStatus against an Enabled value under the touchpad status key and checks what it
 * writes. With no argument or with 0, it writes one OutLog line. With ms it sends the key sequence
 * in KeysSent to stdout only for an enabled touchpad, with re only for a disabled one, and
 * otherwise prints nothing.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class TouchpadTests
    {
        const string KeysSent = "keybd_event 17 down\nkeybd_event 91 down\nkeybd_event 135 down\nkeybd_event 17 up\nkeybd_event 91 up\nkeybd_event 135 up\n";

        static Machine Touchpad(int? enabled)
        {
            var machine = new Machine();
            if (enabled != null)
                machine.Registry("HKCU", @"SOFTWARE\Microsoft\Windows\CurrentVersion\PrecisionTouchPad\Status", "Enabled", enabled);
            return machine;
        }

        [Fact]
        public void NoArgumentReportsStateToOutLog()
        {
            var on = Touchpad(1);
            on.Run("WinformTPStatus", "");
            // The middle field is the Enabled state; the last is 1 with no argument and 0 with the
            // argument 0.
            Assert.Equal(new[] { "GTP^1^1" }, on.Log("OutLog"));
            var missing = Touchpad(null);
            missing.Run("WinformTPStatus", "");
            Assert.Equal(new[] { "GTP^0^1" }, missing.Log("OutLog"));
        }

        [Fact]
        public void ZeroArgumentReportsStateToOutLog()
        {
            var on = Touchpad(1);
            on.Run("WinformTPStatus", "0");
            Assert.Equal(new[] { "GTP^1^0" }, on.Log("OutLog"));
            var off = Touchpad(0);
            off.Run("WinformTPStatus", "0");
            Assert.Equal(new[] { "GTP^0^0" }, off.Log("OutLog"));
        }

        [Fact]
        public void MsTogglesOnlyAnEnabledTouchpad()
        {
            Assert.Equal(KeysSent, Touchpad(1).Run("WinformTPStatus", "ms"));
            Assert.Equal("", Touchpad(0).Run("WinformTPStatus", "ms"));
        }

        [Fact]
        public void ReTogglesOnlyADisabledTouchpad()
        {
            Assert.Equal(KeysSent, Touchpad(0).Run("WinformTPStatus", "re"));
            Assert.Equal("", Touchpad(1).Run("WinformTPStatus", "re"));
        }

        [Fact]
        public void WithoutOutLogNothingIsWritten()
        {
            var machine = Touchpad(1);
            // An eventlog folder without OutLog inside gives the program no log, so the run must
            // print and log nothing.
            Directory.CreateDirectory(machine.State + "/eventlog");
            Assert.Equal("", machine.Run("WinformTPStatus", ""));
            Assert.Empty(machine.Log("OutLog"));
        }
    }
}
