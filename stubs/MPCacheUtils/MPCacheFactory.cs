// Stand-in for the maker's MPCacheUtils library, written from DecodeUtils' calls.
using System.IO;

namespace MPCacheUtils.CacheFactory
{
    public static class MPCacheFactory
    {
        /// <summary>
        /// The cache container's name for a trace file name; empty without a name.
        /// </summary>
        public static string ContainerNameFromMplogName(string mplogName)
        {
            if (string.IsNullOrEmpty(mplogName))
            {
                return string.Empty;
            }
            return Path.GetFileNameWithoutExtension(mplogName) + ".cache";
        }
    }
}
