/*
 * Builds contactless settings from a raw flag array by reading only bits 2, 4 and 5 of its first
 * byte; the parameterless constructor leaves every property at its zero enum value.
 */
using System;
using System.Collections;

namespace DecodeUtils
{
    [Serializable]
    public class CContactLessConfigurationFlags : CConfigurationFlags
    {
        public CContactLessConfigurationFlags()
        {
        }

        public CContactLessConfigurationFlags(byte[] bytes)
        {
            var bits = new BitArray(bytes);
            Simulation = bits[2] ? ESimulation.SpyOnly : ESimulation.Simulation;
            ClockSource = bits[4] ? EClockSource.External : EClockSource.Internal;
            EventDateUnit = bits[5] ? EEventDateUnit.CardClock : EEventDateUnit.Internal;
        }
    }
}
