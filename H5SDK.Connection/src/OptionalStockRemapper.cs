/*
 * Points the user's option boards, option stock lists and the current quote stock at the matching
 * goods objects now held in the snapshot cache or in the full stock list. RemapOptionalStockRefs
 * walks each collection and hands it to RemapCollection, which swaps entries in place. FindLive
 * does every lookup. Entries with no match keep their old object and are logged.
 */
using System.Collections.ObjectModel;
using COM.Model;
using DB.Database;
using System.Linq;

namespace H5SDK.Connection
{
    /// <summary>
    /// T2 恢复自选/持仓时，用实时 HQTypeDataDic 中的对象引用替换，避免 DeepCopy 旧副本无法收消息。
    /// </summary>
    public static class OptionalStockRemapper
    {
        public static void RemapOptionalStockRefs()
        {
            foreach (var board in Database.OptionBoardList.Values)
            {
                if (board != null && board.StockList != null)
                    RemapCollection(board.StockList);
            }

            foreach (var kv in Database.OptionStockList)
            {
                if (kv.Value != null)
                    RemapCollection(kv.Value);
            }

            if (Database.QuoteStock != null)
            {
                var live = FindLive(Database.QuoteStock);
                if (live != null && !ReferenceEquals(live, Database.QuoteStock))
                    Database.QuoteStock = live;
                else if (live == null)
                    HSUCF.WPF.Core.UcfContext.LogInfo(
                        "OptionalStockRemapper: QuoteStock live not found, ProdCode=" + Database.QuoteStock.ProdCode);
            }
        }

        private static void RemapCollection(ObservableCollection<CCERStock> stocks)
        {
            // Entries are replaced by index rather than inside a foreach, because changing an
            // ObservableCollection while enumerating it throws. Setting stocks[i] keeps Count
            // unchanged, so later indices stay valid, and it raises a Replace notification to
            // bound views.
            for (int i = 0; i < stocks.Count; i++)
            {
                CCERStock old = stocks[i];
                if (old == null)
                {
                    HSUCF.WPF.Core.UcfContext.LogInfo("OptionalStockRemapper: skip null stock at index " + i);
                    continue;
                }
                CCERStock live = FindLive(old);
                if (live == null)
                {
                    HSUCF.WPF.Core.UcfContext.LogInfo(
                        "OptionalStockRemapper: live not found, keep original ProdCode=" + old.ProdCode);
                    continue;
                }
                if (!ReferenceEquals(live, old))
                    stocks[i] = live;
            }
        }

        /// <summary>
        /// Looks in three places and stops at the first hit: the snapshot list under the stock's
        /// HqTypeCode, then AllStockList matching both HqTypeCode and ProdCode, then AllStockList
        /// by ProdCode alone. The last step lets a stock whose type code no longer exists still
        /// resolve to the first good with the same code. A null stock or an empty ProdCode yields
        /// null.
        /// </summary>
        private static CCERStock FindLive(CCERStock old)
        {
            if (old == null || string.IsNullOrEmpty(old.ProdCode))
                return null;

            if (!string.IsNullOrEmpty(old.HqTypeCode) &&
                SnapShotCaches.Instance.AllsnapshotList.ContainsKey(old.HqTypeCode))
            {
                var c = SnapShotCaches.Instance.AllsnapshotList[old.HqTypeCode]
                    .FirstOrDefault(q => q != null && q.ProdCode == old.ProdCode);
                if (c != null)
                    return c;
            }

            var sameMic = Database.AllStockList.FirstOrDefault(q =>
                q != null && q.HqTypeCode == old.HqTypeCode && q.ProdCode == old.ProdCode);
            if (sameMic != null)
                return sameMic;

            return Database.AllStockList.FirstOrDefault(q => q != null && q.ProdCode == old.ProdCode);
        }
    }
}
