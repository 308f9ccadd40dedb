/*
 * Checks how SpyDevice reads a machine identifier and a module identifier into a device type,
 * name, serial number, FPGA version and driver version. The third argument selects contact
 * modules. Invalid identifiers leave the defaults in place and write a message to
 * System.Diagnostics.Trace, which the last test captures with a temporary listener.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace DecodeUtils.Tests
{
    public class SpyDeviceTests
    {
        [Fact]
        public void ContactlessDeviceIsReadFromMachineAndModuleIdentifiers()
        {
            // The module string holds a module code, an FPGA version read as hex and a driver
            // version, so 10 gives FPGA 16. The serial number writes the last machine token,
            // 010203, as dotted pairs after MP3.
            var device = new SpyDevice("MP 300 X Y 010203", "6B 10 2.5", false);

            Assert.Equal(EMimeviaDeviceType.MP300CL3, device.MimeviaDeviceType);
            Assert.Equal("MP300 CL3", device.DeviceName);
            Assert.Equal("MP3.01.02.03", device.SerialNumber);
            Assert.Equal(16, device.FpgaVersion);
            Assert.Equal("2.5", device.DriverVersion);
            // Against FPGA 16 and driver 2.5, a requirement of 16 and 2.4 passes, while asking for
            // FPGA 17 fails.
            Assert.True(device.CheckVersion(16, "2.4"));
            Assert.False(device.CheckVersion(17, "2.4"));
        }

        [Theory]
        [InlineData("C3", EMimeviaDeviceType.MP300C3)]
        [InlineData("TC3", EMimeviaDeviceType.MP300TC3)]
        [InlineData("SC1", EMimeviaDeviceType.Unknown)]
        [InlineData("SC2", EMimeviaDeviceType.MP300SC2)]
        [InlineData("F6", EMimeviaDeviceType.MP500TCL3)]
        public void ContactModulesAreNamedOrReadAsHex(string module, EMimeviaDeviceType expected)
        {
            // With the contact flag set, known names map to device types, SC1 stays Unknown, and
            // F6 is read as a hex code.
            Assert.Equal(expected, new SpyDevice("MP 300 X Y 0102", module + " 1 1.0", true).MimeviaDeviceType);
        }

        [Fact]
        public void M07MachineGivesItsSerialAndMP007()
        {
            // An M07 identifier splits into M07, two pairs of digits and the last four digits.
            var device = new SpyDevice("M0712345678", "07", false);

            Assert.Equal("M07.12.34.5678", device.SerialNumber);
            Assert.Equal(EMimeviaDeviceType.MP007, device.MimeviaDeviceType);
            Assert.Equal("MP007", device.DeviceName);
        }

        [Fact]
        public void ResourceNineIsMP500TCL3OnlyAtFpga1AndDriver01()
        {
            // Module 9 maps to MP500TCL3 only with FPGA 1 and driver 0.1. With driver 0.2 it stays
            // Unknown.
            Assert.Equal(EMimeviaDeviceType.MP500TCL3, new SpyDevice("MP 300 X Y 01", "9 1 0.1", false).MimeviaDeviceType);
            Assert.Equal(EMimeviaDeviceType.Unknown, new SpyDevice("MP 300 X Y 01", "9 1 0.2", false).MimeviaDeviceType);
        }

        [Fact]
        public void BlankOrBadIdentifiersKeepTheDefaultsAndAreTraced()
        {
            // A blank machine id leaves FPGA 0 and driver "0.0", even though the module string is
            // valid.
            var blank = new SpyDevice("", "6B 10 2.5", false);
            Assert.Equal(EMimeviaDeviceType.Unknown, blank.MimeviaDeviceType);
            Assert.Equal(0, blank.FpgaVersion);
            Assert.Equal("0.0", blank.DriverVersion);

            var trace = new StringWriter();
            var listener = new TextWriterTraceListener(trace);
            // The listener is removed in finally, so it does not capture trace output from other
            // tests and the shared listener list is restored.
            Trace.Listeners.Add(listener);
            try
            {
                var badMachine = new SpyDevice("XYZ", "6B", false);
                var badModule = new SpyDevice("MP 300 X Y 01", "ZZ 1 1.0", false);
                var shortM07 = new SpyDevice("M0712", "1 1 1.0", false);
                // Flush pushes buffered trace text into the StringWriter before it is read.
                listener.Flush();

                Assert.Null(badMachine.SerialNumber);
                // M0712 is too short for the M07 layout, so the serial number stays null and the
                // id is traced as invalid.
                Assert.Null(shortM07.SerialNumber);
                Assert.Equal(EMimeviaDeviceType.Unknown, shortM07.MimeviaDeviceType);
                Assert.Contains("\"M0712\" is not recognized as a valid machine id", trace.ToString());
                Assert.Equal(EMimeviaDeviceType.Unknown, badModule.MimeviaDeviceType);
                Assert.Contains("\"XYZ\" is not recognized as a valid machine id", trace.ToString());
                Assert.Contains("\"ZZ 1 1.0\" is not recognized as a valid module id", trace.ToString());
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }
    }
}
