/*
 * Keeps search index entries in a dictionary keyed by item id, with every access under a lock on
 * that dictionary. Adds replace an entry with the same id, Items returns a copy, and
 * DeleteItemsAsync removes by domain or clears everything.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Services;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// The device search index of the user's content, by id; items are dropped by domain, or all
    /// at once.
    /// </summary>
    public class LocalSearchIndexerService : ILocalSearchIndexerService
    {
        private readonly Dictionary<string, LocalSearchIndexItem> _items = new Dictionary<string, LocalSearchIndexItem>();

        public IReadOnlyList<LocalSearchIndexItem> Items
        {
            // A copy is returned, so callers can enumerate it while other threads add or remove
            // items.
            get { lock (_items) return new List<LocalSearchIndexItem>(_items.Values); }
        }

        public Task AddToIndexAsync(LocalSearchIndexItem item)
        {
            // An item with a null Id is stored under the empty key, so such items replace one
            // another.
            lock (_items) _items[item.Id ?? string.Empty] = item;
            return Task.CompletedTask;
        }

        public Task DeleteItemsAsync(string domain = null)
        {
            lock (_items)
            {
                // The keys are copied first because removing from a Dictionary while enumerating
                // it throws. A null domain removes every item.
                foreach (var key in new List<string>(_items.Keys))
                    if (domain == null || _items[key].IndexDomain == domain)
                        _items.Remove(key);
            }
            return Task.CompletedTask;
        }
    }
}
