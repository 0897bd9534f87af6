using HSUCF.WPF.Core;

namespace COM.Layout
{
    /// <summary>
    /// PTS PLUGIN加减班处理的接口
    /// </summary>
    public interface ITradePlugin
    {
        /// <summary>
        /// 获取Trend状态
        /// </summary>
        /// <returns></returns>
        LayoutOperation.TrendState GetTradeState();
        /// <summary>
        /// 设置Trend状态
        /// </summary>
        /// <param name="state"></param>
        void SetTradeState(LayoutOperation.TrendState state);
        /// <summary>
        /// 获取Plugin的ID
        /// </summary>
        /// <returns></returns>
        int GetPluginID();
    }
}
