namespace COM.TradeCore
{
    /// <summary>
    /// On failure, each check returns false and writes the user message into result.
    /// </summary>
    public interface ICheckInput
    {
        bool CheckCode(ref string result);
        bool CheckPrice(ref string result);
        bool CheckAmount(ref string result);
    }

    /// <summary>
    /// Each method moves keyboard focus to one entry field.
    /// </summary>
    public interface ISetTradeFocus
    {
        void SetCodeFocus();
        void SetAmountFocus();
        void SetPriceFocus();
    }

    /// <summary>
    /// Adds the trade-account check. CheckInputCore runs it only after the three ICheckInput checks
    /// pass.
    /// </summary>
    public interface IXHTYCheckInput : ICheckInput
    {
        bool CheckTradeAccount(ref string result);
    }

    /// <summary>
    /// Adds focus for the trade-account field, used when the account check fails.
    /// </summary>
    public interface IXHTYSetFocus : ISetTradeFocus
    {
        void SetTradeAccountFocus();
    }

    /// <summary>
    /// 发送委托接口
    /// </summary>
    public interface ISendEntrust
    {
        /// <summary>
        /// 是否显示确认框
        /// </summary>
        /// <returns></returns>
        bool IsShowMsg();

        /// <summary>
        /// 获取确认框信息
        /// </summary>
        /// <returns></returns>
        string GetMsg();

        /// <summary>
        /// 发送委托
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        bool SendEntrust(out string result);

        /// <summary>
        /// 设置Busy状态
        /// </summary>
        /// <param name="isBusy"></param>
        void SetBusy(bool isBusy);

        /// <summary>
        /// 是否显示结果
        /// </summary>
        /// <returns></returns>
        bool IsShowResult();

        /// <summary>
        /// 获取委托结果
        /// </summary>
        /// <returns></returns>
        string GetResultStr();

        /// <summary>
        /// 是否清空数据
        /// </summary>
        /// <returns></returns>
        bool IsClearData();

        /// <summary>
        /// 清空数据
        /// </summary>
        void ClearData();

        /// <summary>
        /// 是否刷新当前页面
        /// </summary>
        /// <returns></returns>
        bool IsRefresh();

        /// <summary>
        /// 刷新当前页面数据
        /// </summary>
        void RefreshCurrent();
    }
}
