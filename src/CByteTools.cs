using System;
using System.Globalization;

namespace DecodeUtils
{
    public class CByteTools
    {
        /// <summary>
        /// Take a Lsb to Msb Bytes and convert it to  Msb to Lsb Bytes 
        /// </summary>
        /// <param name="inByte"> the byte </param>
        /// <returns> reversed byte </returns>
        public static byte Reverse(byte inByte)
        {
            byte outByte = 0;
            byte mask = 0;

            // loop to shift for a maximum 8 bits
            for (mask = 0x80; mask > 0; mask = (byte)(mask >> 1))
            {
                //No madatory but shift it to right
                outByte = (byte)(outByte >> 1);

                //Build a Mask in order isolate each bit from left to right
                var tmp = (byte)(inByte & mask);

                //If we find a bit to 1 we set it
                if (tmp != 0)
                {
                    //Set the bit 
                    outByte = (byte)(outByte | 0x80);
                }
            } //End loop to shift for each bit of byte

            return outByte;
        } //End reverse 

        /// <summary>
        /// Retrieves the bit at the specified position from the byte passed in.
        /// </summary>
        /// <param name="inByte">Byte from wich the bit is to be extracted. </param>
        /// <param name="offset">offset is between 0x00 and 0x07. </param>
        /// <returns>
        /// Returns the bit at the specified position from the byte passed in
        /// or 0x00 if an error occurs with the parameters.
        /// </returns>
        public static byte getBit(byte inByte, int offset)
        {
            if ((offset < 0) || (offset > 7))
            {
                return 0x00;
            }

            return (byte)((inByte >> offset) & 0x01);
        }

        /// <summary>
        /// Get bits.
        /// </summary>
        /// <param name="inByte"> byte for len,lsb 3 bits : 100 </param>
        /// <param name="startOffset"> start of offsets, from 0 to 7. </param>
        /// <param name="nbBits"> nb lastbits , 3rd above/example  , from 1 to 8 </param>
        /// <returns> single byte containing the bits, or 0x00 if the parameters are not valid. </returns>
        public static byte getBits(byte inByte, int startOffset, int nbBits)
        {
            // The check also rejects ranges that run past bit 7, for example start 6 with 3 bits.
            if ((startOffset < 0) || (startOffset > 7) || ((startOffset + nbBits - 1) > 7))
            {
                return 0x00;
            }

            int filter = 0;
            // Builds a mask of nbBits ones, so 3 bits gives 0x07.
            for (int i = nbBits - 1; i >= 0; i--)
            {
                filter += (int)Math.Pow(2, i);
            }

            return (byte)((inByte >> startOffset) & filter);
        }

        /// <summary>
        /// Get most signigficant nibble of input byte
        /// </summary>
        /// <param name="inByte"></param>
        /// <returns></returns>
        public static byte getMsbNibble(byte inByte)
        {
            return (byte)(inByte >> 4);
        }

        /// <summary>
        /// Get least signigficant nibble of input byte
        /// </summary>
        /// <param name="inByte"></param>
        /// <returns></returns>
        public static byte getLsbNibble(byte inByte)
        {
            return (byte)(inByte & 0x0F);
        }

        /// <summary>
        /// Reads two hex digits per byte. With an odd length the last digit is dropped, so "ABC"
        /// gives { 0xAB }.
        /// </summary>
        public static byte[] ConvertHexStringToBytes(string hexString)
        {
            if (String.IsNullOrEmpty(hexString))
            {
                throw new Exception("ConvertHexStringToBytes: parameter is empty or null");
            }

            // DivRem rounds down, and that is what drops an odd trailing digit.
            var charCount = Math.DivRem(hexString.Length, 2, out _);
            var byteArray = new byte[charCount];

            try
            {
                for (var i = 0; i < charCount; i++)
                {
                    byteArray[i] = Byte.Parse(hexString.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier);
                }
                return byteArray;
            }
            catch (Exception cEx)
            {
                throw new Exception("ConvertHexStringToBytes: conversion error", cEx);
            }
        }

        public static string ConvertBytesToHexStringWithSpaces(byte[] value)
        {
            return ConvertBytesToHexString(value, " ");
        }

        public static string ConvertBytesToHexString(byte[] value)
        {
            return ConvertBytesToHexString(value, 0, value != null ? value.Length : 0, string.Empty);
        }

        public static string ConvertBytesToHexString(byte[] value, string gap)
        {
            return ConvertBytesToHexString(value, 0, value != null ? value.Length : 0, gap);
        }

        /// <summary>
        /// BitConverter puts "-" between bytes, and the gap replaces it. For example { 0x01, 0xAB }
        /// with " " gives "01 AB". A null array gives an empty string.
        /// </summary>
        public static string ConvertBytesToHexString(byte[] value, int startIndex, int length, string gap)
        {
            string result;
            if (value != null)
            {
                result = BitConverter.ToString(value, startIndex, length);
                result = result.Replace("-", gap);
            }
            else
            {
                result = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Formats a byte value in bit (binary) format as a string, padded to the specified length.
        /// </summary>
        /// <param name="value">The value to format in binary format.</param>
        /// <param name="pad">The length to which the string should be padded.</param>
        /// <returns>Returns the value in binary format, padded to the specified length.</returns>
        public static string ToBitString(byte value, int pad)
        {
            return ToBitString((int)value, pad);
        }

        /// <summary>
        /// Formats an integer value in bit (binary) format as a string, padded to the specified length.
        /// </summary>
        /// <param name="value">The value to format in binary format.</param>
        /// <param name="pad">The length to which the string should be padded.</param>
        /// <returns>Returns the value in binary format, padded to the specified length.</returns>
        public static string ToBitString(int value, int pad)
        {
            return Convert.ToString(value, 2).PadLeft(pad, '0');
        }
    }
}
