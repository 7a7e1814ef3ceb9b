/*
 * In-memory list of Item behind async-shaped methods that complete at once; only AddItemAsync
 * changes the list.
 */
using TELMEREL.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TELMEREL.Services
{
    public class MockDataStore
    {
        readonly List<Item> items;

        public MockDataStore()
        {
            items = new List<Item>();
        }

        /// <summary>
        /// Appends without checking for duplicates and reports true.
        /// </summary>
        public async Task<bool> AddItemAsync(Item item)
        {
            items.Add(item);

            return await Task.FromResult(true);
        }

        public async Task<bool> UpdateItemAsync(Item item)
        {

            return await Task.FromResult(true);
        }

        public async Task<bool> DeleteItemAsync(string id)
        {
       
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Returns the list instance rather than a copy, so items added later through AddItemAsync
        /// also show up in an earlier result.
        /// </summary>
        public async Task<IEnumerable<Item>> GetItemsAsync(bool forceRefresh = false)
        {
            return await Task.FromResult(items);
        }
    }
}
