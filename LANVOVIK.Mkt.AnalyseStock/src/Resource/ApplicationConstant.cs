/*
 * Holds the chart views' fixed texts: the period menu names that KLineBase.GetKLineType switches
 * on, the period codes, and the watchlist menu and dialog texts.
 */
namespace LANVOVIK.Mkt.AnalyseStock.Resource
{
    /// <summary>
    /// The texts of the chart views' menus and messages, and the period codes GetKLineType reads.
    /// The minute codes match no PeriodTypeDic value, so minute names are read by KLineBase.
    /// </summary>
    public static class ApplicationConstant
    {
        public const string MenuName_Cycle = "周期";
        /// <summary>
        /// GetKLineType has no case for the day name; it still returns the day because that is its
        /// default.
        /// </summary>
        public const string MenuName_Day = "日线";
        /// <summary>
        /// Each name from here to MenuName_Min60 is a case label in GetKLineType, so they must stay
        /// distinct, and a menu name that matches none of them falls back to the day period.
        /// </summary>
        public const string MenuName_Week = "周线";
        public const string MenuName_Month = "月线";
        public const string MenuName_Min1 = "1分钟";
        public const string MenuName_Min5 = "5分钟";
        public const string MenuName_Min15 = "15分钟";
        public const string MenuName_Min30 = "30分钟";
        public const string MenuName_Min60 = "60分钟";
        public const string MenuName_Right = "复权";
        public const string MenuName_Forward = "前复权";
        public const string MenuName_Backward = "后复权";

        public const string CONST_STR_Day = "PeriodDay";
        public const string CONST_STR_Week = "PeriodWeek";
        public const string CONST_STR_Month = "PeriodMonth";
        public const string CONST_STR_Min1 = "PeriodMinute1";
        public const string CONST_STR_Min5 = "PeriodMinute5";
        public const string CONST_STR_Min15 = "PeriodMinute15";
        public const string CONST_STR_Min30 = "PeriodMinute30";
        public const string CONST_STR_Min60 = "PeriodMinute60";

        /// <summary>
        /// These first three texts are the headers that the watchlist add, watchlist and delete
        /// menu items set in their constructors.
        /// </summary>
        public const string STR_Optional = "自选";
        public const string CONST_STR_AddOptional = "加入自选";
        public const string CONST_STR_DeleteOptional = "删除自选";
        public const string CONST_STR_menuAddOptn = "加自选";
        public const string CONST_STR_menuDeleteOptn = "删自选";
        public const string CONST_STR_menuOption = "选项";
        public const string CONST_STR_indexMaximal = "自选股数量已达上限";
        public const string CONST_STR_Atleast = "自选股至少保留一只";
        public const string CONST_STR_ExprotSuccess = "导出成功";
        public const string CONST_STR_ExportFail = "导出失败";
        public const string CONST_STR_Error = "错误";
        public const string CONST_STR_OK = "确定";
        public const string CONST_STR_Cancel = "取消";
    }
}
