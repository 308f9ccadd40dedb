// Stand-in for the maker's MPModel library, written from DecodeUtils' calls.
using System;
using System.Diagnostics;

namespace MPModel.Tools
{
    /// <summary>
    /// File and trace tools.
    /// </summary>
    public static class CFileTools
    {
        /// <summary>
        /// Writes the error to the trace.
        /// </summary>
        public static void TraceError(Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }
    }
}
