/*
 * Keeps logged-in user records in a local SQLite file under the app data directory. Each public
 * method awaits Init first, which opens the shared connection and creates the LoggedInTable table
 * only on the first call, so callers need no setup step of their own.
 */
using PELRINIA.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace PELRINIA.services
{
    public static class UserService
    {
        static SQLiteAsyncConnection db;

        static async Task Init()
        {
            if (db != null)
            {
                return;
            }

            // Dates are stored as ticks. CreateTableAsync keeps an existing table and its rows, so
            // saved users survive app restarts.
            db = new SQLiteAsyncConnection(System.IO.Path.Combine(FileSystem.AppDataDirectory, "TALVOZA.db"), storeDateTimeAsTicks: true);
            await db.CreateTableAsync<LoggedInTable>();
        }

        public async static Task AddUser(LoggedInTable appUser) {
            await Init();
            await db.InsertAsync(appUser);
        }

        public async static Task DeleteUser(int id) {
            await Init();
            await db.DeleteAsync<LoggedInTable>(id);
        }

        public async static Task<List<LoggedInTable>> GetUsers()
        {
            await Init();
            return await db.Table<LoggedInTable>().ToListAsync();
        }

        public async static Task<int> GetCount()
        {
            await Init();
            var users = await db.Table<LoggedInTable>().ToListAsync();
            return users.Count;
        }
    }
}
