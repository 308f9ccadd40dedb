/*
 * Declares a byte-backed enumeration whose members are numbered implicitly from zero in
 * declaration order.
 */
namespace DecodeUtils.Enums
{
    public enum ESender : byte
    {
        /// <summary>
        /// IFD is 0, so it is the default value of any unassigned ESender.
        /// </summary>
        IFD,
        ICC,
        UICC,
        CLF,
        USB_MASTER,
        USB_SLAVE,
        I2C_MASTER,
        I2C_SLAVE,
        PICC_A,
        PCD_A,
        PICC_B,
        PCD_B,
        PICC,
        PCD,
        VICC,
        VCD,
        NFC_INITIATOR,
        NFC_TARGET,
        POLLER,
        LISTENER,
        HCR_CLF,
        HCR_SE,
        SPI_MASTER,
        SPI_SLAVE,
        PowerReceiver,
        PowerTransmitter,
        /// <summary>
        /// Unknown is implicitly 26; inserting members above it shifts its value and every later
        /// number.
        /// </summary>
        Unknown,
    }
}
