/*
 * Builds a device description from a machine id string and a module id string. The constructor
 * sets defaults and calls Parse, which reads the serial number from the machine id, then the
 * resource id and versions from the module id, then a version-dependent special case that depends
 * on the versions already read. Parse problems are traced through CFileTools rather than thrown,
 * leaving earlier or default values in place.
 */
#region namespaces

using System;
using System.Globalization;
using MPModel.Tools;
using MPSDK.Tools;

#endregion

namespace DecodeUtils
{
    public class SpyDevice
    {
        private readonly string _machineIdentifier;
        private readonly string _moduleIdentifier;
        private readonly bool _isContact;

        /// <summary>
        /// Resource id set from an "M07" machine id or from the first module token; the module
        /// parse overwrites it.
        /// </summary>
        private int _idRes;

        public SpyDevice(string machineId, string moduleId, bool isContact)
        {
            // These defaults remain when either identifier is blank, and SerialNumber then stays
            // null.
            MimeviaDeviceType = EMimeviaDeviceType.Unknown;
            FpgaVersion = 0;
            DriverVersion = "0.0";

            _machineIdentifier = machineId;
            _moduleIdentifier = moduleId;
            _isContact = isContact;

            Parse();
        }

        public EMimeviaDeviceType MimeviaDeviceType { get; private set; }

        public double FpgaVersion { get; private set; }

        public string DriverVersion { get; set; }

        public string DeviceName
        {
            get { return MimeviaDeviceType.Name(); }
        }

        public string SerialNumber { get; private set; }

        private void Parse()
        {
            if (string.IsNullOrWhiteSpace(_moduleIdentifier) || string.IsNullOrWhiteSpace(_machineIdentifier))
            {
                return;
            }

            ParseMachineInfo();
            ParseModuleInfo();
            SpecialCase();
        }

        private void ParseMachineInfo()
        {
            string[] splitted = _machineIdentifier.Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);

            // Fewer than five tokens is valid only for an "M07..." id, e.g. "M0712345678" gives
            // serial "M07.12.34.5678" and device type MP007. Such an id needs at least 7
            // characters; a shorter one is traced as invalid.
            if (splitted.Length < 5)
            {
                if (splitted.Length > 0 && splitted[0].StartsWith("M07") && splitted[0].Length >= 7)
                {
                    SerialNumber = string.Format("{0}.{1}.{2}.{3}",
                                                 splitted[0].Substring(0, 3),
                                                 splitted[0].Substring(3, 2),
                                                 splitted[0].Substring(5, 2),
                                                 splitted[0].Substring(7));
                    _idRes = 7;
                    // The module parse later replaces MP007 only if its resource id maps to a
                    // known type, so an unmapped or invalid module id leaves MP007.
                    SetMimeviaDeviceType();
                    return;
                }

                string error =
                    "Machine identifier in mplog file is invalid: \"" + _machineIdentifier +
                    "\" is not recognized as a valid machine id.";

                var ex = new Exception(error);
                CFileTools.TraceError(ex);
                return;
            }

            string revision;
            
            if (splitted[4].Length >= 6)
            {
                revision = string.Format("{0}.{1}.{2}", splitted[4].Substring(0, 2), splitted[4].Substring(2, 2),
                                         splitted[4].Substring(4));
            }
            else
            {
                revision = splitted[4];
            }

            SerialNumber = splitted[0] + splitted[1].Substring(0, 1) + "." + revision;
        }

        private void ParseModuleInfo()
        {
            string error = "Module identifier in mplog file is invalid: \"" + _moduleIdentifier +
                           "\" is not recognized as a valid module id.";

            string[] splitted = _moduleIdentifier.Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);

            // Parse already returned for a blank module id, so at least one token exists. Contact
            // devices accept a fixed name or fall back to a hex id; contactless devices need a hex
            // id.
            bool ret = _isContact ? GetIdResourceContact(splitted[0]) : GetIdResourceContactless(splitted[0]);

            if (!ret)
            {
                var ex = new Exception(error);
                CFileTools.TraceError(ex);
                return;
            }

            // The type is set before versions are read, so a missing or bad version token does not
            // undo it.
            SetMimeviaDeviceType();

            // With fewer than three tokens the FPGA and driver versions keep their defaults of 0
            // and "0.0".
            if (splitted.Length < 3)
            {
                return;
            }

            // Stored before the FPGA token is checked, so the driver version survives an FPGA
            // parse failure.
            DriverVersion = splitted[2];

            int f;
            // Hex is tried first, so "10" gives FPGA 16; a token such as "1.5" fails hex and is
            // read as decimal 1.5.
            if (Int32.TryParse(splitted[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out f))
            {
                FpgaVersion = f;
                return;
            }

            double g;
            if (Double.TryParse(splitted[1], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out g))
            {
                FpgaVersion = g;
                return;
            }

            var ex2 = new Exception(error);
            CFileTools.TraceError(ex2);
        }

        private bool GetIdResourceContactless(string idResStr)
        {
            int i;
            // The whole token is read as hexadecimal, e.g. "F6" gives 246, which maps to
            // MP500TCL3.
            if (Int32.TryParse(idResStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i))
            {
                _idRes = i;

                return true;
            }

            return false;
        }

        private bool GetIdResourceContact(string contactDeviceName)
        {
            // Case-sensitive name matches; SC1 gives 488, which has no mapping in
            // SetMimeviaDeviceType, so the type is left as it was.
            if (contactDeviceName.Equals("C3"))
            {
                _idRes = 67;
            }
            else if (contactDeviceName.Equals("TC3"))
            {
                _idRes = 131;
            }
            else if (contactDeviceName.Equals("SC1"))
            {
                _idRes = 488;
            }
            else if (contactDeviceName.Equals("SC2"))
            {
                _idRes = 236;
            }
            else
            {
                return GetIdResourceContactless(contactDeviceName);
            }

            return true;
        }

        /// <summary>
        /// Resource id 9 has no entry in SetMimeviaDeviceType; it is treated as MP500TCL3 only at
        /// exactly FPGA 1 and driver "0.1". This must run after ParseModuleInfo has filled in the
        /// versions.
        /// </summary>
        private void SpecialCase()
        {
            if (MimeviaDeviceType == EMimeviaDeviceType.Unknown &&
                _idRes == 9 &&
                CheckVersion(1, "0.1", true))
            {
                MimeviaDeviceType = EMimeviaDeviceType.MP500TCL3;
            }
        }

        private void SetMimeviaDeviceType()
        {
            // Ids without a case here leave MimeviaDeviceType unchanged rather than resetting it
            // to Unknown.
            if (_idRes == 256)
            {
                MimeviaDeviceType = EMimeviaDeviceType.MP300ACL1;
                return;
            }

            if (_idRes == 107)
            {
                MimeviaDeviceType = EMimeviaDeviceType.MP300CL3;
                return;
            }

            if (_idRes == 122)
            {
                MimeviaDeviceType = EMimeviaDeviceType.MP300TCL2;
                return;
            }

            if (_idRes == 246)
            {
                MimeviaDeviceType = EMimeviaDeviceType.MP500TCL3;
                return;
            }

            if (_idRes == 67)
            {
                MimeviaDeviceType = EMimeviaDeviceType.MP300C3;
                return;
            }

            if (_idRes == 236)
            {
                MimeviaDeviceType = EMimeviaDeviceType.MP300SC2;
                return;
            }

            if (_idRes == 131)
            {
                MimeviaDeviceType = EMimeviaDeviceType.MP300TC3;
                return;
            }

            if (_idRes == 7)
            {
                MimeviaDeviceType = EMimeviaDeviceType.MP007;
                return;
            }

            if (_idRes == 247)
            {
                MimeviaDeviceType = EMimeviaDeviceType.MP500PT1;
            }
        }

        private bool CheckVersion(double fpga, string driver, bool exactVersion)
        {
            bool ver;

            // Exact mode needs the driver comparison to return zero and an equal FPGA value;
            // otherwise the comparer result, with the requested driver as first argument, must be
            // non-negative and the FPGA value at least the requested one.
            if (exactVersion)
            {
                ver = CVersionComparer.CompareCouplerDriverVersion(driver, DriverVersion) == 0 &&
                      FpgaVersion == fpga;
            }
            else
            {
                ver = CVersionComparer.CompareCouplerDriverVersion(driver, DriverVersion) >= 0 &&
                      FpgaVersion >= fpga;
            }

            return ver;
        }

        /// <summary>
        /// The public check always uses the non-exact form.
        /// </summary>
        public bool CheckVersion(double fpga, string driver)
        {
            return CheckVersion(fpga, driver, false);
        }
    }
}
