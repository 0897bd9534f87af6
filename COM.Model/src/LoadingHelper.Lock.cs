using System;
using System.Collections.Generic;

namespace COM.Model
{
    /// <summary>
    /// The trade lock: the main window locks every registered trade part at once (LockAllTrade), and unlocking
    /// one part unlocks them all (UnLockAllTrade).
    /// </summary>
    public static partial class LoadingHelper
    {
        private static readonly List<Tuple<string, ITradePartFunc>> lockers = new List<Tuple<string, ITradePartFunc>>();

        public static bool IsLock { get; private set; }

        /// <summary>Registers a part under its name; a part registered again under the same name replaces it.</summary>
        public static void Add2LockerManager(Tuple<string, ITradePartFunc> locker)
        {
            lock (lockers)
            {
                lockers.RemoveAll(l => l.Item1 == locker.Item1);
                lockers.Add(locker);
            }
        }

        public static void LockAllTrade(string msg = "")
        {
            IsLock = true;
            foreach (Tuple<string, ITradePartFunc> locker in Lockers())
            {
                locker.Item2.Lock(msg);
            }
        }

        public static void UnLockAllTrade()
        {
            IsLock = false;
            foreach (Tuple<string, ITradePartFunc> locker in Lockers())
            {
                locker.Item2.UnLockTrade();
            }
        }

        private static List<Tuple<string, ITradePartFunc>> Lockers()
        {
            lock (lockers)
            {
                return new List<Tuple<string, ITradePartFunc>>(lockers);
            }
        }
    }
}
