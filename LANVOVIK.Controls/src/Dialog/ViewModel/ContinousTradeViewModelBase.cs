using COM.Model;
using COM.TradeCore;
using HSUCF.WPF.Core;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5SDK;
using System;
using System.Linq;

namespace LANVOVIK.Controls.Dialog.ViewModel
{
    /// <summary>
    /// This is the quote-driven base for the trade dialogs. Derived classes react through
    /// OnCodeChange and UpdataStock.
    /// </summary>
    public class ContinousTradeViewModelBase : ViewModelBase
    {
        /// <summary>
        /// 从行情刷新数据
        /// </summary>
        protected void ManualUpdata()
        {
            // The stock carries only the code, so UpdataStock gets no quote fields from this path.
            // lastStockInfo is left unchanged.
            Stock curStock = new Stock();
            curStock.ProdCode = StockCode;
            UpdataStock(curStock);
        }

        /// <summary>
        /// 响应行情推送
        /// </summary>
        /// <param name="value"></param>
        /// <param name="args"></param>
        protected void MsgHandle(Stock value, EventArgs args)
        {
            // A push is accepted only for the dialog's code. For example, the same code with a
            // different name still updates, and another code with the same name does not.
            if (value == null || StockCode != value.ProdCode)
            {
                return;
            }
            lastStockInfo = value;
            UpdataStock(value);
        }
        #region 复用股票交易控件

        /// <summary>
        /// 是否需要订阅行情
        /// </summary>
        public int IsNeedSub { get; set; }

        /// <summary>
        /// 是否锁定代码
        /// </summary>
        public bool IsLockStockCode { get; set; }

        /// <summary>
        /// 提交是否失败
        /// </summary>
        public bool SubmitFailed { get; set; }

        /// <summary>
        /// 是否随动价格
        /// </summary>
        public int IsPriceFollow { get; set; }

        private Stock lastStockInfo;
        /// <summary>
        /// 股票代吗
        /// </summary>
        public string StockCode { get; set; }

        /// <summary>
        /// 股票名称
        /// </summary>
        public string StockName { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 订阅股票码表
        /// </summary>
        /// <param name="stock"></param>
        private void SubScribeStock(Stock stock)
        {
            try
            {
                // Exceptions from the SDK are caught here, so a failed subscribe never reaches the
                // caller. The callback is empty, so nothing happens in this class beyond the SDK
                // call.
                H5Sdk.Instance.SpotUtil.SubStockBatch(stock.ProdCode, MarketNo(stock), SubScribeStockCallBack);
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// 订阅股票码表回调
        /// </summary>
        /// <param name="spotdata">股票信息</param>
        private void SubScribeStockCallBack(SpotData spotdata)
        {
        }

        /// <summary>
        /// 退订股票码表
        /// </summary>
        /// <param name="stock"></param>
        private void UnSubScribeStock(Stock stock)
        {
            try
            {
                // As with subscribing, SDK exceptions stop here and do not reach the caller.
                H5Sdk.Instance.SpotUtil.UnSubStockBatch(stock.ProdCode, MarketNo(stock));
            }
            catch (Exception ex)
            { }
        }

        /// <summary>The quote server's number of the goods' market (from its HqTypeCode, MIC first).</summary>
        private static int MarketNo(Stock stock)
        {
            int marketNo;
            H5CommonData.MicMarketNoDic.TryGetValue((stock.HqTypeCode ?? string.Empty).Split('.').First(), out marketNo);
            return marketNo;
        }

        /// <summary>
        /// 响应代吗修改
        /// </summary>
        /// <param name="code"></param>
        protected virtual void OnCodeChange(string code)
        {


        }

        /// <summary>
        /// 更新股票信息
        /// </summary>
        /// <param name="curStock"></param>
        protected virtual void UpdataStock(Stock curStock)
        {

        }

        #endregion
    }
}
