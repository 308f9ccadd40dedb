/*
 * Converts ESender values to labels and to a two-way direction index. GetSenderName and the
 * extension method Name hold the same label table, and the first is marked obsolete.
 * DirectionIndex sorts each sender into one of two sides using the two private constants: 0 for
 * the reader or master side and 1 for the card, target or slave side.
 */
using System;

namespace DecodeUtils.Enums
{
	/// <summary>
	/// Interprete the ESender to a string.
	/// </summary>
	public static class CSenderLabel
	{
		#region Member(s)

		/// <summary>
		/// Index returned for the reader, master or transmitter side, and for Unknown or any
		/// unlisted sender.
		/// </summary>
		private const int PcdIndex = 0;

		/// <summary>
		/// Index returned for the card, target, listener, slave or receiver side.
		/// </summary>
		private const int PiccIndex = 1;

		#endregion

		#region Method(s)

		/// <summary>
		/// The Obsolete attribute only produces a compiler warning, and the method keeps returning
		/// the same labels as Name.
		/// </summary>
		[Obsolete("Please do not use this function anymore. Use Extension method ESender.Name() instead. ")]
		public static string GetSenderName(ESender value)
		{
			switch (value)
			{
				case ESender.IFD:
					return "IFD";

				case ESender.ICC:
					return "ICC";

				case ESender.UICC:
					return "UICC";

				case ESender.CLF:
					return "CLF";

				case ESender.USB_MASTER:
					return "USB_MASTER";

				case ESender.USB_SLAVE:
					return "USB_SLAVE";

				case ESender.I2C_MASTER:
					return "I2C_MASTER";

				case ESender.I2C_SLAVE:
					return "I2C_SLAVE";

				case ESender.PICC_A:
					return "PICC_A";

				case ESender.PCD_A:
					return "PCD_A";

				case ESender.PICC_B:
					return "PICC_B";

				case ESender.PCD_B:
					return "PCD_B";

				case ESender.PICC:
					return "PICC";

				case ESender.PCD:
					return "PCD";

				case ESender.VICC:
					return "VICC";

				case ESender.VCD:
					return "VCD";

				case ESender.NFC_INITIATOR:
					return "NFC_INITIATOR";

				case ESender.NFC_TARGET:
					return "NFC_TARGET";

				case ESender.POLLER:
					return "POLLER";

				case ESender.LISTENER:
					return "LISTENER";

				case ESender.Unknown:
					return "Unknown";

				// HCR_CLF shares the label "CLF" with ESender.CLF, so the label alone does not say
				// which of the two senders produced it.
				case ESender.HCR_CLF:
					return "CLF";

				case ESender.HCR_SE:
					return "Secure Element";

				// SPI senders are labelled by data line, the master as MOSI and the slave as MISO,
				// rather than by their member names.
				case ESender.SPI_MASTER:
					return "SPI MOSI";

				case ESender.SPI_SLAVE:
					return "SPI MISO";

				case ESender.PowerReceiver:
					return "Power Receiver";

				case ESender.PowerTransmitter:
					return "Power Transmitter";

				default:
					return string.Empty;
			}
		}

		public static string Name(this ESender value)
		{
			switch (value)
			{
				case ESender.IFD:
					return "IFD";

				case ESender.ICC:
					return "ICC";

				case ESender.UICC:
					return "UICC";

				case ESender.CLF:
					return "CLF";

				case ESender.USB_MASTER:
					return "USB_MASTER";

				case ESender.USB_SLAVE:
					return "USB_SLAVE";

				case ESender.I2C_MASTER:
					return "I2C_MASTER";

				case ESender.I2C_SLAVE:
					return "I2C_SLAVE";

				case ESender.PICC_A:
					return "PICC_A";

				case ESender.PCD_A:
					return "PCD_A";

				case ESender.PICC_B:
					return "PICC_B";

				case ESender.PCD_B:
					return "PCD_B";

				case ESender.PICC:
					return "PICC";

				case ESender.PCD:
					return "PCD";

				case ESender.VICC:
					return "VICC";

				case ESender.VCD:
					return "VCD";

				case ESender.NFC_INITIATOR:
					return "NFC_INITIATOR";

				case ESender.NFC_TARGET:
					return "NFC_TARGET";

				case ESender.POLLER:
					return "POLLER";

				case ESender.LISTENER:
					return "LISTENER";

				case ESender.Unknown:
					return "Unknown";

				case ESender.HCR_CLF:
					return "CLF";

				case ESender.HCR_SE:
					return "Secure Element";

				case ESender.SPI_MASTER:
					return "SPI MOSI";

				case ESender.SPI_SLAVE:
					return "SPI MISO";

				case ESender.PowerReceiver:
					return "Power Receiver";

				case ESender.PowerTransmitter:
					return "Power Transmitter";

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Both constants are int, yet returning them as byte compiles because the constant values
		/// 0 and 1 fit in a byte. For example, PICC_B gives 1 and PCD_B gives 0, so the two ends of
		/// a link land on different indexes.
		/// </summary>
		public static byte DirectionIndex(this ESender value)
		{
			switch (value)
			{
				case ESender.ICC:
				case ESender.UICC:
				case ESender.USB_SLAVE:
				case ESender.I2C_SLAVE:
				case ESender.PICC_A:
				case ESender.PICC_B:
				case ESender.PICC:
				case ESender.VICC:
				case ESender.NFC_TARGET:
				case ESender.LISTENER:
				case ESender.HCR_SE:
				case ESender.SPI_SLAVE:
				case ESender.PowerReceiver:
					return PiccIndex;

				case ESender.IFD:
				case ESender.CLF:
				case ESender.USB_MASTER:
				case ESender.I2C_MASTER:
				case ESender.PCD_A:
				case ESender.PCD_B:
				case ESender.PCD:
				case ESender.VCD:
				case ESender.NFC_INITIATOR:
				case ESender.POLLER:
				case ESender.HCR_CLF:
				case ESender.SPI_MASTER:
				case ESender.PowerTransmitter:
				// Unknown is listed beside default, which it would also reach on its own. Any
				// sender named in neither group, such as a newly added member, falls here and
				// counts as index 0.
				case ESender.Unknown:
				default:
					return PcdIndex;
			}
		}

		#endregion
	}
}
