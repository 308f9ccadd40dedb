// Stand-in for the maker's MPSDK library, written from DecodeUtils' calls.
using System;

namespace MPSDK.Tools
{
    public static class CVersionComparer
    {
        /// <summary>
        /// Compares dotted driver versions part by part as numbers: 0 when equal, above 0 when the
        /// actual version is newer than the required one, below 0 when it is older.
        /// </summary>
        public static int CompareCouplerDriverVersion(string required, string actual)
        {
            string[] requiredParts = (required ?? string.Empty).Split('.');
            string[] actualParts = (actual ?? string.Empty).Split('.');

            for (int i = 0; i < Math.Max(requiredParts.Length, actualParts.Length); i++)
            {
                int compare = PartValue(actualParts, i).CompareTo(PartValue(requiredParts, i));
                if (compare != 0)
                {
                    return compare;
                }
            }
            return 0;
        }

        private static int PartValue(string[] parts, int index)
        {
            int value;
            return index < parts.Length && int.TryParse(parts[index], out value) ? value : 0;
        }
    }
}
