// Stand-in for BPlusTree<TKey, TValue> of the CSharpTest.Net.BPlusTree package, which no registry
// here serves. Only what Zaldato.DataCommon's PersistentStorage calls: a sorted map kept in memory
// and written whole to one JSON file after each change, read back from that file when opened.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace CSharpTest.Net.Collections
{
    public class BPlusTree<TKey, TValue>
    {
        private readonly object sync = new object();

        private readonly string fileName;

        private readonly SortedDictionary<TKey, TValue> items;

        /// <summary>
        /// Opens the tree stored in fileName; a missing file gives an empty tree.
        /// </summary>
        public BPlusTree(string fileName)
        {
            this.fileName = fileName;
            items = File.Exists(fileName)
                ? JsonConvert.DeserializeObject<SortedDictionary<TKey, TValue>>(File.ReadAllText(fileName)) ?? new SortedDictionary<TKey, TValue>()
                : new SortedDictionary<TKey, TValue>();
        }

        public TValue this[TKey key]
        {
            set
            {
                lock (sync)
                {
                    items[key] = value;
                    Save();
                }
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (sync)
            {
                return items.TryGetValue(key, out value);
            }
        }

        public bool Remove(TKey key)
        {
            lock (sync)
            {
                if (!items.Remove(key))
                {
                    return false;
                }
                Save();
                return true;
            }
        }

        /// <summary>
        /// Writes a temporary file first, so a crash mid-write leaves the old file whole.
        /// </summary>
        private void Save()
        {
            string tmp = fileName + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(items));
            File.Move(tmp, fileName, true);
        }
    }
}
