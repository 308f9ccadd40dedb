// Stand-in for the maker's MPCacheUtils library, written from DecodeUtils' calls.
using System.IO;

namespace MPCacheUtils.Interfaces
{
    /// <summary>
    /// Container of cache streams, one a key; the caller hands one in.
    /// </summary>
    public interface ICacheContainerManager
    {
        Stream GetFileStream(string key);
        void RemoveKey(string key);
        bool ContainsKey(string key);
    }
}
