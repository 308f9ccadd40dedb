/*
 * Links decoders into a tree. Entries with a null or empty parent list are dropped, children that
 * share a parent list are grouped, and each child is added as an output of every parent in that
 * list.
 */
using System.Collections.Generic;
using System.Linq;

namespace DecodeUtils
{
    /// <summary>
    /// Builds the decoder tree by connecting each parent decoder to its children
    /// </summary>
    public static class TreeBuilderHelper
    {
        #region Public methods
        public static void Build(IDictionary<string, CDecoder> decodersByName, IEnumerable<KeyValuePair<string, List<string>>> childToParent)
        {
            var childToParentList = from kv in childToParent
                where kv.Value != null && kv.Value.Count > 0
                select kv;

            // The lookup keys on the List instance by reference, so equal but separate lists form
            // separate groups; the links added come out the same.
            IEnumerable<IGrouping<List<string>, string>> childGroups =
                childToParentList.ToLookup(k => k.Value, v => v.Key);
            
            CDecoder parentDecoder;
            foreach (var childGroup in childGroups)
            {
                foreach (var name in childGroup.Key)
                {
                    // A parent or child name missing from decodersByName throws
                    // KeyNotFoundException.
                    parentDecoder = decodersByName[name];

                    foreach (var childName in childGroup)
                    {
                        parentDecoder.AddOutput(decodersByName[childName]);
                    }
                }
            }
        }

        #endregion
    }
}
