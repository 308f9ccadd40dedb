using System;

namespace DecodeUtils
{
    /// <summary>
    /// The event argument containing the state of the actual loading
    /// </summary>
    public class CLoadingAdvancementEventArgs : EventArgs
    {
        #region Field
        /// <summary>
        /// The state held by this event
        /// </summary>
        private double m_state;
        #endregion Field

        #region Constructor

        /// <summary>
        /// Create a new loading advancement event argument with a loading state
        /// </summary>
        /// <param name="state">The loading state</param>
        public CLoadingAdvancementEventArgs(double state)
        {
            // No range is enforced on the state. Any double is stored as given.
            m_state = state;
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the loading state 
        /// </summary>
        public double State
        {
            get { return m_state; }
            set { m_state = value; }
        }
        #endregion Properties
    }
}
