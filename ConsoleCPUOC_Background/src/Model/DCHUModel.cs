using System;

namespace CPUOC_Background.Model
{
    public class DCHUModel
    {
        public int GetCurrentPowerMode()
        {
            // The current power mode is kept in the app settings, page 0x07 index 0x00.
            Byte[] powerMode = new Byte[1];
            DCHU.ReadAppSettings(0x0007, 0x0000, 0x0001, ref powerMode[0]);
            return powerMode[0];
        }
    }
}
