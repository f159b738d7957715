using System.Linq;
using Intel.Rst.ComLink;

namespace UnderVolting
{
    public class UnderVoltingController
    {
        // The core voltage may be tuned when XTU offers its control.
        public static bool IsCoreVoltageReadable() => new XtuClient().GetControls().Any(c => c.Name == "CoreVoltage");
    }
}
