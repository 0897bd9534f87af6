/*
 * Loads market configuration and tradable goods into the shared caches when the market data
 * connection starts. The constructor fills display lookup tables from the XML configuration.
 * GetMarketList is the main entry. It clears the caches and registers the configured mics. It then
 * runs the T2 queries in a fixed order: stock info, area codes, project types and CCER details.
 * Next it builds a goods list for each market's quote type, merging the T2 details by product
 * code. It places these lists in SnapShotCaches and Database.AllStockList and finally re-points
 * the user's saved goods. Each later step reads what the earlier ones stored in GlobalData.
 */
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5Service;
using Alnonex.Service.H5Sdk;
using COM.Model;
using COM.Utils;
using COM.XmlOperate;
using COM.T2;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alnonex.H5.SDK;
using DB.Database;
using HSUCF.WPF.Core;
using XmlOperateHelper = COM.XmlOperate.XMLOperate;

namespace H5SDK.Connection
{
    public class SdkConnection
    {
        /// <summary>
        /// This and the other integer-keyed tables below are filled by the constructor from the
        /// H5Connect configuration paths. Each key goes through Convert.ToInt32, so a non-numeric
        /// key throws, and so do two keys that parse to the same number, such as "1" and "01".
        /// </summary>
        public Dictionary<int, string> IndexBuy = new Dictionary<int, string>();
        public Dictionary<int, string> DelistIndexBuy = new Dictionary<int, string>();
        public Dictionary<int, string> BS_Dic = new Dictionary<int, string>();
        public Dictionary<int, string> IndexSell = new Dictionary<int, string>();
        public Dictionary<int, string> DelistIndexSell = new Dictionary<int, string>();
        public Dictionary<string, string> m_MarketCodeName = new Dictionary<string, string>();
        public Dictionary<int, string> d_TradeStatus = new Dictionary<int, string>();
        //现货与T2中的对应字段对照
        public Dictionary<string, string> fieldNameDic = new Dictionary<string, string>()
        {
            {"SellOneAmount","offer_qty1"},
            {"BuyOneAmount","bid_qty1"},
            {"SellAmount","offer_qty1"},
            {"BuyAmount","bid_qty1"},
            {"SellPic","offer_price1"},
            {"BuyPic","bid_price1"},
            {"SellOnePic","offer_price1"},
            {"BuyOnePic","bid_price1"},
            {"CirculationShares","circulation_amount"},
            {"ProdName","prod_name"},
            {"ProdCode","prod_code"},
            {"OpenPrice","open_px"},
            {"HighPrice","high_px"},
            {"LowPrice","low_px"},
            {"PreclosePrice","preclose_px"},
            {"PxChange","px_change"},
            {"PxChangeRate","px_change_rate"},
            {"LastPx","last_px"},
            {"Amplitude","amplitude"},
            {"EntrustRate","entrust_rate"},
            {"EntrustDiff","entrust_diff"},
            {"WavgPx","wavg_px"},
            {"BusinessAmountIn","business_amount_in"},
            {"BusinessAmountOut","business_amount_out"},
            {"TotalShares","total_shares"},
            {"MarketValue","market_value"},
            {"CirculationValue","circulation_value"},
            {"TurnOverRatio","turnover_ratio"},
            {"PeRate","pe_rate"},
            {"DynPbRate","dyn_pb_rate"},
            {"VolRatio","vol_ratio"},
            {"BusinessAmount","business_amount"},
            {"BusinessBalance","business_balance"},
            {"CurrenytAmount","current_amount"},
            {"PrevSettle","prev_settlement"},
            {"UpPrice","up_px"},
            {"DownPrice","down_px"},
        };

        //没有"卖一量"，需要对卖一价，大于等于买一价的委卖价都标色
        public List<string> DlistBuyNoVty = new List<string> { "SellPic", "SellAmount", "SellOnePic", "SellTwoPic", "SellThreePic", "SellFourPic", "SellFivePic", "SellOneAmount", "SellTwoAmount", "SellThreeAmount", "SellFourAmount", "SellFiveAmount" };
        //没有"买一量"，需要对买一价，小于等于卖一价的委买价都标色
        public List<string> DlistSellNoVty = new List<string> { "BuyPic", "BuyAmount", "BuyOnePic", "BuyTwoPic", "BuyThreePic", "BuyFourPic", "BuyFivePic", "BuyOneAmount", "BuyTwoAmount", "BuyThreeAmount", "BuyFourAmount", "BuyFiveAmount" };
        /// <summary>
        /// Maps a proxy setting string to the SDK proxy type. The default comparer is
        /// case-sensitive, so only these exact lowercase keys match.
        /// </summary>
        public Dictionary<string, SDKProxyType> SDKProxyTypeDic = new Dictionary<string, SDKProxyType> { { "false", SDKProxyType.NoProxy }, { "http", SDKProxyType.Http }, { "socks4", SDKProxyType.Socks4 }, { "socks5", SDKProxyType.Socks5 } };
        /// <summary>
        /// Built during type initialization, so the XML reads and GetMarketMenuList run on first
        /// access to the class. An exception there surfaces as a TypeInitializationException.
        /// </summary>
        public static SdkConnection Instance = new SdkConnection();

        public SdkConnection()
        {
            {
                foreach (var value in XMLForTxtHelper.GetMainDictionary("MainDisplay/MarketUc/H5Connect/FiveBuy/Display"))
                {
                    this.IndexBuy.Add(Convert.ToInt32(value.Key), value.Value);
                }

                foreach (var value in XMLForTxtHelper.GetMainDictionary("MainDisplay/MarketUc/H5Connect/DelistFiveBuy/Display"))
                {
                    this.DelistIndexBuy.Add(Convert.ToInt32(value.Key), value.Value);
                }

                foreach (var value in XMLForTxtHelper.GetMainDictionary("MainDisplay/MarketUc/H5Connect/BuyAndSell/Display"))
                {
                    this.BS_Dic.Add(Convert.ToInt32(value.Key), value.Value);
                }

                foreach (var value in XMLForTxtHelper.GetMainDictionary("MainDisplay/MarketUc/H5Connect/FiveSell/Display"))
                {
                    this.IndexSell.Add(Convert.ToInt32(value.Key), value.Value);
                }

                foreach (var value in XMLForTxtHelper.GetMainDictionary("MainDisplay/MarketUc/H5Connect/DelistFiveSell/Display"))
                {
                    this.DelistIndexSell.Add(Convert.ToInt32(value.Key), value.Value);
                }

                // Replaces the dictionary from the field initializer with the one returned for the
                // MarketCodeName path, rather than copying entries into it.
                this.m_MarketCodeName = XMLForTxtHelper.GetMainDictionary("MainDisplay/MarketUc/H5Connect/MarketCodeName/Display");
                foreach (var value in XMLForTxtHelper.GetMainDictionary("MainDisplay/MarketUc/H5Connect/MarketState/Display"))
                {
                    this.d_TradeStatus.Add(Convert.ToInt32(value.Key), value.Value);
                }
            }
            //加载侧边选项菜单
            new XmlOperateHelper().GetMarketMenuList();
        }

        /// <summary>
        /// Turns each row into a region code and name pair and stores the list under codeKey in
        /// AllCDList, replacing any earlier list. A null or empty table returns false and leaves
        /// AllCDList unchanged.
        /// </summary>
        private bool GetAreaCodeMapCallback(string codeKey, System.Data.DataTable dataTable)
        {
            bool getSuccess = false;

            List<CodeName> areaList = new List<CodeName>();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dataRow in dataTable.Rows)
                {
                    string id = dataRow["region_code"].ToString();
                    string name = dataRow["region_name"].ToString();
                    areaList.Add(new CodeName() { Code = id, ShowName = name });
                }
                GlobalData.AllCDList[codeKey] = areaList;
                getSuccess = true;
            }
            return getSuccess;
        }

        /// <summary>
        /// Same shape as the area callback, but Code and ShowName both come from ccer_sub_type. A
        /// lookup by code therefore returns the code itself as the display name.
        /// </summary>
        private bool GetProjectCodeMapCallback(string codeKey, System.Data.DataTable dataTable)
        {
            bool getSuccess = false;

            List<CodeName> projectList = new List<CodeName>();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dataRow in dataTable.Rows)
                {
                    string code = dataRow["ccer_sub_type"].ToString();
                    string showName = dataRow["ccer_sub_type"].ToString();
                    projectList.Add(new CodeName() { Code = code, ShowName = showName });
                }
                GlobalData.AllCDList[codeKey] = projectList;
                getSuccess = true;
            }
            return getSuccess;
        }

        /// <summary>
        /// Returns an empty string on success, or the exception text when any step throws. On
        /// failure the remaining markets are not loaded, H5InitSuccess is not set, and the caches
        /// keep whatever was added before the error.
        /// </summary>
        public string GetMarketList()
        {
            // 清除缓存的股票数据
            SnapShotCaches.Instance.ClearData();
            Database.AllStockList.Clear();
            #region H5登录成功访问服务获取行情列表
            string result = string.Empty;

            #region 自身的mic，直接添加进内存
            // Configured mic and number pairs are registered before any server query.
            if (XmlGlobal.H5_Mic != null)
            {
                foreach (var item in XmlGlobal.H5_Mic)
                {
                    AddMicToH5Common(item.Key, item.Value);
                }
            }
            #endregion


            List<string> serverMICList = GetH5ServerMic();
            List<string> validMarketMicList = new List<string>();
            try
            {
                // The order matters here. GetQueryStockInfo fills T2StockInfoList, and the two
                // callbacks fill the "CCERArea" and "CCERProject" lists. GetQueryCCERStockInfo
                // then enriches those entries, and IntialStockData copies the enriched fields into
                // each good.
                GetQueryStockInfo();
                GetAreaCodeMapCallback("CCERArea", T2Operate.QueryAreaCodeInfo());
                GetProjectCodeMapCallback("CCERProject", T2Operate.QueryProjectTypeInfo());
                GetQueryCCERStockInfo();

                // Assigned before the loop because IntialStockData reads AllmarketList to find
                // each good's market name.
                SnapShotCaches.Instance.AllmarketList = H5ServiceCaller.GetFinanceGroup(serverMICList);
                foreach (MarketInfo market in SnapShotCaches.Instance.AllmarketList)
                {
                    string financeMic = market.FinanceMic;

                    Dictionary<string, string> plateDic = new Dictionary<string, string>();
                    ObservableCollection<CCERStock> marketStockCol = new ObservableCollection<CCERStock>();

                    if (market.HQTypeGroup != null)
                    {
                        foreach (HQType hqType in market.HQTypeGroup)
                        {
                            // The cache key joins the market and type codes with a dot. For
                            // example, finance mic "ABC" and type code "1" give "ABC.1".
                            string hqTypeCode = financeMic + "." + hqType.HQTypeCode;

                            ObservableCollection<CCERStock> hqTypeStocks = IntialStockData(hqTypeCode);

                            HSUCF.WPF.Core.UcfContext.LogInfo($"行情获取版块商品信息：{hqTypeStocks.Count}个商品");

                            // Quote types that return no goods are left out of validMarketMicList,
                            // the plate dictionary and the snapshot cache.
                            if (hqTypeStocks.Count > 0)
                            {
                                validMarketMicList.Add(hqTypeCode);

                                // Two quote types with the same code in one market make Add throw,
                                // which ends the load through the catch below.
                                plateDic.Add(hqTypeCode, hqType.HQTypeName);
                                // GetOrAdd keeps a collection already stored under this key.
                                // AllStockList still receives the newly built objects.
                                SnapShotCaches.Instance.AllsnapshotList.GetOrAdd(hqTypeCode, hqTypeStocks);

                                foreach (CCERStock stockData in hqTypeStocks)
                                {
                                    marketStockCol.Add(stockData);
                                    Database.AllStockList.Add(stockData);
                                }
                            }
                        }

                        // Stored even when no quote type yielded goods, so each market with an
                        // HQTypeGroup has an entry. Adding a plate dictionary for a finance mic
                        // already present throws.
                        SnapShotCaches.Instance.AllmarketStockList.GetOrAdd(financeMic, marketStockCol);
                        SnapShotCaches.Instance.AllplateDic.Add(financeMic, plateDic);
                    }
                }


                // The user's boards and the quote screen's goods now hold the goods just loaded.
                OptionalStockRemapper.RemapOptionalStockRefs();
                // Set only after every market is loaded and the saved goods are remapped.
                XmlGlobal.H5InitSuccess = true;
                HSUCF.WPF.Core.UcfContext.LogInfo("行情初始化成功!");
            }
            catch (Exception ex)
            {
                result = ex.ToString();
                HSUCF.WPF.Core.UcfContext.LogError(ex.ToString());
            }
            return result;
            #endregion
        }

        /// <summary>
        /// 查询证券信息
        /// </summary>
        public void GetQueryStockInfo()
        {
            // An empty or null result returns before the clear, so T2StockInfoList keeps any
            // entries from an earlier call.
            System.Data.DataTable dataTable = T2Operate.QueryStockInfo();
            if (dataTable == null || dataTable.Rows == null || dataTable.Rows.Count == 0)
                return;

            string mic = dataTable.Rows[0]["market_id"].ToString();

            GlobalData.T2StockInfoList.Clear();
            foreach (System.Data.DataRow oneRow in dataTable.Rows)
            {
                var s = new CCERStock
                {
                    ProdCode = FormatterHelper.GetColStringValue(dataTable, oneRow, "goods_code"),
                    ProdName = FormatterHelper.GetColStringValue(dataTable, oneRow, "goods_name"),
                    Issue_Date = FormatterHelper.GetColStringValue(dataTable, oneRow, "market_date"), //挂牌时间
                    ZixunContent = FormatterHelper.GetColStringValue(dataTable, oneRow, "content"),
                };
                // When the content column is empty, the goods code is used in its place.
                if (string.IsNullOrEmpty(s.ZixunContent))
                {
                    s.ZixunContent = FormatterHelper.GetColStringValue(dataTable, oneRow, "goods_code");
                }

                GlobalData.T2StockInfoList.Add(s);
            }
        }

        ///<summary>
        /// 查询CCER证券信息
        /// </summary>        
        public void GetQueryCCERStockInfo()
        {
            // Each row updates the first T2StockInfoList entry with the same goods_code. Rows
            // whose code has no entry are skipped, so this must run after GetQueryStockInfo.
            System.Data.DataTable dataTable = T2Operate.QueryCCERStockInfo();
            if (dataTable == null || dataTable.Rows == null || dataTable.Rows.Count == 0)
                return;

            foreach (System.Data.DataRow oneRow in dataTable.Rows)
            {
                string prodCode = oneRow["goods_code"] + "";
                var stockInfo = GlobalData.T2StockInfoList.Where(q => q.ProdCode == prodCode).FirstOrDefault();
                if (stockInfo != null)
                {
                    stockInfo.ProjectType = oneRow["ccer_sub_type"] + "";
                    stockInfo.AreaCode = oneRow["region_code"] + "";
                    // Each name is filled only when its list, "CCERProject" or "CCERArea", is
                    // present in AllCDList.
                    if (GlobalData.AllCDList.ContainsKey("CCERProject"))
                    {
                        stockInfo.ProjectTypeName = ListUtils.GetShowNameByCode(oneRow["ccer_sub_type"] + "", GlobalData.AllCDList["CCERProject"]);
                    }
                    if (GlobalData.AllCDList.ContainsKey("CCERArea"))
                    {
                        stockInfo.AreaName = ListUtils.GetShowNameByCode(oneRow["region_code"] + "", GlobalData.AllCDList["CCERArea"]);
                    }
                    stockInfo.StartDate = oneRow["start_date"] + "";
                    stockInfo.EndDate = oneRow["end_date"] + "";
                    stockInfo.IssuedYear = oneRow["issued_year"] + "";

                    // The limit prices are divided by 100 and rounded to two decimals through N2
                    // formatting. For example, "12345.6" becomes 123.456 and then 123.46.
                    stockInfo.UpPrice4List = Convert.ToDecimal(string.Format("{0:N2}", StringUtils.SafeConvertString2Decimal(oneRow["uplimited_price_gpdx"] + "", 0m) / 100));
                    stockInfo.DownPrice4List = Convert.ToDecimal(string.Format("{0:N2}", StringUtils.SafeConvertString2Decimal(oneRow["downlimited_price_gpdx"] + "", 0m) / 100));
                }
            }
        }

        //解析h5的server的mic
        public List<string> GetH5ServerMic()
        {
            // Collects the mic of every market of every configured server session, in
            // configuration order. Duplicates are kept.
            List<string> micList = new List<string>();
            foreach (H5Session onItem in XmlGlobal.H5_Server)
            {
                foreach (Market b in onItem.Markets)
                {
                    micList.Add(b.Mic);
                }
            }
            return micList;
        }

        //添加自身的mic码到H5SDK内存
        public void AddMicToH5Common(string mic, int num)
        {
            // The pair is added only when neither the mic nor the number is registered, which
            // keeps the two dictionaries one-to-one. A pair that clashes on either side is skipped
            // without notice.
            if (!H5CommonData.MicMarketNoDic.ContainsKey(mic) && !H5CommonData.MarketNoMicDic.ContainsKey(num))
            {
                H5CommonData.MarketNoMicDic.Add(num, mic);
                H5CommonData.MicMarketNoDic.Add(mic, num);
            }
        }

        /// <summary>
        /// Builds a new good for each market data item of the given quote type. Order is numbered
        /// from 1 within that type. Product name and pinyin always come from the market data. Each
        /// item does a linear search of T2StockInfoList by code and of AllmarketList for the market
        /// name.
        /// </summary>
        private ObservableCollection<CCERStock> IntialStockData(string mic)
        {
            List<SpotSecu> sl = H5ServiceCaller.GetMarketDataList(mic);
            List<CCERStock> lStock = new List<CCERStock>();
            int iOrder = 1;
            foreach (var item in sl)
            {
                CCERStock ci = GlobalData.T2StockInfoList.Where(q => q.ProdCode == item.SecuCode).FirstOrDefault();
                var MarketName = SnapShotCaches.Instance.AllmarketList.Where(q => q.FinanceMic == item.MarketMic).Select(q => q.FinanceName).FirstOrDefault();
                // With no T2 match, the good carries only the market data fields, and its CCER
                // details stay at their defaults.
                if (ci == null)
                {
                    //没有，说明该股票从证券信息表找不到，证券名称设置为行情返回的，拼音生成行情返回的
                    {
                        lStock.Add(new CCERStock
                        {
                            Order = iOrder++,
                            ProdCode = item.SecuCode,
                            ProdName = item.ProdName,
                            HqTypeCode = item.HqTypeCode,
                            MarketName = MarketName,
                            Issue_Date = "",
                            SharesPerHand = 1,
                            FirstPinyin = SetFirstPinyin(item.ChiSpellingGroup)
                        });
                    }
                }
                else
                {
                    // The T2 entry supplies the issue date, CCER classification, period, limit
                    // prices and content text.
                    lStock.Add(new CCERStock
                    {
                        Order = iOrder++,
                        ProdCode = ci.ProdCode,
                        ProdName = item.ProdName,//不用证券信息表的，因为可能没有
                        HqTypeCode = item.HqTypeCode,
                        MarketName = MarketName,
                        Issue_Date = ci.Issue_Date,
                        SharesPerHand = 1,
                        ProjectType = ci.ProjectType,
                        AreaCode = ci.AreaCode,
                        AreaName = ci.AreaName,
                        ProjectTypeName = ci.ProjectTypeName,
                        StartDate = ci.StartDate,
                        EndDate = ci.EndDate,
                        IssuedYear = ci.IssuedYear,
                        DownPrice4List = ci.DownPrice4List,
                        UpPrice4List = ci.UpPrice4List,
                        ZixunContent = ci.ZixunContent,

                        FirstPinyin = SetFirstPinyin(item.ChiSpellingGroup),
                    });
                }
            }
            return new ObservableCollection<CCERStock>(lStock);
        }

        //获取所有的拼音集合
        public List<string> SetFirstPinyin(List<ChiSpelling> chispelGrop)
        {
            // Copies each spelling in order. A null group makes the foreach throw.
            List<string> return_List = new List<string>();
            foreach (ChiSpelling chiSpell in chispelGrop)
            {
                return_List.Add(chiSpell.chiSpelling);
            }
            return return_List;
        }
    }
}
