/*
 * Wraps one XTU client. LoadControls caches the controls by name and GetDefault reads from that
 * cache, while SetValue goes straight to the client and leaves the cache untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intel.Rst.ComLink;

namespace CPUOC_Background.Model
{
    public class XTUModel
    {
        XtuClient xtu = new XtuClient();
        public Dictionary<string, XtuControl> Controls = new Dictionary<string, XtuControl>();

        public Version GetSdkVersion() => xtu.GetVersion();

        public bool LoadControls()
        {
            // ToDictionary throws if two controls share a name.
            Controls = xtu.GetControls().ToDictionary(c => c.Name);
            return Controls.Count > 0;
        }

        /// <summary>
        /// An unknown name, or a call made before LoadControls, yields 0.
        /// </summary>
        public int GetDefault(string name) => Controls.TryGetValue(name, out XtuControl control) ? control.Default : 0;

        public void SetValue(string name, int value) => xtu.SetValue(name, value);
    }
}
