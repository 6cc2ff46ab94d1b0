/*
 * Wraps one SQLite connection to a database file in the user's application-data folder. The
 * constructor makes sure a table exists for each of six models. The generic methods then save,
 * read and delete rows of any Entity subtype. Each of those six methods holds one static lock for
 * its whole call, so they run one at a time across threads and across LocalDb instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Shared.Models.Video;
using SQLiteShared;

namespace Shared.Models
{
    public class LocalDb : ILocalDb
    {
        private readonly SQLiteConnection _database;

        /// <summary>
        /// Recomputed on each read; the file name is fixed, so every instance opens the same file.
        /// </summary>
        private string DatabasePath
        {
            get
            {
                var dbName = "database1.db3";
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                var fullPath = Path.Combine(folder, dbName);

                return fullPath;
            }
        }

        public LocalDb()
        {
            _database = new SQLiteConnection(DatabasePath, true);
            // Same pattern for each of the six tables: if CreateTable throws, the table is dropped
            // and created again, which loses its rows; if that also throws, the error is swallowed
            // and the next table is tried.
            try
            {
                _database.CreateTable<LocalUser>();
            }
            catch (Exception ex)
            {
                try
                {
                    _database.DropTable<LocalUser>();
                    _database.CreateTable<LocalUser>();
                }
                catch (Exception ex2)
                {
                }
            }

            try
            {
                _database.CreateTable<Models.Local.ClearEvents>();
            }
            catch (Exception ex)
            {
                try
                {
                    _database.DropTable<Models.Local.ClearEvents>();
                    _database.CreateTable<Models.Local.ClearEvents>();
                }
                catch (Exception ex2)
                {
                }
            }

            try
            {
                _database.CreateTable<FilterCameraModel>();
            }
            catch (Exception ex)
            {
                try
                {
                    _database.DropTable<FilterCameraModel>();
                    _database.CreateTable<FilterCameraModel>();
                }
                catch (Exception ex2)
                {
                }
            }

            try
            {
                _database.CreateTable<WidthCameraModel>();
            }
            catch (Exception ex)
            {
                try
                {
                    _database.DropTable<WidthCameraModel>();
                    _database.CreateTable<WidthCameraModel>();
                }
                catch (Exception ex2)
                {
                }
            }

            try
            {
                _database.CreateTable<ScadaLogModel>();
            }
            catch (Exception ex)
            {
                try
                {
                    _database.DropTable<ScadaLogModel>();
                    _database.CreateTable<ScadaLogModel>();
                }
                catch (Exception ex2)
                {
                }
            }

            try
            {
                _database.CreateTable<UserDataModel>();
            }
            catch (Exception ex)
            {
                try
                {
                    _database.DropTable<UserDataModel>();
                    _database.CreateTable<UserDataModel>();
                }
                catch (Exception ex2)
                {
                }
            }
        }

        /// <summary>
        /// Static, so instances holding separate connections still share this one lock.
        /// </summary>
        private static readonly object Locker = new object();

        /// <summary>
        /// Id 0 means the item is not stored yet: it is inserted and its Id is read back
        /// afterwards. Any other Id, negative ones included, updates the existing row and returns
        /// that Id unchanged.
        /// </summary>
        public int SaveItem<T>(T item) where T : Entity
        {
            lock (Locker)
            {
                if (item.Id != 0)
                {
                    _database.Update(item);
                    return item.Id;
                }

                _database.Insert(item);
                return item.Id;
            }
        }

        public IEnumerable<T> GetItems<T>() where T : Entity, new()
        {
            lock (Locker)
            {
                // ToList runs the query inside the lock; returning the bare query would defer it
                // until the caller enumerates it, after the lock is released.
                return _database.Table<T>().Select(i => i).ToList();
            }
        }

        public T GetFirstItem<T>() where T : Entity, new()
        {
            lock (Locker)
            {
                // Null when the table is empty.
                return _database.Table<T>().FirstOrDefault();
            }
        }

        public T GetItem<T>(int id) where T : Entity, new()
        {
            lock (Locker)
            {
                // Null when no row has that Id.
                return _database.Table<T>().FirstOrDefault(x => x.Id == id);
            }
        }

        public int DeleteItem<T>(int id) where T : Entity, new()
        {
            lock (Locker)
            {
                return _database.Delete<T>(id);
            }
        }

        public void DeleteAll<T>() where T : Entity, new()
        {
            lock (Locker)
            {
                // Empties T's table; the table itself stays.
                _database.DeleteAll<T>();
            }
        }
    }
}
