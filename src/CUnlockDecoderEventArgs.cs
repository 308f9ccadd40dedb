/*
 * Event arguments that carry a list of decoder names; the constructor keeps the list it is given,
 * and the property can read or replace it.
 */
using System;
using System.Collections.Generic;

namespace DecodeUtils
{
    public class CUnlockDecoderEventArgs : EventArgs
    {
        private List<string> _unlockDecoder;

        public CUnlockDecoderEventArgs(List<string> decodername)
        {
            _unlockDecoder = decodername;
        }

        public List<string> UnlockDecoder
        {
            get { return _unlockDecoder; }
            set { _unlockDecoder = value; }
        }
    }
}
