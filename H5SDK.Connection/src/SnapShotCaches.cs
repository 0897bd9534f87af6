/*
 * Holds the shared market caches and turns pushed quote data into the client's display objects.
 * The static constructor creates the one instance and hooks InitName to
 * QuoteService.OninitComplete, so long product names from the loaded table are written into stocks
 * already held in AllmarketStockList. The Stock copy overloads map a SpotData snapshot onto an
 * existing Stock. They call the two-argument level copy for the bid and offer books, then flatten
 * the first five levels into named fields. Markets listed in the lazily built disContmarks list
 * get a reduced mapping in which most figures are zeroed. The tag-based level copy builds labelled
 * book rows and diffs them against the previous rows, and the transaction copy builds trade rows.
 */
using COM.Model;
using Alnonex.Framework.H5Common;
using Alnonex.Service.H5Sdk;
using HSUCF.WPF.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace H5SDK.Connection
{
   /// <summary>
   /// No constructor is declared, so the implicit public one lets other instances be created; only
   /// the instance made by the static constructor is reachable through Instance and receives the
   /// InitName subscription.
   /// </summary>
   public class SnapShotCaches
    {
        ///全市场快照缓存数据
        /// 全市场快照数据临时变量
        private ConcurrentDictionary<string, ObservableCollection<CCERStock>> allsnapshotList = new ConcurrentDictionary<string, ObservableCollection<CCERStock>>();
        /// <summary>
        /// The getter returns the same dictionary object every time. The setter swaps the
        /// reference, so code still holding the old dictionary keeps reading the old one. ClearData
        /// and GetMarketInitFlag act on whichever dictionary is current.
        /// </summary>
        public ConcurrentDictionary<string, ObservableCollection<CCERStock>> AllsnapshotList
        {
            get
            {
               
                  return allsnapshotList;
            }
            set
            {
                allsnapshotList = value;
            }
        }
        ///全市场主推缓存数据
        private ConcurrentDictionary<string, ObservableCollection<CCERStock>> allmarketStockList = new ConcurrentDictionary<string, ObservableCollection<CCERStock>>() ;
        /// <summary>
        /// InitName walks the backing field of this dictionary, so names are patched into whatever
        /// dictionary is current when the init event fires. A dictionary set afterwards through
        /// this setter does not receive those patched names.
        /// </summary>
        public ConcurrentDictionary<string, ObservableCollection<CCERStock>> AllmarketStockList
        {
            get
            {
                return allmarketStockList;
            }
            set
            {
                allmarketStockList = value;
            }
        }
        ///全市场市场列表缓存数据
        private List<MarketInfo> allmarketList = new List<MarketInfo>();
        /// <summary>
        /// GetMarketName searches this list by FinanceMic, so an empty list makes every lookup
        /// return null.
        /// </summary>
        public List<MarketInfo> AllmarketList
        {
            get
            {
                    return allmarketList;
            }
            set
            {
                allmarketList = value;
            }
        }
        ///全市场板块缓存数据
        private Dictionary<string, Dictionary<string, string>> allplateDic = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// The outer key maps to an inner string-to-string dictionary; in this class only ClearData
        /// touches it.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> AllplateDic
        {
            get
            {
                return allplateDic;
            }
            set
            {
                allplateDic = value;
            }
        }

        /// <summary>
        /// 快照缓存数据
        /// </summary>
       public ConcurrentDictionary<string, ObservableCollection<CCERStock>> m_snapshotList =
                          new ConcurrentDictionary<string, ObservableCollection<CCERStock>>();
        /// <summary>
        /// 快照缓存主推数据
        /// </summary>
        public ConcurrentDictionary<string, ObservableCollection<CCERStock>> m_marketStockList =
                   new ConcurrentDictionary<string, ObservableCollection<CCERStock>>();
        /// <summary>
        /// 市场对象列表
        /// </summary>
        public List<MarketInfo> m_marketList = new List<MarketInfo>();
        /// <summary>
        /// 板块代码 昵称 板块名
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> m_plateDic = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// 非连续市场代码列表
        /// </summary>
        private List<string> disContmarks = null;
        /// <summary>
        /// Builds the discontinuous-market code list once. The null check means the query over
        /// marketBelongList runs only on the first call, so later changes to that global list are
        /// not seen. Every entry whose MenuID equals 11113 contributes its MarketCode, and
        /// duplicates are kept as they appear.
        /// </summary>
        private void GetDicCountinuMarket()
        {
            if (disContmarks == null)
            {
                disContmarks = new List<string>();
                var selectItem = from q in COM.XmlOperate.XmlGlobal.marketBelongList
                                 where q.MenuID == 11113
                                 select q;
                foreach (var item in selectItem)
                {
                    disContmarks.Add(item.MarketCode);
                }
            }
        }

        /// <summary>
        /// Set once by the static constructor and never reassigned in this class, so Instance
        /// always returns that one object.
        /// </summary>
        private static SnapShotCaches _Instance = null;
        /// <summary>
        /// 实例化
        /// </summary>
        public static SnapShotCaches Instance
        {
            get
            {

                    return _Instance;
            }
        }

        /// <summary>
        /// The runtime runs this once, before the type is first used, so the instance exists before
        /// any caller reads Instance. The subscription ties InitName to QuoteService.OninitComplete
        /// for the life of the process; nothing in this class removes it, and each raise of the
        /// event runs the name patch again.
        /// </summary>
        static SnapShotCaches()
        {
            
                 _Instance = new SnapShotCaches();
            QuoteService.OninitComplete += (_Instance.InitName);
        }

        public List<string> MarketList = new List<string>();

        /// <summary>
        /// 获取市场初始化标识
        /// </summary>
        /// <returns></returns>
        public bool GetMarketInitFlag()
        {
            // Only AllsnapshotList is counted. A dictionary holding keys with empty collections
            // still reports true, and after ClearData this reports false until something is added
            // again.
            bool flag = false;
            if (AllsnapshotList.Count > 0)
                flag = true;
            return flag;
        }

        /// <summary>
        /// 清除缓存数据
        /// </summary>
        public void ClearData()
        {
                // The All caches are cleared through their properties and the m_ caches directly,
                // so both sets start empty. disContmarks and MarketList are left as they are, so
                // the discontinuous-market list is not rebuilt after a clear.
                AllplateDic.Clear();
                AllsnapshotList.Clear();
                AllmarketStockList.Clear();
                AllmarketList.Clear();
                m_snapshotList.Clear();
                m_marketStockList.Clear();
                m_marketList.Clear();
                m_plateDic.Clear();
            
        }
        /// <summary>
        /// 转换SpotData单笔主推到stock对象
        /// </summary>
        /// <param name="stock"></param>
        /// <param name="spotdata"></param>
        /// <returns></returns>
        private static readonly object SpotInfoObj = new object();
        /// <summary>
        /// Maps one SpotData push onto an existing Stock in place and returns that same Stock. The
        /// static SpotInfoObj lock serializes every call to this overload, and the level copies
        /// inside take FiveInfoObj, so the two locks are always taken in that order. Any exception,
        /// such as a null stock or a null HqTypeCode, is logged, and the stock is returned with
        /// whatever fields were set before the failure.
        /// </summary>
        public Stock copy(Stock stock, SpotData spotdata)
        {
            lock (SpotInfoObj)
            {
                try
                {
                    // A null push leaves the stock untouched; this check runs before any field is
                    // read.
                    if (spotdata == null)
                    {
                        return stock;
                    }
                    // Ratio fields (amplitude, orderPct, chgPct, turnoverRatio) are divided by
                    // this value below, so a raw 300 is stored as 3.
                    int msg_slip = 100;
                    // Makes sure disContmarks exists before the market test; only the first call
                    // does any work.
                    GetDicCountinuMarket();
                    // Only the text before the first dot of HqTypeCode is compared, so "ABC.DEF"
                    // is tested as "ABC", and a code with no dot is tested whole.
                    if (disContmarks != null && disContmarks.Contains(stock.HqTypeCode.Split('.').First()))
                    {
                        // Discontinuous markets keep only the basic prices. The weighted average
                        // shows the settlement price, and every volume, ratio and count is zeroed.
                        // The tick direction is decided below, before LastPx is overwritten.
                        stock.OpenPrice = spotdata.open;
                        stock.HighPrice = spotdata.high;
                        stock.LowPrice = spotdata.low;
                        stock.PreclosePrice = spotdata.preClose;
                        stock.WavgPx = spotdata.SettleMent;
                        stock.Amplitude = 0;
                        stock.BusinessAmount = 0;
                        stock.BusinessAmountIn = 0;
                        stock.BusinessAmountOut = 0;
                        stock.BusinessBalance = 0;
                        // Status is set to the fixed 交易中 value whatever spotdata.tradeStatus
                        // holds.
                        stock.tradeStatus = Alnonex.Framework.H5Common.TradeStatus.交易中;
                        // Direction flag: 0 when there is no earlier price, no move, or the new
                        // price is 0; otherwise 1 for a rise and -1 for a fall. With LastPx 10.5
                        // and last 10.6 this gives 1, and LastPx then becomes 10.6.
                        if (stock.LastPx == 0 || stock.LastPx == spotdata.last || spotdata.last == 0)
                        {
                            stock.ChangeCor = 0;
                        }
                        else if (stock.LastPx < spotdata.last)
                        {
                            stock.ChangeCor = 1;
                        }
                        else
                        {
                            stock.ChangeCor = -1;
                        }
                        stock.LastPx = spotdata.last;
                        stock.CirculationValue = 0;
                        stock.CirculationShares = 0;
                        stock.TotalShares = 0;
                        stock.Date = 0;
                        stock.CurrenytAmount = 0;


                        stock.DateTime = "";

                        stock.DownPrice = 0;
                        stock.DynPbRate = 0;
                        stock.EntrustDiff = 0;
                        stock.EntrustRate = 0;
                        stock.MarketValue = 0;
                        // The books are still copied for these markets, so OfferGroup and BidGroup
                        // hold the pushed levels even though the flattened level fields below are
                        // zeroed.
                        stock.OfferGroup = copy(spotdata.offerInfos, stock.OfferGroup);
                        stock.BidGroup = copy(spotdata.bidInfos, stock.BidGroup);

                        stock.TolBuyAmount = 0;
                        stock.TolSellAmount = 0;
                        stock.FallCount = 0;
                        stock.RiseCount = 0;
                        stock.FlatCount = 0;
                        stock.Amount = 0;
                        stock.AmountDelta = 0;
                        stock.SettleMent = 0;
                        stock.PrevSettle = 0;
                        stock.PeRate = 0;
                        stock.PxChange = 0;
                        stock.PxChangeRate = 0;
                        // This overload sets one share per hand for these markets, while the
                        // three-argument overload sets 0.
                        stock.SharesPerHand = 1;
                        stock.TurnOverRatio = 0;
                        stock.UpPrice = 0;
                        stock.VolRatio = 0;
                        stock.TradeMins = 0;
                        stock.ClosePrice = 0;

                        // The flattened fields are cleared only when the book has at least five
                        // rows; a shorter book leaves them holding their earlier values.
                        if (stock.BidGroup.Count >= 5)
                        {
                            stock.BuyPic = 0;
                            stock.BuyAmount = 0;
                            stock.BuyOnePic = 0;
                            stock.BuyOneAmount = 0;
                            stock.BuyTwoPic = 0;
                            stock.BuyTwoAmount = 0;
                            stock.BuyThreePic = 0;
                            stock.BuyThreeAmount = 0;
                            stock.BuyFourPic = 0;
                            stock.BuyFourAmount = 0;
                            stock.BuyFivePic = 0;
                            stock.BuyFiveAmount = 0;
                        }
                        if (stock.OfferGroup.Count >= 5)
                        {
                            stock.SellPic = 0;
                            stock.SellAmount = 0;
                            stock.SellOnePic = 0;
                            stock.SellOneAmount = 0;
                            stock.SellTwoPic = 0;
                            stock.SellTwoAmount = 0;
                            stock.SellThreePic = 0;
                            stock.SellThreeAmount = 0;
                            stock.SellFourPic = 0;
                            stock.SellFourAmount = 0;
                            stock.SellFivePic = 0;
                            stock.SellFiveAmount = 0;
                        }
                        // Returning here skips the full mapping below, including the time
                        // formatting and its log line.
                        return stock;
                    }
                    // Full mapping for every other market. Each field comes straight from the push
                    // except the scaled ratios, the derived FlatCount and the formatted DateTime.
                    stock.WavgPx = spotdata.wavg;
                    stock.OpenPrice = spotdata.open;
                    stock.HighPrice = spotdata.high;
                    stock.LowPrice = spotdata.low;
                    stock.PreclosePrice = spotdata.preClose;
                    stock.SettleMent = spotdata.SettleMent;
                    stock.Amplitude = spotdata.amplitude / msg_slip;
                    stock.BusinessAmount = spotdata.vol;
                    stock.BusinessAmountIn = spotdata.invol;
                    stock.BusinessAmountOut = spotdata.outvol;
                    stock.BusinessBalance = spotdata.turnover;
                    stock.tradeStatus = spotdata.tradeStatus;
                    // Same direction rule as above, compared against the previous LastPx before it
                    // is replaced.
                    if (stock.LastPx == 0 || stock.LastPx == spotdata.last || spotdata.last == 0)
                    {
                        stock.ChangeCor = 0;
                    }
                    else if (stock.LastPx < spotdata.last)
                    {
                        stock.ChangeCor = 1;
                    }
                    else
                    {
                        stock.ChangeCor = -1;
                    }
                    stock.LastPx = spotdata.last;
                    stock.CirculationValue = spotdata.circulationValue;
                    stock.CirculationShares = spotdata.circulationShares;
                    stock.TotalShares = spotdata.totalShares;
                    // Date keeps the raw numeric timestamp, while DateTime below gets the
                    // formatted text.
                    stock.Date = spotdata.dataTimeStamp;
                    lock (new object())
                    {
                        // The timestamp text is split by its length. Nine digits such as 143015500
                        // give "14:30:15", and eight digits such as 93015500 give "9:30:15"; the
                        // last three digits are dropped in both. Any other length is stored as the
                        // plain digits.
                        string datetime = spotdata.dataTimeStamp.ToString();
                        if (datetime.Length == 9)
                        {
                            datetime = datetime.Substring(0, 2) + ":" + datetime.Substring(2, 2) + ":" + datetime.Substring(4, 2);
                        }
                        else if (datetime.Length == 8)
                        {
                            datetime = datetime.Substring(0, 1) + ":" + datetime.Substring(1, 2) + ":" + datetime.Substring(3, 2);
                        }
                        stock.DateTime = datetime;
                        // One info log line is written, with the product code, for every push that
                        // reaches this point.
                        UcfContext.LogInfo("行情推送[" + stock.ProdCode + "]时间处理：" + stock.DateTime);
                    }
                    stock.CurrenytAmount = spotdata.lastVol;
                    stock.DownPrice = spotdata.downpx;
                    stock.DynPbRate = spotdata.dynPb;
                    stock.EntrustDiff = spotdata.orderDiff;
                    stock.EntrustRate = spotdata.orderPct / msg_slip;
                    stock.MarketValue = spotdata.marketValue;
                    // Each call returns a new collection and also writes the new prices and
                    // amounts into the items of the group passed in. The old collection object is
                    // therefore both updated and replaced on the stock.
                    stock.OfferGroup = copy(spotdata.offerInfos, stock.OfferGroup);
                    stock.BidGroup = copy(spotdata.bidInfos, stock.BidGroup);
                    stock.TolBuyAmount = spotdata.tolBuyAmount;
                    stock.TolSellAmount = spotdata.tolSellAmount;
                    stock.FallCount = spotdata.fallCount;
                    stock.RiseCount = spotdata.riseCount;
                    // The flat count is derived: 50 members with 20 falling and 25 rising gives 5.
                    stock.FlatCount = spotdata.memberCount - spotdata.fallCount - spotdata.riseCount;
                    stock.Amount = spotdata.Amount;
                    stock.AmountDelta = (double)spotdata.AmountDelta;
                    stock.PrevSettle = spotdata.PrevSettle;
                    stock.PeRate = spotdata.pe;
                    stock.PxChange = spotdata.chg;
                    stock.PxChangeRate = spotdata.chgPct / msg_slip;
                    stock.SharesPerHand = spotdata.sharesPerHand;
                    stock.TurnOverRatio = spotdata.turnoverRatio / msg_slip;
                    stock.UpPrice = spotdata.uppx;
                    stock.VolRatio = spotdata.volRatio;
                    stock.TradeMins = spotdata.mins;
                    stock.ClosePrice = spotdata.close;

                    // Level one is written twice, to BuyPic/BuyAmount and to
                    // BuyOnePic/BuyOneAmount, and rows 0 to 4 map to levels one to five. A book
                    // with fewer than five rows leaves all of these fields unchanged.
                    if (stock.BidGroup.Count >= 5)
                    {
                        stock.BuyPic = stock.BidGroup[0].EntrustPx;
                        stock.BuyAmount = stock.BidGroup[0].EntrustAmount;
                        stock.BuyOnePic = stock.BidGroup[0].EntrustPx;
                        stock.BuyOneAmount = stock.BidGroup[0].EntrustAmount;
                        stock.BuyTwoPic = stock.BidGroup[1].EntrustPx;
                        stock.BuyTwoAmount = stock.BidGroup[1].EntrustAmount;
                        stock.BuyThreePic = stock.BidGroup[2].EntrustPx;
                        stock.BuyThreeAmount = stock.BidGroup[2].EntrustAmount;
                        stock.BuyFourPic = stock.BidGroup[3].EntrustPx;
                        stock.BuyFourAmount = stock.BidGroup[3].EntrustAmount;
                        stock.BuyFivePic = stock.BidGroup[4].EntrustPx;
                        stock.BuyFiveAmount = stock.BidGroup[4].EntrustAmount;
                    }
                    // The two-argument level copy keeps push order, so OfferGroup[0] feeds sell
                    // level one here. The tag-based copy instead reverses sell rows.
                    if (stock.OfferGroup.Count >= 5)
                    {
                        stock.SellPic = stock.OfferGroup[0].EntrustPx;
                        stock.SellAmount = stock.OfferGroup[0].EntrustAmount;
                        stock.SellOnePic = stock.OfferGroup[0].EntrustPx;
                        stock.SellOneAmount = stock.OfferGroup[0].EntrustAmount;
                        stock.SellTwoPic = stock.OfferGroup[1].EntrustPx;
                        stock.SellTwoAmount = stock.OfferGroup[1].EntrustAmount;
                        stock.SellThreePic = stock.OfferGroup[2].EntrustPx;
                        stock.SellThreeAmount = stock.OfferGroup[2].EntrustAmount;
                        stock.SellFourPic = stock.OfferGroup[3].EntrustPx;
                        stock.SellFourAmount = stock.OfferGroup[3].EntrustAmount;
                        stock.SellFivePic = stock.OfferGroup[4].EntrustPx;
                        stock.SellFiveAmount = stock.OfferGroup[4].EntrustAmount;
                    }
                }
                catch (Exception ex)
                {
                    // The stock is still returned after a logged failure, so callers get a partly
                    // updated object rather than an exception.
                    UcfContext.LogError(ex.ToString());
                }
                return stock;
            }
        }
        /// <summary>
        /// 转换SpotData单笔主推到stock对象
        /// </summary>
        /// <param name="stock"></param>
        /// <param name="spotdata"></param>
        /// <returns></returns>
        public Stock copy(Stock stock, SpotData spotdata, bool iuseDate)
        {
            // Performs the same mapping as the locked overload but takes no SpotInfoObj lock; the
            // level copies inside still serialize on FiveInfoObj. It differs in setting
            // SharesPerHand to 0 for discontinuous markets and in logging the time without the
            // product code.
            try
            {
                if (spotdata == null)
                {
                    return stock;
                }
                int msg_slip = 100;
                GetDicCountinuMarket();
                // Same prefix test as the locked overload: only the part of HqTypeCode before the
                // first dot is matched against disContmarks.
                if (disContmarks != null && disContmarks.Contains(stock.HqTypeCode.Split('.').First()))
                {
                    // The tick direction is decided below, before LastPx is overwritten.
                    stock.OpenPrice = spotdata.open;
                    stock.HighPrice = spotdata.high;
                    stock.LowPrice = spotdata.low;
                    stock.PreclosePrice = spotdata.preClose;
                    stock.WavgPx = spotdata.SettleMent;
                    stock.Amplitude = 0;
                    stock.BusinessAmount = 0;
                    stock.BusinessAmountIn = 0;
                    stock.BusinessAmountOut = 0;
                    stock.BusinessBalance = 0;
                    stock.tradeStatus = Alnonex.Framework.H5Common.TradeStatus.交易中;
                    // Same direction rule: 0 for no earlier price, no move or a zero push,
                    // otherwise 1 or -1 by comparison with the old LastPx.
                    if (stock.LastPx == 0 || stock.LastPx == spotdata.last || spotdata.last == 0)
                    {
                        stock.ChangeCor = 0;
                    }
                    else if (stock.LastPx < spotdata.last)
                    {
                        stock.ChangeCor = 1;
                    }
                    else
                    {
                        stock.ChangeCor = -1;
                    }
                    stock.LastPx = spotdata.last;
                    stock.CirculationValue = 0;
                    stock.CirculationShares = 0;
                    stock.TotalShares = 0;
                    stock.Date = 0;
                    stock.CurrenytAmount = 0;


                    stock.DateTime = "";

                    stock.DownPrice = 0;
                    stock.DynPbRate = 0;
                    stock.EntrustDiff = 0;
                    stock.EntrustRate = 0;
                    stock.MarketValue = 0;
                    stock.OfferGroup = copy(spotdata.offerInfos, stock.OfferGroup);
                    stock.BidGroup = copy(spotdata.bidInfos, stock.BidGroup);

                    stock.TolBuyAmount = 0;
                    stock.TolSellAmount = 0;
                    stock.FallCount = 0;
                    stock.RiseCount = 0;
                    stock.FlatCount = 0;
                    stock.Amount = 0;
                    stock.AmountDelta = 0;
                    stock.SettleMent = 0;
                    stock.PrevSettle = 0;
                    stock.PeRate = 0;
                    stock.PxChange = 0;
                    stock.PxChangeRate = 0;
                    // Set to 0 here, where the locked overload uses 1 for the same case.
                    stock.SharesPerHand = 0;
                    stock.TurnOverRatio = 0;
                    stock.UpPrice = 0;
                    stock.VolRatio = 0;
                    stock.TradeMins = 0;
                    stock.ClosePrice = 0;

                    // As in the locked overload, a book with fewer than five rows keeps its
                    // earlier flattened values.
                    if (stock.BidGroup.Count >= 5)
                    {
                        stock.BuyPic = 0;
                        stock.BuyAmount = 0;
                        stock.BuyOnePic = 0;
                        stock.BuyOneAmount = 0;
                        stock.BuyTwoPic = 0;
                        stock.BuyTwoAmount = 0;
                        stock.BuyThreePic = 0;
                        stock.BuyThreeAmount = 0;
                        stock.BuyFourPic = 0;
                        stock.BuyFourAmount = 0;
                        stock.BuyFivePic = 0;
                        stock.BuyFiveAmount = 0;
                    }
                    if (stock.OfferGroup.Count >= 5)
                    {
                        stock.SellPic = 0;
                        stock.SellAmount = 0;
                        stock.SellOnePic = 0;
                        stock.SellOneAmount = 0;
                        stock.SellTwoPic = 0;
                        stock.SellTwoAmount = 0;
                        stock.SellThreePic = 0;
                        stock.SellThreeAmount = 0;
                        stock.SellFourPic = 0;
                        stock.SellFourAmount = 0;
                        stock.SellFivePic = 0;
                        stock.SellFiveAmount = 0;
                    }
                    return stock;
                }
                stock.WavgPx = spotdata.wavg;
                stock.OpenPrice = spotdata.open;
                stock.HighPrice = spotdata.high;
                stock.LowPrice = spotdata.low;
                stock.PreclosePrice = spotdata.preClose;
                stock.SettleMent = spotdata.SettleMent;
                stock.Amplitude = spotdata.amplitude / msg_slip;
                stock.BusinessAmount = spotdata.vol;
                stock.BusinessAmountIn = spotdata.invol;
                stock.BusinessAmountOut = spotdata.outvol;
                stock.BusinessBalance = spotdata.turnover;
                stock.tradeStatus = spotdata.tradeStatus;
                // Compared before LastPx is overwritten on the next line; 10.6 followed by 10.4
                // gives -1.
                if (stock.LastPx == 0 || stock.LastPx == spotdata.last || spotdata.last == 0)
                {
                    stock.ChangeCor = 0;
                }
                else if (stock.LastPx < spotdata.last)
                {
                    stock.ChangeCor = 1;
                }
                else
                {
                    stock.ChangeCor = -1;
                }
                stock.LastPx = spotdata.last;
                stock.CirculationValue = spotdata.circulationValue;
                stock.CirculationShares = spotdata.circulationShares;
                stock.TotalShares = spotdata.totalShares;
                stock.Date = spotdata.dataTimeStamp;
                lock (new object())
                {
                    // Same length-based split as the locked overload: nine digits keep two leading
                    // characters, eight digits keep one, and other lengths pass through unchanged.
                    string datetime = spotdata.dataTimeStamp.ToString();
                    if (datetime.Length == 9)
                    {
                        datetime = datetime.Substring(0, 2) + ":" + datetime.Substring(2, 2) + ":" + datetime.Substring(4, 2);
                    }
                    else if (datetime.Length == 8)
                    {
                        datetime = datetime.Substring(0, 1) + ":" + datetime.Substring(1, 2) + ":" + datetime.Substring(3, 2);
                    }
                    stock.DateTime = datetime;
                    // This log line carries only the time, without the product code.
                    UcfContext.LogInfo("行情推送时间处理：" + stock.DateTime);
                }
                stock.CurrenytAmount = spotdata.lastVol;
                stock.DownPrice = spotdata.downpx;
                stock.DynPbRate = spotdata.dynPb;
                stock.EntrustDiff = spotdata.orderDiff;
                stock.EntrustRate = spotdata.orderPct / msg_slip;
                stock.MarketValue = spotdata.marketValue;
                // The old group objects receive the new values as well, because the level copy
                // writes back into them.
                stock.OfferGroup = copy(spotdata.offerInfos, stock.OfferGroup);
                stock.BidGroup = copy(spotdata.bidInfos, stock.BidGroup);
                stock.TolBuyAmount = spotdata.tolBuyAmount;
                stock.TolSellAmount = spotdata.tolSellAmount;
                stock.FallCount = spotdata.fallCount;
                stock.RiseCount = spotdata.riseCount;
                stock.FlatCount = spotdata.memberCount - spotdata.fallCount - spotdata.riseCount;
                stock.Amount = spotdata.Amount;
                stock.AmountDelta = (double)spotdata.AmountDelta;
                stock.PrevSettle = spotdata.PrevSettle;
                stock.PeRate = spotdata.pe;
                stock.PxChange = spotdata.chg;
                stock.PxChangeRate = spotdata.chgPct / msg_slip;
                stock.SharesPerHand = spotdata.sharesPerHand;
                stock.TurnOverRatio = spotdata.turnoverRatio / msg_slip;
                stock.UpPrice = spotdata.uppx;
                stock.VolRatio = spotdata.volRatio;
                stock.TradeMins = spotdata.mins;
                stock.ClosePrice = spotdata.close;
                // Rows 0 to 4 feed levels one to five only when at least five rows exist.
                if (stock.BidGroup.Count >= 5)
                {
                    stock.BuyPic = stock.BidGroup[0].EntrustPx;
                    stock.BuyAmount = stock.BidGroup[0].EntrustAmount;
                    stock.BuyOnePic = stock.BidGroup[0].EntrustPx;
                    stock.BuyOneAmount = stock.BidGroup[0].EntrustAmount;
                    stock.BuyTwoPic = stock.BidGroup[1].EntrustPx;
                    stock.BuyTwoAmount = stock.BidGroup[1].EntrustAmount;
                    stock.BuyThreePic = stock.BidGroup[2].EntrustPx;
                    stock.BuyThreeAmount = stock.BidGroup[2].EntrustAmount;
                    stock.BuyFourPic = stock.BidGroup[3].EntrustPx;
                    stock.BuyFourAmount = stock.BidGroup[3].EntrustAmount;
                    stock.BuyFivePic = stock.BidGroup[4].EntrustPx;
                    stock.BuyFiveAmount = stock.BidGroup[4].EntrustAmount;
                }
                if (stock.OfferGroup.Count >= 5)
                {
                    stock.SellPic = stock.OfferGroup[0].EntrustPx;
                    stock.SellAmount = stock.OfferGroup[0].EntrustAmount;
                    stock.SellOnePic = stock.OfferGroup[0].EntrustPx;
                    stock.SellOneAmount = stock.OfferGroup[0].EntrustAmount;
                    stock.SellTwoPic = stock.OfferGroup[1].EntrustPx;
                    stock.SellTwoAmount = stock.OfferGroup[1].EntrustAmount;
                    stock.SellThreePic = stock.OfferGroup[2].EntrustPx;
                    stock.SellThreeAmount = stock.OfferGroup[2].EntrustAmount;
                    stock.SellFourPic = stock.OfferGroup[3].EntrustPx;
                    stock.SellFourAmount = stock.OfferGroup[3].EntrustAmount;
                    stock.SellFivePic = stock.OfferGroup[4].EntrustPx;
                    stock.SellFiveAmount = stock.OfferGroup[4].EntrustAmount;
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and the partly mapped stock is still returned below.
                UcfContext.LogError(ex.ToString());
            }
            return stock;
        }

        /// <summary>
        /// 转换bidOffer五档到本地对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fiveInfos"></param>
        /// <param name="tag"></param>
        /// <param name="PreFiveInfos"></param>
        /// <param name="isfirst"></param>
        /// <returns></returns>
        public ObservableCollection<T> copy<T>(List<BidOfferInfo> fiveInfos, int tag,
        ObservableCollection<T> PreFiveInfos, bool isfirst = false, bool reveseSell = true) where T : EntrustInfo, new()
        {
            // Builds up to five labelled book rows: tag 1 builds bid rows, tag 0 builds sell rows,
            // and any other tag returns an empty collection. Unless isfirst is set, the new rows
            // are diffed against PreFiveInfos, and then the new values are copied into
            // PreFiveInfos' items. The returned collection holds new objects, while PreFiveInfos
            // keeps its own item objects.
            ObservableCollection<T> resultFiveInfos = new ObservableCollection<T>();
            // A null input returns an empty collection without touching PreFiveInfos.
            if (fiveInfos == null)
            {
                return resultFiveInfos;
            }
            // An empty input list is filled in place with five blank entries, so the caller's list
            // changes and a five-row book of zero prices is built. The zero prices give every row
            // an empty HangStr.
            if (fiveInfos.Count == 0)
            {
                fiveInfos.Add(new BidOfferInfo());
                fiveInfos.Add(new BidOfferInfo());
                fiveInfos.Add(new BidOfferInfo());
                fiveInfos.Add(new BidOfferInfo());
                fiveInfos.Add(new BidOfferInfo());
            }
            for (int i = 0; i < fiveInfos.Count; i++)
            {
                // Only the first five entries are used, and later entries are ignored.
                if (i == 5)
                    break;
                T entrust = new T();
                entrust.EntrustPx = fiveInfos[i].Price;
                entrust.EntrustIndex = i;
                entrust.EntrustAmount = fiveInfos[i].Amount;
                if (tag == 1)
                {
                    entrust.HangFlag = true;
                    // The label is looked up at i + 1 in SdkConnection.Instance.DelistIndexBuy, so
                    // row 0 reads position 1 and row 4 reads position 5.
                    entrust.EntrustStr = SdkConnection.Instance.DelistIndexBuy[(i + 1)];

                    // HangStr rule: a zero price gets no label. Otherwise PickFlag makes every row
                    // "摘"; without it only the first row gets "摘" and the rest get "查".
                    if (entrust.EntrustPx == 0)
                    {
                        entrust.HangStr = "";
                    }
                    else if (COM.Model.LANVOVIKConfig.PickFlag)
                        entrust.HangStr = "摘";
                    else if (i == 0)
                    {
                        entrust.HangStr = "摘";
                    }
                    else
                    {
                        entrust.HangStr = "查";
                    }
                        resultFiveInfos.Add(entrust);
                }
                else if (tag == 0)
                {
                    entrust.HangFlag = true;
                    // The sell side reads its labels from DelistIndexSell at the same i + 1
                    // positions.
                    entrust.EntrustStr = SdkConnection.Instance.DelistIndexSell[(i + 1)];
                    if (entrust.EntrustPx == 0)
                    {
                        entrust.HangStr = "";
                    }
                    else if (COM.Model.LANVOVIKConfig.PickFlag)
                        entrust.HangStr = "摘";
                    else if (i == 0)
                    {
                        entrust.HangStr = "摘";
                    }
                    else
                    {
                        entrust.HangStr = "查";
                    }
                    // With reveseSell at its default, each sell row is inserted at the front, so
                    // pushed levels 1 to 5 end up at indexes 4 to 0 and the first pushed level
                    // sits last.
                    if (reveseSell)
                    {
                        resultFiveInfos.Insert(0,entrust);
                    }
                    else
                    {
                        resultFiveInfos.Add(entrust);
                    }
                }
            }
            // With no previous rows, the new rows become their own baseline, so the diff loop
            // compares each row with itself and sets every AmountDiff to 0. An empty caller
            // collection is not filled, because only the local reference is replaced.
            if (PreFiveInfos == null || PreFiveInfos.Count == 0)
            {
                PreFiveInfos = resultFiveInfos;
            }
            // Diffs are computed only when the row counts match and isfirst is false; otherwise
            // AmountDiff and PriceDiff keep the values a new T starts with.
            if (PreFiveInfos.Count == resultFiveInfos.Count && !isfirst)
            {
                for (int index = 0; index < resultFiveInfos.Count; index++)
                {
                    // AmountDiff compares rows at the same index only while the price is
                    // unchanged: a previous 10.00 x 500 and a new 10.00 x 800 give 300, while any
                    // price move resets it to 0.
                    if (resultFiveInfos[index].EntrustPx != PreFiveInfos[index].EntrustPx)
                    {
                        resultFiveInfos[index].AmountDiff = 0;
                    }
                    else
                    {
                        resultFiveInfos[index].AmountDiff = Convert.ToInt64(resultFiveInfos[index].EntrustAmount - PreFiveInfos[index].EntrustAmount);
                    }
                    // PriceDiff is filled only for the first pushed level: index 0 for bids, and
                    // index 4 for sells because of the reversal above. A best bid moving from
                    // 10.00 to 10.02 gives 0.02. If reveseSell is false, index 4 on the sell side
                    // is the fifth pushed level instead.
                    if (tag == 0 && index == 4 || tag == 1 && index == 0)
                    {

                        resultFiveInfos[index].PriceDiff = (resultFiveInfos[index].EntrustPx - PreFiveInfos[index].EntrustPx);
                    }
                }
            }
            // Writes the new values into the caller's existing items rather than replacing the
            // collection, so the caller's objects hold the latest levels for the next comparison.
            // When PreFiveInfos is shorter than the result, blank items are added to it first.
            for (int index = 0; index < resultFiveInfos.Count; index++)
            {
                if (index >= PreFiveInfos.Count)
                    PreFiveInfos.Add(new T());
                PreFiveInfos[index].EntrustStr = resultFiveInfos[index].EntrustStr;
                PreFiveInfos[index].AmountDiff = resultFiveInfos[index].AmountDiff;
                PreFiveInfos[index].EntrustAmount = resultFiveInfos[index].EntrustAmount;
                PreFiveInfos[index].EntrustCount = resultFiveInfos[index].EntrustCount;
                PreFiveInfos[index].EntrustIndex = resultFiveInfos[index].EntrustIndex;
                PreFiveInfos[index].EntrustPx = resultFiveInfos[index].EntrustPx;
                PreFiveInfos[index].PriceDiff = resultFiveInfos[index].PriceDiff;
                PreFiveInfos[index].HangStr = resultFiveInfos[index].HangStr;
                PreFiveInfos[index].HangFlag = resultFiveInfos[index].HangFlag;
            }
            return resultFiveInfos;
        }

        /// <summary>
        /// 主推数据转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fiveInfos"></param>
        /// <param name="PreFiveInfos"></param>
        /// <returns></returns>
        private static readonly object FiveInfoObj = new object();
        /// <summary>
        /// Converts a pushed book into plain rows in push order and copies each new price and
        /// amount into the matching item of PreFiveInfos. Calls are serialized on the static
        /// FiveInfoObj lock. Any exception is logged, and the collection built so far is returned.
        /// </summary>
        public ObservableCollection<T> copy<T>(List<BidOfferInfo> fiveInfos,
        ObservableCollection<T> PreFiveInfos) where T : EntrustInfo, new()
        {
            lock (FiveInfoObj)
            {
                ObservableCollection<T> resultFiveInfos = new ObservableCollection<T>();
                try
                {
                    if (fiveInfos == null)
                    {
                        return resultFiveInfos;
                    }
                    // As in the tag-based overload, an empty list is padded in place with five
                    // blank entries, so the caller's list grows to five.
                    if (fiveInfos.Count == 0)
                    {
                        fiveInfos.Add(new BidOfferInfo());
                        fiveInfos.Add(new BidOfferInfo());
                        fiveInfos.Add(new BidOfferInfo());
                        fiveInfos.Add(new BidOfferInfo());
                        fiveInfos.Add(new BidOfferInfo());
                    }
                    // Every entry becomes a row: unlike the tag-based overload there is no
                    // five-level cap, no labels and no diffs.
                    for (int i = 0; i < fiveInfos.Count; i++)
                    {
                        T entrust = new T();
                        entrust.EntrustPx = fiveInfos[i].Price;
                        entrust.EntrustAmount = fiveInfos[i].Amount;
                        resultFiveInfos.Add(entrust);
                    }
                    // A null or empty previous book is replaced locally by the new rows, so the
                    // write-back below copies onto the same objects and the caller's collection
                    // stays as it was.
                    if (PreFiveInfos == null || PreFiveInfos.Count == 0)
                    {
                        PreFiveInfos = resultFiveInfos;
                    }

                    // A non-empty PreFiveInfos with fewer rows than the push throws once the index
                    // passes its end. The catch logs it, the rows already written stay updated,
                    // and the new collection is still returned.
                    for (int index = 0; index < resultFiveInfos.Count; index++)
                    {
                        PreFiveInfos[index].EntrustAmount = resultFiveInfos[index].EntrustAmount;
                        PreFiveInfos[index].EntrustPx = resultFiveInfos[index].EntrustPx;
                    }
                }
                catch (Exception ex)
                {
                    UcfContext.LogException(ex);
                }
                return resultFiveInfos;
            }
        }

        /// <summary>
        /// 成交明细
        /// </summary>
        /// <param name="transactions"></param>
        /// <returns></returns>
        public ObservableCollection<TransactionInfo> copy(List<Transaction> transactions)
        {
            // Builds trade-by-trade rows in reverse push order, each flagged by its price move
            // against the trade before it.
            ObservableCollection<TransactionInfo> resultTransactions = new ObservableCollection<TransactionInfo>();
            // A null list gives an empty collection.
            if (transactions == null)
            {
                return resultTransactions;
            }
            for (int index = 0; index < transactions.Count; index++)
            {
                Transaction transaction = transactions[index];
                TransactionInfo transInfo = new TransactionInfo();
                transInfo.BusinessAmount = transaction.businessAmount;
                transInfo.BusinessDirection = transaction.businessDirection;
                transInfo.BusinessTime = transaction.businessTime;
                transInfo.HqPrice = transaction.hqPx;
                // businessCount is converted to decimal for the display row.
                transInfo.BusinessCount = (decimal)transaction.businessCount;
                // Only directions 0 and 1 get a label from SdkConnection.Instance.BS_Dic; any
                // other value leaves BusinessDictStr at its default.
                if (transaction.businessDirection == 0)
                {
                    transInfo.BusinessDictStr = SdkConnection.Instance.BS_Dic[0];
                }
                else if (transaction.businessDirection == 1)
                {
                    transInfo.BusinessDictStr = SdkConnection.Instance.BS_Dic[1];

                }
                resultTransactions.Insert(0, transInfo);
            }

            // Each row is compared with the trade before it, the row below it in the reversed order,
            // and the last row is always 0. Pushed prices 10.0, 10.2, 10.1 become rows 10.1, 10.2,
            // 10.0 with flags -1, 1, 0.
            for (int index = 0; index < resultTransactions.Count; index++)
            {
                TransactionInfo transactionInfo = resultTransactions[index];
                transactionInfo.PriceChgFlag = 0;
                // The last row has no earlier trade to compare with, so it keeps the 0 set just
                // above.
                if (index < resultTransactions.Count - 1)
                {
                    if (resultTransactions[index].HqPrice > resultTransactions[index + 1].HqPrice)
                    {
                        transactionInfo.PriceChgFlag = 1;
                    }
                    else if (resultTransactions[index].HqPrice < resultTransactions[index + 1].HqPrice)
                    {
                        transactionInfo.PriceChgFlag = -1;
                    }
                    else
                    {
                        transactionInfo.PriceChgFlag = 0;
                    }
                }
            }
            return resultTransactions;
        }

        /// <summary>
        /// 根据代码查找市场名称
        /// </summary>
        /// <param name="MarketCode"></param>
        /// <returns></returns>
        public string GetMarketName(string MarketCode)
        {
            // Returns the FinanceName of the first entry whose FinanceMic equals MarketCode. With
            // no match, FirstOrDefault gives null rather than the empty string assigned here, so
            // callers must expect null. If the code appears twice, the first entry's name is
            // returned.
            string retName = string.Empty;
            retName = allmarketList.Where(q => q.FinanceMic == MarketCode).Select(q => q.FinanceName).FirstOrDefault();
            return retName;
        }

        /// <summary>
        /// Handler for QuoteService.OninitComplete. For each row it reads goods_code and goods_name
        /// as text. Only when the name is at least 21 characters does it search every market
        /// collection in allmarketStockList for the first stock with that ProdCode and set its
        /// ProdName. Shorter names are skipped, a code cached in two markets is updated only in the
        /// first one enumerated, and the result is always true.
        /// </summary>
        private bool InitName(DataTable dt)
        {
            foreach (DataRow item in dt.Rows)
            {
                bool flag = false;
                string code = item["goods_code"].ToString();
                string name = item["goods_name"].ToString();
                // A DBNull name converts to an empty string and so fails this length test.
                if (name.Length >= 21)
                {
                    foreach (KeyValuePair<string, ObservableCollection<CCERStock>> marketcode in allmarketStockList)
                    {
                        foreach (CCERStock stock in marketcode.Value)
                        {
                            if (stock.ProdCode == code)
                            {
                                stock.ProdName = name;
                                // Setting flag ends both the inner and the outer loop, so the
                                // search stops at the first matching stock.
                                flag = true;
                                break;
                            }
                        }
                        if (flag)
                            break;
                    }
                }
            }
            return true;
        }

    }
}
