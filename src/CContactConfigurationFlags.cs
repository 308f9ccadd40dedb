/*
 * Builds contact-mode settings from a raw flag array by reading the low six bits of its first byte
 * into the three shared base properties and three contact-specific ones.
 */
using System;
using System.Collections;

namespace DecodeUtils
{
    [Serializable]
    public class CContactConfigurationFlags : CConfigurationFlags
    {
        private EMode m_mode;
        private EParity m_parity;
        private EConvention m_convention;

        public CContactConfigurationFlags(byte[] bytes)
        {
            // BitArray numbers bits from the least significant bit of bytes[0] upward, and an
            // empty array makes bits[0] throw.
            var bits = new BitArray(bytes);

            // A set bit selects value 1 of each enum; for example, a first byte of 0x09 gives
            // synchronous mode and inverse convention, with the rest at 0.
            Mode = bits[0] ? EMode.synchronous : EMode.asynchronous;

            Parity = bits[1] ? EParity.monitored : EParity.disabled;
            Simulation = bits[2] ? ESimulation.SpyOnly : ESimulation.Simulation;
            Convention = bits[3] ? EConvention.inverse : EConvention.direct;
            ClockSource = bits[4] ? EClockSource.External : EClockSource.Internal;
            EventDateUnit = bits[5] ? EEventDateUnit.CardClock : EEventDateUnit.Internal;
        }

        // Bit 0: Synchronous or asynchronous transaction mode
        public EMode Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        public EParity Parity
        {
            get { return m_parity; }
            set { m_parity = value; }
        }

        public EConvention Convention
        {
            get { return m_convention; }
            set { m_convention = value; }
        }

        public enum EMode
        {
            asynchronous = 0,
            synchronous = 1
        }

        public enum EParity
        {
            disabled = 0,
            monitored = 1
        }

        public enum EConvention
        {
            direct = 0,
            inverse = 1
        }
    }
}
