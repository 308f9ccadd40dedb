using System;

namespace DecodeUtils
{
    [Serializable]
    public abstract class CConfigurationFlags
    {
        public ESimulation Simulation { get; set; }
        public EClockSource ClockSource { get; set; }
        public EEventDateUnit EventDateUnit { get; set; }

        // Bit 2: simulation or spy mode
        public enum ESimulation
        {
            Simulation = 0,
            SpyOnly = 1
        }

        // Bit 4: internal or external clock
        public enum EClockSource
        {
            Internal = 0,
            External = 1
        }

        // Bit 5: Event dating unit
        public enum EEventDateUnit
        {
            Internal = 0,
            CardClock = 1
        }
    }
}
