/*
 * Wraps a sqlite-net async connection around two tables, HiddenPageItem and UnhiddenPageItem, and
 * gives each the same set of operations: list ordered by ID, fetch by ID, save, delete one and
 * delete all. Save decides between insert and update by whether the ID is 0. Starred hidden items
 * have their own query.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.Threading.Tasks;
using SecretText.Models;

namespace SecretText
{
    public class SecretTextDatabase
    {
        readonly SQLiteAsyncConnection database;

        public SecretTextDatabase(string dbPath)
        {
            database = new SQLiteAsyncConnection(dbPath);
            // Wait blocks the constructor until both tables exist, so no query can run before its
            // table is created.
            database.CreateTableAsync<HiddenPageItem>().Wait();
            database.CreateTableAsync<UnhiddenPageItem>().Wait();
        }

        public Task<List<HiddenPageItem>> GetHiddenPageItemsAsync()
        {
            // The list is in ascending ID order. The pages delete element [0] to drop the oldest
            // row when trimming the history.
            return database.Table<HiddenPageItem>().OrderBy(h => h.ID).ToListAsync();
        }

        public Task<HiddenPageItem> GetHiddenPageItemAsync(long id)
        {
            // FirstOrDefaultAsync gives null when no row has that ID.
            return database.Table<HiddenPageItem>().Where(i => i.ID == id)
                             .FirstOrDefaultAsync();
        }

        public Task<int> SaveHiddenPageItemAsync(HiddenPageItem item)
        {

            
            // An ID of 0 marks an item that was never stored, so it is inserted. Any other ID
            // updates the row with that key. The returned task yields the row count.
            if (item.ID != 0)
            {
                return database.UpdateAsync(item);
            }
            else
            {
                return database.InsertAsync(item);
            }
        }

        public Task<int> DeleteHiddenPageItemAsync(HiddenPageItem item)
        {
            return database.DeleteAsync(item);
        }

        public Task<int> DeleteAllHiddenPageItemsAsync()
        {
            // Raw SQL removes every row in the table, starred ones included.
            return database.ExecuteAsync("DELETE FROM HiddenPageItem");
        }

        public Task<List<UnhiddenPageItem>> GetUnhiddenPageItemsAsync()
        {
            return database.Table<UnhiddenPageItem>().OrderBy(u => u.ID).ToListAsync();
        }

        public Task<UnhiddenPageItem> GetUnhiddenPageItemAsync(long id)
        {
            return database.Table<UnhiddenPageItem>().Where(i => i.ID == id)
                             .FirstOrDefaultAsync();
        }

        public Task<int> SaveUnhiddenPageItemAsync(UnhiddenPageItem item)
        {
         

            if (item.ID != 0)
            {
                return database.UpdateAsync(item);
            }
            else
            {
                return database.InsertAsync(item);
            }
        }

        public Task<int> DeleteUnhiddenPageItemAsync(UnhiddenPageItem item)
        {
            return database.DeleteAsync(item);
        }

        public Task<int> DeleteAllUnhiddenPageItemsAsync()
        {
            return database.ExecuteAsync("DELETE FROM UnhiddenPageItem");
        }
        public Task<List<HiddenPageItem>> GetStarredPageItemsAsync()
        {
            // Comparing with true excludes both false and null. The result has no set order.
            return database.Table<HiddenPageItem>().Where(h => h.IsFavorite == true).ToListAsync();
        }

    }
}
