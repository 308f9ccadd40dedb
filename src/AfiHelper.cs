/*
 * Turns an AFI byte into a readable description stored on the given node and reports whether the
 * value is allowed. DecodeAfi splits the byte into two nibbles: the high nibble picks the
 * application family and the low nibble picks the sub-family. DecodeSubFamily renders the low
 * nibble for the generic families. The node always receives a text, even for invalid input, so
 * callers can tell validity only from the returned string, which stays empty when the AFI is
 * accepted.
 */
using DecodeUtils.Events;

namespace DecodeUtils
{
    public static class AfiHelper
    {
        /// <summary>
        /// Example: 0x21 gives high nibble 2 and low nibble 1, so the node gets "AFI = 21
        /// (Financial - sub-family 1 only)" and an empty string is returned.
        /// </summary>
        public static string DecodeAfi(CEventNode afiNode, byte afi)
        {
            string errorCode = string.Empty;
            string temp = "AFI = " + afi.ToString("X2") + " (";
            var lsb = (byte)(afi & 0xF);
            // High nibbles 9 to 13 and 15 have no case and reach default, which marks the whole
            // AFI as invalid.
            switch (afi >> 4)
            {
                // No application family select.
                // Table "Application Family Identifers" in ISO14443.3
                case 0:
                    if (lsb == 0)
                    {
                        temp += "All families and sub-families";
                    }
                    else
                    {
                        temp += "Proprietary sub-family " + lsb + " only";
                    }
                    break;

                case 1:
                    temp += "Transport" + DecodeSubFamily(lsb);
                    break;

                case 2:
                    temp += "Financial" + DecodeSubFamily(lsb);
                    break;

                case 3:
                    temp += "Identification" + DecodeSubFamily(lsb);
                    break;

                case 4:
                    temp += "Telecommunication" + DecodeSubFamily(lsb);
                    break;

                case 5:
                    temp += "Medical" + DecodeSubFamily(lsb);
                    break;

                case 6:
                    temp += "Multimedia" + DecodeSubFamily(lsb);
                    break;

                case 7:
                    temp += "Gaming" + DecodeSubFamily(lsb);
                    break;

                case 8:
                    temp += "DataStorage" + DecodeSubFamily(lsb);
                    break;

                // Family 14 accepts only low nibbles 0, 1 and 2; for example, 0xE5 yields "Machine
                // Readable Travel Documents - RFU" together with an error text.
                case 14:
                    temp += "Machine Readable Travel Documents";
                    switch (lsb)
                    {
                        case 1:
                            temp += " - e-Passport";
                            break;

                        case 2:
                            temp += " - e-Visa";
                            break;

                        case 0:
                            // Wildcard nothing specifif
                            break;

                        default:
                            temp += " - RFU";
                            // RFU not allowed for this family the AFI is not valid
                            errorCode = "AFI least significant byte is invalid for this family";
                            break;
                    }
                    break;

                default:
                    temp += "RFU";
                    // RFU not allowed for this family the AFI is not valid
                    errorCode = "Invalid Family";
                    break;
            }

            temp += ")";

            afiNode.Value = temp;

            return errorCode;
        }


        /// <summary>
        /// Low nibble 0 acts as a wildcard for every sub-family; any other value from 1 to 15 names
        /// that one sub-family in decimal.
        /// </summary>
        private static string DecodeSubFamily(byte afiLeastSignificantByte)
        {
            if (afiLeastSignificantByte == 0)
            {
                return " - all sub-families";
            }

            return " - sub-family " + afiLeastSignificantByte + " only";
        }
    }
}
