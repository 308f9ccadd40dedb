/*
 * Maps each ESender to a technology label, merging the two ends of a link into one label where
 * they share one, such as PICC_A and PCD_A both becoming "Type A".
 */
namespace DecodeUtils.Enums
{
	/// <summary>
	/// This class is usefull to convert ESender
	/// to a string
	/// </summary>
	public class TechnologySender
	{
		/// <summary>
		/// Unlike the other label lookups, unlisted values return "Unknown" instead of an empty
		/// string, so an unlisted sender and ESender.Unknown give the same text.
		/// </summary>
		public static string GetTechnologie(ESender sender)
		{
			switch (sender)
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
				case ESender.PCD_A:
					return "Type A";

				case ESender.PICC_B:
				case ESender.PCD_B:
					return "Type B";

				// PICC and PCD without a type suffix give the generic "Contactless".
				case ESender.PICC:
				case ESender.PCD:
					return "Contactless";

				case ESender.VICC:
				case ESender.VCD:
					return "Vicinity";

				case ESender.NFC_INITIATOR:
					return "Initiator";

				case ESender.NFC_TARGET:
					return "Target";

				case ESender.POLLER:
					return "Poller";

				case ESender.LISTENER:
					return "Listener";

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
					return "Unknown";
			}
		}
	}
}
