// Stand-in for Intel XTU's SDK and the XTU service (XTU3SERVICE) behind it, which tune the CPU.
// The controls and their default values are read from $STUB_STATE/xtu_controls, one "Name Default"
// a line (no file: XTU is not ready); the values set are kept in $STUB_STATE/xtu_values, one
// "Name Value" a line. Its version is this assembly's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Intel.Rst.ComLink
{
    public class XtuControl
    {
        public string Name;
        public int Default;
        public int Value;
    }

    public class XtuClient
    {
        static string StatePath(string file) => Path.Combine(Environment.GetEnvironmentVariable("STUB_STATE") ?? ".", file);

        static Dictionary<string, int> Read(string file) => !File.Exists(StatePath(file)) ? new Dictionary<string, int>() :
            File.ReadAllLines(StatePath(file)).Select(l => l.Split(' ')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1]));

        public Version GetVersion() => GetType().Assembly.GetName().Version;

        public List<XtuControl> GetControls()
        {
            Dictionary<string, int> values = Read("xtu_values");
            return Read("xtu_controls").Select(c => new XtuControl { Name = c.Key, Default = c.Value, Value = values.TryGetValue(c.Key, out int v) ? v : c.Value }).ToList();
        }

        public void SetValue(string name, int value)
        {
            Dictionary<string, int> values = Read("xtu_values");
            values[name] = value;
            File.WriteAllLines(StatePath("xtu_values"), values.Select(v => v.Key + " " + v.Value));
        }
    }
}
