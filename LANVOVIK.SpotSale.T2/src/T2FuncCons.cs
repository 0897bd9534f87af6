using COM.XmlOperate;

namespace LANVOVIK.SpotSale.T2
{
    /// <summary>
    /// 交易功能号: the function ids of the trade requests, read by name from Function.xml
    /// (T2FuncPara.ReadT2Para at login), so T2FuncCons.QueryHold is T2FuncPara.QueryHold.
    /// </summary>
    public class T2FuncCons : T2FuncPara
    {
    }
}
