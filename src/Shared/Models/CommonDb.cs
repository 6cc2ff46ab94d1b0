/*
 * Lazily creates one shared LocalDb on first request; the lock keeps concurrent first calls from
 * each creating their own instance.
 */
using Shared.Models;

namespace SelreDex.Models
{
    public static class CommonDb
    {
        private static readonly object Locker = new object();
        private static ILocalDb _db;

        public static ILocalDb GetDb()
        {
            lock (Locker)
            {
                return _db ?? (_db = new LocalDb());
            }
        }
    }
}
