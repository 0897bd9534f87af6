namespace Alnonex.Framework.H5Common
{
    #region 交易状态

    //交易状态
    public enum TradeStatus
    {
        /// <summary>
        /// Explicit values 0 to 8; Start is the zero default.
        /// </summary>
        Start = 0,
        PreTrade = 1,
        CollectBid = 2,
        Trade = 3,
        Halt = 4,
        Suspend = 5,
        Break = 6,
        PosTrade = 7,
        EndTrade = 8,
        /// <summary>
        /// 交易中: the same state as Trade.
        /// </summary>
        交易中 = Trade
    }

    #endregion
}
