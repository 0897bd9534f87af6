/*
 * Maps fixed setting names onto two lookups held by XmlGlobal: TradeKey, which supplies the Key
 * for each shortcut, and OrdRansact, which supplies the bool order-entry switches. Every property
 * indexes the "Hang" entry first and then one of the name constants, and nothing is cached, so
 * each read reflects whatever XmlGlobal holds at that moment. XmlGlobal must be filled before any
 * of these properties is read. The shortcut and basic switch properties read the name directly.
 * The continuous switch properties first test ContainsKey and fall back to a fixed value when the
 * name is absent.
 */
using System.Windows.Input;

namespace COM.XmlOperate
{
    /// <summary>
    /// Reads shortcut keys and order-entry switches from XmlGlobal, always under the "Hang" trade
    /// mode.
    /// </summary>
    public static class TradeSettings
    {
        /// <summary>
        /// Key names into XmlGlobal.TradeKey, one per shortcut. They must match the names in the
        /// loaded configuration.
        /// </summary>
        public const string ShutBuy = "buy";
        /// <summary>
        /// The shortcut getters have no ContainsKey guard, so each of these names needs an entry
        /// under "Hang" in TradeKey before its property is read.
        /// </summary>
        public const string ShutSell = "sell";
        public const string ShutCancel = "cancel";
        public const string ShutHold = "hold";
        public const string ShutOrder = "order";
        /// <summary>
        /// As an example, ShortCutDeal reads TradeKey["Hang"]["deal"].
        /// </summary>
        public const string ShutDeal = "deal";

        /// <summary>
        /// Setting names in XmlGlobal.OrdRansact. Spellings such as "Postion" and "Sumbit" are the
        /// stored names, so correcting them here alone stops the settings from being found.
        /// </summary>
        public const string KeyIsShowFivePostion = "IsShowFivePostion";

        /// <summary>
        /// This name shares the "Postion" spelling with KeyIsShowFivePostion, and both are looked
        /// up exactly as written.
        /// </summary>
        public const string KeyIsShowTimePostion = "IsShowTimePostion";

        /// <summary>
        /// The constant's name leaves out the "Is" that the stored name "IsSumbitEntrustInfo"
        /// carries, so searching the configuration for the constant's name will not find it.
        /// </summary>
        public const string KeySumbitEntrustInfo = "IsSumbitEntrustInfo";

        public const string KeyDisplayResult = "IsDisplayResult";

        /// <summary>
        /// IsRefresh and IsPriceLinkage read separate names, "IsRefresh" and "IsPriceLinkage", so
        /// setting one leaves the other unchanged.
        /// </summary>
        public const string KeyIsRefresh = "IsRefresh";

        public const string KeyIsCheckMaxAmount = "IsCheckMaxAmount";

        public const string KeyIsClear = "IsClear";

        /// <summary>
        /// This name is separate from ContinuousKey_IsUseKeyboard ("Contnuous_IsUseKeyboard"),
        /// although both are stored in the same "Hang" entry. Each is read on its own.
        /// </summary>
        public const string KeyIsUseKeyboard = "IsUseKeyboard";

        public const string KeyIsCheckPrice = "IsCheckPrice";

        public const string KeyIsAdd2Hq = "IsAdd2Hq";

        public const string KeyIsPriceLinkage = "IsPriceLinkage";

        public const string KeyIsLinkHq = "IsLinkHq";

        /// <summary>
        /// IsClear and IsClearAmount read two different names, "IsClear" and "IsClearAmount".
        /// </summary>
        public const string KeyIsClearAmount = "IsClearAmount";

        public const string KeyTradeLockTime = "TradeLockTime";

        #region 集中交易买卖界面的配置
        /// <summary>
        /// 委托成功后，委托列表增加一行，执行委托状态查询，显示对应标题"委托结果"，默认不增加
        /// </summary>
        public const string ContinuousKey_IsRefreshEntrustInfo = "IsRefreshEntrustInfo";

        /// <summary>
        /// 移动鼠标到委托按钮时，弹出确认信息页面，默认不开启
        /// </summary>
        public const string ContinuousKey_IsShowEntrustConfirmInfo = "Contnuous_IsShowEntrustConfirmInfo";

        /// <summary>
        /// 委托成功后，触发委托笔数上限可用，委托笔数，金额上限可用字段重新计算，默认不开启
        /// </summary>
        public const string ContinuousKey_IsRefreshEnableInfo = "Contnuous_IsRefreshEnableInfo";

        /// <summary>
        /// 委托成功后，自动重置委托文本框，默认重置
        /// </summary>
        public const string ContinuousKey_IsResetInputAfterEntrustOk = "Contnuous_IsResetInputAfterEntrustOk";

        /// <summary>
        /// 买入/卖出时弹出气泡提醒输入笔数已经达到可买/可卖的上限值，点击委托按钮时提示"笔数已达当日可买上限，无法买入"不可委托
        /// </summary>
        public const string ContinuousKey_IsUseKeyboard = "Contnuous_IsUseKeyboard";

        /// <summary>
        /// 检查委托价格， 新增【不触发卖出时?价?超?当?涨?停?价?提?示?确?认?信?息?默?认?不?开?启?】
        /// </summary>
        public const string ContinuousKey_IsCheckUpDownPrice = "Contnuous_IsCheckUpDownPrice";

        /// <summary>
        /// 委托成功后，自动添加至行情
        /// </summary>
        public const string ContinuousKey_IsAdd2HqAfterEntrustOk = "Contnuous_IsAdd2HqAfterEntrustOk";

        /// <summary>
        /// 委托成功后，价?格?是?否?重?置?为?零?
        /// </summary>
        public const string ContinuousKey_IsResetPrice = "Contnuous_IsResetPrice";

        /// <summary>
        /// 委托成功后，数量是否重置为零
        /// </summary>
        public const string ContinuousKey_IsResetAmont = "Contnuous_IsResetAmount";

        /// <summary>
        /// 是否显示五档行情盘口
        /// </summary>
        public const string ContinuousKey_IsShowFiveQuoterPanel = "Contnuous_IsShowFiveQuoterPanel";

        /// <summary>
        /// 是否显示分时成交图
        /// </summary>
        public const string ContinuousKey_IsShowDealDetailPanel = "Contnuous_IsShowDealDetailPanel";
        #endregion

        /// <summary>
        /// Every property below reads its value from this mode's entry.
        /// </summary>
        public const string tradeMode = "Hang";

        /// <summary>
        /// There is no fallback for shortcuts. The key comes straight from XmlGlobal.TradeKey under
        /// "Hang".
        /// </summary>
        public static Key ShortCutBuy
        {
            get
            {
                // The lookup has two steps: the mode entry first, then the shortcut name. For this
                // property that is TradeKey["Hang"]["buy"].
                return XmlGlobal.TradeKey[tradeMode][ShutBuy];
            }
        }

        public static Key ShortCutSell
        {
            get
            {
                // Reads TradeKey["Hang"]["sell"], with no fallback Key when the name is missing.
                return XmlGlobal.TradeKey[tradeMode][ShutSell];
            }
        }

        public static Key ShortCutCancel
        {
            get
            {
                return XmlGlobal.TradeKey[tradeMode][ShutCancel];
            }
        }

        public static Key ShortCutHold
        {
            get
            {
                return XmlGlobal.TradeKey[tradeMode][ShutHold];
            }
        }

        public static Key ShortCutOrder
        {
            get
            {
                return XmlGlobal.TradeKey[tradeMode][ShutOrder];
            }
        }

        public static Key ShortCutDeal
        {
            get
            {
                // Last of the six shortcut getters. Each one differs only in the name constant it
                // passes.
                return XmlGlobal.TradeKey[tradeMode][ShutDeal];
            }
        }

        /// <summary>
        /// These settings have no default here. Each value comes straight from the "Hang" entry of
        /// XmlGlobal.OrdRansact.
        /// </summary>
        public static bool IsShowFivePostion
        {
            get
            {
                // The value of OrdRansact["Hang"]["IsShowFivePostion"] is returned as it is, with
                // no parsing or conversion in this class.
                return XmlGlobal.OrdRansact[tradeMode][KeyIsShowFivePostion];
            }
        }

        public static bool IsShowTimePostion
        {
            get
            {
                // Reads the name "IsShowTimePostion", keeping the stored spelling.
                return XmlGlobal.OrdRansact[tradeMode][KeyIsShowTimePostion];
            }
        }

        public static bool IsClearAmount
        {
            get
            {
                // Reads "IsClearAmount", not "IsClear", which IsClear reads separately.
                return XmlGlobal.OrdRansact[tradeMode][KeyIsClearAmount];
            }
        }

        /// <summary>
        /// 价格、数量联动
        /// </summary>
        public static bool IsRefresh
        {
            get
            {
                // Reads "IsRefresh" without a ContainsKey check, unlike the continuous switches
                // below.
                return XmlGlobal.OrdRansact[tradeMode][KeyIsRefresh];
            }
        }

        /// <summary>
        /// 数量最大时 检测
        /// </summary>
        public static bool IsCheckMaxAmount
        {
            get
            {
                // Reads "IsCheckMaxAmount" directly from the "Hang" entry.
                return XmlGlobal.OrdRansact[tradeMode][KeyIsCheckMaxAmount];
            }
        }

        /// <summary>
        /// 委托成功后
        /// </summary>
        public static bool IsClear
        {
            get
            {
                return XmlGlobal.OrdRansact[tradeMode][KeyIsClear];
            }
        }

        /// <summary>
        /// 最大
        /// </summary>
        public static bool IsUseKeyboard
        {
            get
            {
                // Reads "IsUseKeyboard". IsUseKeyboardOfContinuous reads a different name.
                return XmlGlobal.OrdRansact[tradeMode][KeyIsUseKeyboard];
            }
        }

        /// <summary>
        /// 委托前判断价格数量是否合法
        /// </summary>
        public static bool IsCheckPrice
        {
            get
            {
                return XmlGlobal.OrdRansact[tradeMode][KeyIsCheckPrice];
            }
        }

        /// <summary>
        /// 委托前提醒
        /// </summary>
        public static bool SumbitEntrustInfo
        {
            get
            {
                // The property drops the "Is" prefix, but the name it looks up is
                // "IsSumbitEntrustInfo".
                return XmlGlobal.OrdRansact[tradeMode][KeySumbitEntrustInfo];
            }
        }

        /// <summary>
        /// 委托成功后显示结果
        /// </summary>
        public static bool DisplayResult
        {
            get
            {
                return XmlGlobal.OrdRansact[tradeMode][KeyDisplayResult];
            }
        }

        /// <summary>
        /// 委托成功后提醒自动添加至根合
        /// </summary>
        public static bool IsAdd2Hq
        {
            get
            {
                // Reads "IsAdd2Hq". IsAdd2HqAfterEntrustOkOfContinuous uses
                // "Contnuous_IsAdd2HqAfterEntrustOk" and has its own fallback.
                return XmlGlobal.OrdRansact[tradeMode][KeyIsAdd2Hq];
            }
        }

        /// <summary>
        /// 价格联动
        /// </summary>
        public static bool IsPriceLinkage
        {
            get
            {
                // Reads "IsPriceLinkage", which is independent of IsRefresh.
                return XmlGlobal.OrdRansact[tradeMode][KeyIsPriceLinkage];
            }
        }


        /// <summary>
        /// 委托成功后是否联动行情
        /// </summary>
        public static bool IsLinkHq
        {
            get
            {
                // Reads "IsLinkHq" with no default, so the name must be present under "Hang".
                return XmlGlobal.OrdRansact[tradeMode][KeyIsLinkHq];
            }
        }
        /// <summary>
        /// 委托成功后，委托列表增加一行，执行委托状态查询，显示对应标题"委托结果"，默认不增加
        /// </summary>
        public static bool IsRefreshEntrustInfoOfContinuous
        {
            get
            {
                // Returns true when the "Hang" entry has no such setting. Most continuous settings
                // fall back to true in this way.
                if (!XmlGlobal.OrdRansact[tradeMode].ContainsKey(ContinuousKey_IsRefreshEntrustInfo))
                {
                    // The stored name tested here is "IsRefreshEntrustInfo", without the
                    // "Contnuous_" prefix that the other continuous names carry.
                    return true;
                }
                // Reached only when the name exists, so a stored false overrides the true
                // fallback.
                return XmlGlobal.OrdRansact[tradeMode][ContinuousKey_IsRefreshEntrustInfo];
            }
        }

        /// <summary>
        /// 移动鼠标到委托按钮时，弹出确认信息页面，默认不开启
        /// </summary>
        public static bool IsShowEntrustConfirmInfoOfContinuous
        {
            get
            {
                if (!XmlGlobal.OrdRansact[tradeMode].ContainsKey(ContinuousKey_IsShowEntrustConfirmInfo))
                {
                    // Going by the code, an absent "Contnuous_IsShowEntrustConfirmInfo" gives
                    // true. This switch reads as on until the configuration stores false.
                    return true;
                }
                return XmlGlobal.OrdRansact[tradeMode][ContinuousKey_IsShowEntrustConfirmInfo];
            }
        }

        /// <summary>
        /// 委托成功后，委托成功后，触发委托笔数上限，委托金额上限字段重新计算，默认不开启
        /// </summary>
        public static bool IsRefreshEnableInfoOfContinuous
        {
            get
            {
                if (!XmlGlobal.OrdRansact[tradeMode].ContainsKey(ContinuousKey_IsRefreshEnableInfo))
                {
                    // The fallback is true here as well, so a missing
                    // "Contnuous_IsRefreshEnableInfo" reads as on.
                    return true;
                }
                return XmlGlobal.OrdRansact[tradeMode][ContinuousKey_IsRefreshEnableInfo];
            }
        }

        /// <summary>
        /// 委托成功后，自动重置委托文本框，默认重置
        /// </summary>
        public static bool IsResetInputAfterEntrustOkOfContinuous
        {
            get
            {
                if (!XmlGlobal.OrdRansact[tradeMode].ContainsKey(ContinuousKey_IsResetInputAfterEntrustOk))
                {
                    // A missing "Contnuous_IsResetInputAfterEntrustOk" gives true, so input is
                    // treated as reset after a successful order by default.
                    return true;
                }
                return XmlGlobal.OrdRansact[tradeMode][ContinuousKey_IsResetInputAfterEntrustOk];
            }
        }

        /// <summary>
        /// 买入/卖出时弹出气泡提醒输入笔数已经达到可买/可卖的上限值，点击委托按钮时提示"笔数已达当日可买上限，无法买入"不可委托
        /// </summary>
        public static bool IsUseKeyboardOfContinuous
        {
            get
            {
                if (!XmlGlobal.OrdRansact[tradeMode].ContainsKey(ContinuousKey_IsUseKeyboard))
                {
                    // The name checked is "Contnuous_IsUseKeyboard", so a value stored under
                    // "IsUseKeyboard" has no effect on this property.
                    return true;
                }
                return XmlGlobal.OrdRansact[tradeMode][ContinuousKey_IsUseKeyboard];
            }
        }

        /// <summary>
        /// 检查委托价格， 新增【不触发卖出时?价?超?当?涨?停?价?提?示?确?认?信?息?默?认?不?开?启?】
        /// </summary>
        public static bool IsCheckUpDownPriceOfContinuous
        {
            get
            {
                if (!XmlGlobal.OrdRansact[tradeMode].ContainsKey(ContinuousKey_IsCheckUpDownPrice))
                {
                    // When "Contnuous_IsCheckUpDownPrice" is missing, this returns true.
                    return true;
                }
                return XmlGlobal.OrdRansact[tradeMode][ContinuousKey_IsCheckUpDownPrice];
            }
        }

        /// <summary>
        ///  委托成功后，自动添加至行情
        /// </summary>
        public static bool IsAdd2HqAfterEntrustOkOfContinuous
        {
            get
            {
                if (!XmlGlobal.OrdRansact[tradeMode].ContainsKey(ContinuousKey_IsAdd2HqAfterEntrustOk))
                {
                    // Unlike the other continuous settings, this one falls back to false.
                    return false;
                }
                // Reached only when the name exists, so a stored true switches on what is
                // otherwise off by default.
                return XmlGlobal.OrdRansact[tradeMode][ContinuousKey_IsAdd2HqAfterEntrustOk];
            }
        }

        /// <summary>
        /// 委托成功后，委托价格重置为零，默认重置
        /// </summary>
        public static bool IsResetPriceAfterEntrustOkOfContinuous
        {
            get
            {
                if (!XmlGlobal.OrdRansact[tradeMode].ContainsKey(ContinuousKey_IsResetPrice))
                {
                    // When "Contnuous_IsResetPrice" is absent the property returns true.
                    return true;
                }
                return XmlGlobal.OrdRansact[tradeMode][ContinuousKey_IsResetPrice];
            }
        }

        /// <summary>
        /// 委托成功后，委托数量重置为零，默认重置
        /// </summary>
        public static bool IsResetAmountAfterEntrustOkOfContinuous
        {
            get
            {
                if (!XmlGlobal.OrdRansact[tradeMode].ContainsKey(ContinuousKey_IsResetAmont))
                {
                    // The constant is spelled ContinuousKey_IsResetAmont, but the name it checks
                    // is "Contnuous_IsResetAmount".
                    return true;
                }
                return XmlGlobal.OrdRansact[tradeMode][ContinuousKey_IsResetAmont];
            }
        }

        /// <summary>
        /// 是否显示五档行情盘口
        /// </summary>
        public static bool IsShowFiveQuoterPanelOfContinuous
        {
            get
            {
                if (!XmlGlobal.OrdRansact[tradeMode].ContainsKey(ContinuousKey_IsShowFiveQuoterPanel))
                {
                    // "Contnuous_IsShowFiveQuoterPanel" falls back to true. It is separate from
                    // "IsShowFivePostion", which has no fallback.
                    return true;
                }
                return XmlGlobal.OrdRansact[tradeMode][ContinuousKey_IsShowFiveQuoterPanel];
            }
        }

        /// <summary>
        /// 是否显示分时成交图 
        /// </summary>
        public static bool IsShowDealDetailPanelOfContinuous
        {
            get
            {
                if (!XmlGlobal.OrdRansact[tradeMode].ContainsKey(ContinuousKey_IsShowDealDetailPanel))
                {
                    // "Contnuous_IsShowDealDetailPanel" falls back to true when it is missing from
                    // the "Hang" entry.
                    return true;
                }
                return XmlGlobal.OrdRansact[tradeMode][ContinuousKey_IsShowDealDetailPanel];
            }
        }
    }
}
