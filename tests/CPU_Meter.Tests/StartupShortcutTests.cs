using System;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace CPU_Meter.Tests
{
    public class StartupShortcutTests
    {
        const string CopyPath = @"%LOCALAPPDATA%\Arun Programs\CPU_Meter\CPU_Meter_reYuf-7hbgj.exe";

        [Fact]
        public void StartupShortcutResourceIsALinkToThePerUserCopy()
        {
            // RunOnStartUp writes these bytes as the startup shortcut.
            Assembly program = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "CPU_Meter.exe"));
            PropertyInfo resource = program.GetType("CPU_Meter.Properties.Resources", true)
                .GetProperty("CPU_Meter", BindingFlags.Static | BindingFlags.NonPublic);
            byte[] link = (byte[])resource.GetValue(null);

            // Shell link header: its size, the link CLSID, and HasExpString (0x200) with IsUnicode (0x80).
            Assert.Equal(0x4C, BitConverter.ToInt32(link, 0));
            Assert.Equal(new Guid("00021401-0000-0000-C000-000000000046"), new Guid(link.AsSpan(4, 16)));
            Assert.Equal(0x280, BitConverter.ToInt32(link, 20));
            // With no other section present, the EnvironmentVariableDataBlock follows the header.
            Assert.Equal(0x314, BitConverter.ToInt32(link, 76));
            Assert.Equal(0xA0000001u, BitConverter.ToUInt32(link, 80));
            Assert.Equal(CopyPath, Encoding.ASCII.GetString(link, 84, 260).TrimEnd('\0'));
            Assert.Equal(CopyPath, Encoding.Unicode.GetString(link, 344, 520).TrimEnd('\0'));
            Assert.Equal(0, BitConverter.ToInt32(link, 864));
        }
    }
}
