/*
 * Holds one transfer record in five private fields behind plain get/set properties, with no
 * validation, so any value, including null, is stored as given.
 */
namespace LANVOVIK.Trade.Query.Model
{
	public class TransferMallModel
	{
		private string tradeAccount;

		private string marketId;

		private string stockCode;

		/// <summary>
		/// Stored as a string rather than a number, so values other than "1" and "0" are kept
		/// unchanged.
		/// </summary>
		private string allotStatus;

		/// <summary>
		/// Decimal allows fractional or negative share counts; nothing here limits it to whole
		/// numbers.
		/// </summary>
		private decimal amount;

		/// <summary>
		/// 交易账户
		/// </summary>
		public string TradeAccount
		{
			get
			{
				return tradeAccount;
			}
			set
			{
				tradeAccount = value;
			}
		}

		/// <summary>
		/// 市场代码
		/// </summary>
		public string MarketID
		{
			get
			{
				return marketId;
			}
			set
			{
				marketId = value;
			}
		}

		/// <summary>
		/// 证券代码
		/// </summary>
		public string StockCode
		{
			get
			{
				return stockCode;
			}
			set
			{
				stockCode = value;
			}
		}

		/// <summary>
		/// 是否为新股：1=是 0=否
		/// </summary>
		public string AllotStatus
		{
			get
			{
				return allotStatus;
			}
			set
			{
				allotStatus = value;
			}
		}

		/// <summary>
		/// 股数
		/// </summary>
		public decimal Amount
		{
			get
			{
				return amount;
			}
			set
			{
				amount = value;
			}
		}
	}
}
