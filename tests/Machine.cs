/*
 * Gives each test its own state folder, passed to programs as STUB_STATE. It runs a program
 * through bash and stubs/run with stdin closed, returns its stdout and fails unless the exit code
 * is 0. The other members write inputs (registry values, files, WMI packages, app settings bytes)
 * into that folder before a run, and read logs, app settings and XTU values back afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;

namespace Tests
{
    // A state folder of its own (event logs, registry, app settings, WMI packages, AC, XTU), and
    // the parts started in it through stubs/run, as a user starts them.
    class Machine
    {
        /// <summary>
        /// Four levels up from the test binaries' folder, taken as the top that holds stubs/run.
        /// </summary>
        static readonly string Top = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        /// <summary>
        /// A new GUID per instance, so no two tests share state.
        /// </summary>
        public readonly string State = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "state", Guid.NewGuid().ToString("N"));

        public string Run(string part, string args)
        {
            var start = new ProcessStartInfo("bash", Path.Combine(Top, "stubs/run") + " " + part + " " + args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["STUB_STATE"] = State;
            using (Process process = Process.Start(start))
            {
                // With stdin closed at once, a program that reads input sees end of input instead
                // of waiting.
                process.StandardInput.Close();
                // Output is read to the end before WaitForExit, so a full pipe cannot stall the
                // child process.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Xunit.Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        public string[] Log(string log)
        {
            string folder = Path.Combine(State, "eventlog", log);
            // Each entry is its own numbered file; the numeric sort keeps 10 after 9. Only the
            // last line of each file is kept, with trailing NULs removed, and a missing log gives
            // an empty array.
            return !Directory.Exists(folder) ? new string[0] : Directory.GetFiles(folder, "*.log")
                .OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f)))
                .Select(f => File.ReadAllText(f).Split('\n').Last().TrimEnd('\0')).ToArray();
        }

        public void Registry(string hive, string key, string name, object value)
        {
            // Keys are lowercased with backslashes turned into slashes; HKCU goes under
            // home/.mono, and every other hive goes under registry/LocalMachine.
            string folder = Path.Combine(State, hive == "HKCU" ? "home/.mono/registry/CurrentUser" : "registry/LocalMachine", key.ToLower().Replace('\\', '/'));
            Directory.CreateDirectory(folder);
            // Writes a single value and replaces any values.xml already there; only an int is
            // typed as int, and everything else is stored as escaped string text.
            System.IO.File.WriteAllText(Path.Combine(folder, "values.xml"), "<values><value name=\"" + name + "\" type=\"" + (value is int ? "int" : "string") + "\">" + SecurityElement.Escape(value.ToString()) + "</value></values>");
        }

        public void Write(string name, params string[] lines) => System.IO.File.WriteAllLines(Path.Combine(Directory.CreateDirectory(State).FullName, name), lines);

        public void Package(int package, int index, byte[] bytes)
        {
            byte[] data = new byte[256];
            // The bytes land at the given offset of a zeroed 256-byte package; bytes reaching past
            // 256 throw.
            bytes.CopyTo(data, index);
            System.IO.File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(State).FullName, "wmi" + package), data);
        }

        public void AppSettings(int page, int index, params byte[] bytes)
        {
            using (var stream = new FileStream(Path.Combine(Directory.CreateDirectory(State).FullName, "appsettings"), FileMode.OpenOrCreate))
            {
                // All pages share one file at 256 bytes per page, so page 6 index 0x20 is offset
                // 1568. OpenOrCreate keeps earlier bytes, and any gaps read as zero.
                stream.Position = page * 256 + index;
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Throws if the file does not reach the given offset.
        /// </summary>
        public byte AppSetting(int page, int index) => System.IO.File.ReadAllBytes(Path.Combine(State, "appsettings"))[page * 256 + index];

        public string[] XtuValues() => System.IO.File.ReadAllLines(Path.Combine(State, "xtu_values"));
    }
}
