/*
 * Gives each device type a display label through an extension method that looks it up in a fixed
 * dictionary.
 */
using System.Collections.Generic;

namespace DecodeUtils
{
    internal static class EMimeviaDeviceTypeExtensions
    {
        private static readonly Dictionary<EMimeviaDeviceType, string> Mapper = new Dictionary<EMimeviaDeviceType, string>()
        {
            {EMimeviaDeviceType.Unknown, "Unknown"},
            {EMimeviaDeviceType.MP300ACL1, "MP300 ACL1"},
            {EMimeviaDeviceType.MP500TCL3, "MP500 TCL3"},
            {EMimeviaDeviceType.MP300CL3, "MP300 CL3"},
            {EMimeviaDeviceType.MP300TCL2, "MP300 TCL2"},
            {EMimeviaDeviceType.MP300C3, "MP300 C3"},
            {EMimeviaDeviceType.MP65, "MP65"},
            {EMimeviaDeviceType.MP300SC2, "MP300 SC2"},
            {EMimeviaDeviceType.MP300TC3, "MP300 TC3"},
            {EMimeviaDeviceType.MP007, "MP007" },
            {EMimeviaDeviceType.MP500PT1, "MP500 PT1NFC" }
        };


        /// <summary>
        /// A device type that is missing from Mapper makes the indexer throw KeyNotFoundException,
        /// so each new enum value needs an entry there too.
        /// </summary>
        public static string Name(this EMimeviaDeviceType enumeration)
        {
            return Mapper[enumeration];
        }
    }
}
