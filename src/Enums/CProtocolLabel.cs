/*
 * Maps each EProtocol value to its display name through two switches that hold the same table: the
 * obsolete static GetProtocolName and the extension method Name, which callers invoke as
 * protocol.Name(). Neither method keeps state, and unlisted values give an empty string.
 */
using System;

namespace DecodeUtils.Enums
{
	/// <summary>
	/// Interprete the EProtocol to a string.
	/// </summary>
	public static class CProtocolLabel
	{

		/// <summary>
		/// Give the name of a protocol.
		/// </summary>
		/// <param name="value">The protocol in the enum to interprete.</param>
		/// <returns>The name of the protocol.</returns>
		[Obsolete("Do not use this function anymore. Plesae use EProtocol.Name() instead.")]
		public static string GetProtocolName(EProtocol value)
		{
			// A call here raises a compiler warning through the Obsolete attribute but still
			// works. It returns exactly what Name returns for every listed protocol, so moving
			// callers over changes no label.
			switch (value)
			{
				case EProtocol.None:
					return "None";

				case EProtocol.ISO:
					// ISO maps to the 7816-3 name while ISO_7816_4 maps to 7816-4, so the bare
					// member name does not by itself say which part of the standard it refers to.
					return "ISO 7816-3";

				case EProtocol.ISO_7816_4:
					return "ISO 7816-4";

				case EProtocol.SWP:
					return "SWP";

				case EProtocol.USB:
					return "USB";

				case EProtocol.I2C:
					return "I²C";

				case EProtocol.ISO_14443:
					return "ISO 14443";

				case EProtocol.NFC:
					return "NFC";

				case EProtocol.Vicinity:
					return "Vicinity";

				case EProtocol.Felica:
					return "FeliCa";

				case EProtocol.Mifare_Ultra_Light:
					return "Mifare Ultra Light";

				case EProtocol.SHDLC:
					return "SHDLC";

				case EProtocol.HCI:
					return "HCI";

				case EProtocol.LLC:
					return "LLC";

				case EProtocol.Innovatron:
					return "Innovatron";

				case EProtocol.NFC_Tag1:
					return "NFC Tag1";

				case EProtocol.NFC_Tag2:
					return "NFC Tag2";

				case EProtocol.NFC_Tag3:
					return "NFC Tag3";

				case EProtocol.NFC_Tag4:
					return "NFC Tag4";

				case EProtocol.NFC_DEP:
					return "NFC-DEP";

				case EProtocol.NDEF:
					return "NDEF";

				case EProtocol.DCLB:
					return "DCLB";

				case EProtocol.NFC_FORUM_DIGITAL:
					return "NFC Forum";

				case EProtocol.SPI:
					return "SPI";

				case DecodeUtils.Enums.EProtocol.NFC_WI:
					return "NFC-WI";

				case DecodeUtils.Enums.EProtocol.Qi:
					return "Qi";

				case DecodeUtils.Enums.EProtocol.QiControl:
					return "Qi control";

				case EProtocol.SNEP:
					return "SNEP";

				case EProtocol.EMVCo:
					return "EMVCo";

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// The this modifier makes Name an extension method, which the language allows only because
		/// the class is static. A protocol added to the enum needs a case here and in
		/// GetProtocolName, otherwise the two methods begin to return different labels.
		/// </summary>
		public static string Name(this EProtocol value)
		{
			switch (value)
			{
				case EProtocol.None:
					return "None";

				case EProtocol.ISO:
					return "ISO 7816-3";

				case EProtocol.ISO_7816_4:
					return "ISO 7816-4";

				case EProtocol.SWP:
					return "SWP";

				case EProtocol.USB:
					return "USB";

				case EProtocol.I2C:
					return "I²C";

				case EProtocol.ISO_14443:
					return "ISO 14443";

				case EProtocol.NFC:
					return "NFC";

				case EProtocol.Vicinity:
					return "Vicinity";

				case EProtocol.Felica:
					return "FeliCa";

				case EProtocol.Mifare_Ultra_Light:
					return "Mifare Ultra Light";

				case EProtocol.SHDLC:
					return "SHDLC";

				case EProtocol.HCI:
					return "HCI";

				case EProtocol.LLC:
					return "LLC";

				case EProtocol.Innovatron:
					return "Innovatron";

				case EProtocol.NFC_Tag1:
					return "NFC Tag1";

				case EProtocol.NFC_Tag2:
					return "NFC Tag2";

				case EProtocol.NFC_Tag3:
					return "NFC Tag3";

				case EProtocol.NFC_Tag4:
					return "NFC Tag4";

				case EProtocol.NFC_DEP:
					return "NFC-DEP";

				case EProtocol.NDEF:
					return "NDEF";

				case EProtocol.DCLB:
					return "DCLB";

				case EProtocol.NFC_FORUM_DIGITAL:
					return "NFC Forum";

				case EProtocol.SPI:
					return "SPI";

				case DecodeUtils.Enums.EProtocol.NFC_WI:
					return "NFC-WI";

				case DecodeUtils.Enums.EProtocol.Qi:
					return "Qi";

				case DecodeUtils.Enums.EProtocol.QiControl:
					return "Qi control";

				case EProtocol.SNEP:
					return "SNEP";

				case EProtocol.EMVCo:
					return "EMVCo";

				// Unlisted values, including integers cast to EProtocol, return string.Empty, not
				// null.
				default:
					return string.Empty;
			}
		}
	}
}
