/*
 * Moves the Hang mode's order-entry switches and six hot keys between the settings window's
 * properties and the program's settings for HangSettings.tradeMode. ReadConfig fills the
 * properties from HangSettings, and CheckInput turns down a set of keys that has a repeat.
 * SaveConfig puts the properties into the dictionaries XmlGlobal keeps for that mode, and
 * SaveConfig2Xml then hands on to XMLOperate.Instance.SaveTemParam.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using COM.XmlOperate;
using LANVOVIK.Controls.Dialog.ViewModel;
using HangSettings = COM.XmlOperate.TradeSettings;

namespace LANVOVIK.Trade.HangCtrl
{
    /// <summary>
    /// 挂牌交易设置: the Hang trade mode's order-entry settings and hot keys (XmlGlobal.OrdRansact and TradeKey under
    /// "Hang"), as the settings window shows and saves them.
    /// </summary>
    public class HangSetViewModel : TradeSysSetBase
    {
        /// <summary>
        /// Each switch and key is taken from its HangSettings static member as it stands, with no
        /// check, so whatever those members hold is what the window shows.
        /// </summary>
        public override void ReadConfig()
        {
            IsDelegetPrompt = HangSettings.SumbitEntrustInfo;
            IsOrderPrompt = HangSettings.DisplayResult;
            IsDelegetClearData = HangSettings.IsClear;
            IsClearAmount = HangSettings.IsClearAmount;
            IsRefresh = HangSettings.IsRefresh;
            IsCheckPrice = HangSettings.IsCheckPrice;
            IsCheckMax = HangSettings.IsCheckMaxAmount;
            IsPriceLinkage = HangSettings.IsPriceLinkage;
            IsLinkHq = HangSettings.IsLinkHq;
            IsShowFivePostion = HangSettings.IsShowFivePostion;
            IsShowTimePostion = HangSettings.IsShowTimePostion;
            IsUseKeyboard = HangSettings.IsUseKeyboard;
            KeyBuy = HangSettings.ShortCutBuy;
            KeySell = HangSettings.ShortCutSell;
            KeyCancel = HangSettings.ShortCutCancel;
            KeyHold = HangSettings.ShortCutHold;
            KeyOrder = HangSettings.ShortCutOrder;
            KeyDeal = HangSettings.ShortCutDeal;
        }

        /// <summary>
        /// Each hot key opens one page, so two functions may not share a key.
        /// </summary>
        public override bool CheckInput()
        {
            // Distinct drops repeats: with KeyBuy and KeySell both F1, the six keys give five
            // distinct ones, 5 is not 6, and the input is refused.
            List<Key> keys = new List<Key>() { KeyBuy, KeySell, KeyCancel, KeyHold, KeyOrder, KeyDeal };
            return keys.Distinct().Count() == keys.Count;
        }

        public override void SaveConfig()
        {
            // The mode must already be in OrdRansact, because the indexer throws
            // KeyNotFoundException for a missing tradeMode; the assignments below add or replace
            // entries by key.
            Dictionary<string, bool> set = XmlGlobal.OrdRansact[HangSettings.tradeMode];
            set[HangSettings.KeySumbitEntrustInfo] = IsDelegetPrompt;
            set[HangSettings.KeyDisplayResult] = IsOrderPrompt;
            set[HangSettings.KeyIsClear] = IsDelegetClearData;
            set[HangSettings.KeyIsClearAmount] = IsClearAmount;
            set[HangSettings.KeyIsRefresh] = IsRefresh;
            set[HangSettings.KeyIsCheckPrice] = IsCheckPrice;
            set[HangSettings.KeyIsCheckMaxAmount] = IsCheckMax;
            set[HangSettings.KeyIsPriceLinkage] = IsPriceLinkage;
            set[HangSettings.KeyIsLinkHq] = IsLinkHq;
            set[HangSettings.KeyIsShowFivePostion] = IsShowFivePostion;
            set[HangSettings.KeyIsShowTimePostion] = IsShowTimePostion;
            set[HangSettings.KeyIsUseKeyboard] = IsUseKeyboard;
            // The hot keys go into a separate dictionary, TradeKey, under the same mode, and each
            // function's key is named by its HangSettings Shut constant.
            Dictionary<string, Key> keys = XmlGlobal.TradeKey[HangSettings.tradeMode];
            keys[HangSettings.ShutBuy] = KeyBuy;
            keys[HangSettings.ShutSell] = KeySell;
            keys[HangSettings.ShutCancel] = KeyCancel;
            keys[HangSettings.ShutHold] = KeyHold;
            keys[HangSettings.ShutOrder] = KeyOrder;
            keys[HangSettings.ShutDeal] = KeyDeal;
        }

        /// <summary>
        /// SaveConfig writes no file itself; this call is the one that goes to XMLOperate.
        /// </summary>
        public override void SaveConfig2Xml()
        {
            XMLOperate.Instance.SaveTemParam();
        }
    }
}
