/*
 * Base event field whose virtual load methods are empty, so a derived type has to override them to
 * load anything.
 */
using System;

namespace DecodeUtils.EventFieldContact
{
    /// <summary>
    /// Description of CEventField.
    /// Used to decode the event
    /// </summary>
    [Serializable]
    public class CEventField 
    {
        public CEventField()
        {
        }

        public virtual void LoadValue(int field)
        {
            
        }

        public virtual void LoadValue(int eventType, int field)
        {

        }

        public virtual void LoadValue(int field, ulong mask)
        {

        }

        /// <summary>
        /// Copies no state and returns a plain base instance, even when called on a derived type
        /// that does not override it.
        /// </summary>
        public virtual CEventField Clone()
        {
            return new CEventField();
        }

    }
}
