/*
 * Stores app data in a SQLite file through sqlite-net. The constructor opens one connection and
 * makes sure three tables exist. Every read and write afterwards goes through generic methods that
 * take a single static lock, so calls from any instance or thread run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using SQLite;
using Shared.Models;
using Shared.Models.Video;

namespace SydaNex.Models
{
    public class LocalDbAndroid : ILocalDb
    {
        /// <summary>
        /// Static, so all instances share it even though each opens its own connection.
        /// </summary>
        static readonly object locker = new object();

        private SQLiteConnection database;

        private string DatabasePath
        {
            get
            {
                // Kept in the app's Personal folder, which FilenameHelper.DocumentPath also
                // returns.
                var sqliteFilename = "Appdatabase1.db3";
                var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                var path = Path.Combine(documentsPath, sqliteFilename);
                return path;
            }
        }

        public LocalDbAndroid()
        {
            database = new SQLiteConnection(DatabasePath);

            try
            {
                // If creating or migrating this table throws, it is dropped and created again,
                // which loses its rows. A second failure is ignored and the table stays unusable.
                // The same pattern repeats for the other two tables.
                database.CreateTable<FilterCameraModel>();
            }
            catch (Exception)
            {
                try
                {
                    database.DropTable<FilterCameraModel>();
                    database.CreateTable<FilterCameraModel>();
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            
            try
            {
                database.CreateTable<WidthCameraModel>();
            }
            catch (Exception)
            {
                try
                {
                    database.DropTable<WidthCameraModel>();
                    database.CreateTable<WidthCameraModel>();
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            
            try
            {
                database.CreateTable<ScadaLogModel>();
            }
            catch (Exception)
            {
                try
                {
                    database.DropTable<ScadaLogModel>();
                    database.CreateTable<ScadaLogModel>();
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        public int SaveItem<T>(T item) where T : Entity
        {
            lock (locker)
            {
                // A non-zero Id counts as an existing row. For example, Id 5 is updated and 5 is
                // returned. Update's row count is not checked, so an Id with no matching row
                // inserts nothing.
                if (item.Id != 0)
                {
                    database.Update(item);
                    return item.Id;
                }

                database.Insert(item);
                // Returns whatever Id the item holds after Insert.
                return item.Id;
            }
        }

        public System.Collections.Generic.IEnumerable<T> GetItems<T>() where T : Entity, new()
        {
            lock (locker)
            {
                // ToList runs the query while the lock is held. Returning the lazy query would run
                // it later, outside the lock.
                return database.Table<T>().Select(i => i).ToList();
            }
        }

        public T GetFirstItem<T>() where T : Entity, new()
        {
            lock (locker)
            {
                return database.Table<T>().FirstOrDefault();
            }
        }

        public T GetItem<T>(int id) where T : Entity ,new ()
        {
            lock (locker)
            {
                // Returns null when no row has this Id.
                return database.Table<T>().FirstOrDefault(x => x.Id == id);
            }
        }

        public int DeleteItem<T>(int id) where T : Entity, new()
        {
            lock (locker)
            {
                // Deletes by primary key and returns the number of rows removed, 0 when the Id is
                // absent.
                return database.Delete<T>(id);
            }
        }

        public void DeleteAll<T>() where T : Entity, new()
        {
            lock (locker)
            {
                // Clears every row of the table but keeps the table itself.
                database.DeleteAll<T>();
            }
        }
    }
}
