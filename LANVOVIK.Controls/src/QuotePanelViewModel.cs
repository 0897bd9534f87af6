/*
 * Keeps one shared view model for a quote panel: five buy rows and five sell rows of price, amount
 * and count, plus the last price, the volume and the transaction lists. SubScribeStockList and
 * UnSubScribeStockList add or drop spot subscriptions for one stock plus every entry of
 * SortStockList. Each tick comes back through SpotCallback or UpdateData into LevelOneTick, which
 * sets LastPx and BusinessAmount before handing the data to the row-filling overload. A stock
 * change unsubscribes the old set before loading the new stock, and the gear methods move a row
 * between the buy and sell sides on the UI thread.
 */
using COM.Interface;
using COM.Model;
using Alnonex.Framework.H5Common;
using Alnonex.Framework.H5SDK;
using Alnonex.Service.H5Sdk;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace LANVOVIK.Controls
{
  public partial class QuotePanelViewModel : ViewModelBase, RegistEventIF
  {
    public Dictionary<string, string> IndexStocks;
    private List<SpotSecu> SpotsecuList;
    /// <summary>
    /// Set from LANVOVIKConfig.FivePostionCount when RegistEvent runs; it is zero until then.
    /// </summary>
    private int Gear;
    private static QuotePanelViewModel _Instance;
    public int longTickCount;
    private Stock unSubScribeStock;
    private object updatehandle;
    private bool isInitialStockData;
    private int initialLevel;
    /// <summary>
    /// Lock for the Instance getter; the static constructor creates it before it creates the
    /// instance.
    /// </summary>
    private static object asyncLock;
    private string preDataTimeStamp;

    /// <summary>
    /// The static constructor already creates the instance, so the locked branch runs only if
    /// _Instance is null again when read.
    /// </summary>
    public static QuotePanelViewModel Instance
    {
      get
      {
        if (null == QuotePanelViewModel._Instance)
        {
          object asyncLock = QuotePanelViewModel.asyncLock;
          Monitor.Enter(asyncLock);
          if (null == QuotePanelViewModel._Instance)
            QuotePanelViewModel._Instance = new QuotePanelViewModel();
          Monitor.Exit(asyncLock);
        }
        return QuotePanelViewModel._Instance;
      }
    }

    public ObservableCollection<string> IndexTabItemList { get; set; }

    public CCERStock CurStock { get; set; }

    public ObservableCollection<CCERStock> SortStockList { get; set; }

    public ObservableCollection<TransactionInfo> LongTransactions { get; set; }

    public ObservableCollection<TransactionInfo> AllTransactions { get; set; }

    public Decimal BusinessAmount { get; set; }

    public Decimal LastPx { get; set; }

    public ObservableCollection<EntrustInfo> BuyList { get; set; }

    public ObservableCollection<EntrustInfo> SellList { get; set; }

    public ObservableCollection<EntrustInfo> BuySourceList { get; set; }

    public ObservableCollection<EntrustInfo> SellSourceList { get; set; }

    public bool FieldShow { get; set; }

    static QuotePanelViewModel()
    {
      QuotePanelViewModel.asyncLock = new object();
      if (null == QuotePanelViewModel._Instance)
        QuotePanelViewModel._Instance = new QuotePanelViewModel();
    }

    public QuotePanelViewModel()
    {
      QuoteService.OnConnectFail += H5_OnConnectFail;
      this.unSubScribeStock = new Stock();
      this.updatehandle = new object();
      this.BuyList = new ObservableCollection<EntrustInfo>();
      this.SellList = new ObservableCollection<EntrustInfo>();
      this.BuySourceList = new ObservableCollection<EntrustInfo>();
      this.SellSourceList = new ObservableCollection<EntrustInfo>();
      this.SortStockList = new ObservableCollection<CCERStock>();
      this.InitSellBuyList(this.BuyList, 2);
      this.InitSellBuyList(this.SellList, 3);
    }

    private void H5_OnConnectFail(object sender, EventArgs e)
    {
      // After one failure the handler stays off, since only the constructor attaches it.
      QuoteService.OnConnectFail -= H5_OnConnectFail;
    }

    /// <summary>
    /// Unsubscribing comes first, so the old stock's feed is dropped before the new one is loaded;
    /// a sender that is not a CCERStock is passed on as null.
    /// </summary>
    private void QuoteStockChangeEvent(object sender, EventArgs e)
    {
      this.UnSubScribeStockList();
      this.InitialStockData(sender as CCERStock);
    }

    private void ClearFiveData(ObservableCollection<EntrustInfo> fiveData)
    {
      foreach (EntrustInfo entrustInfo in fiveData)
      {
        entrustInfo.LimitPirce = "--";
        entrustInfo.Amount = "--";
        entrustInfo.Count = "--";
      }
    }

    /// <summary>
    /// Puts "--" into every row of both sides, which is what ClearFiveData does for one list.
    /// </summary>
    public void UpdateQuotepanel()
    {
      foreach (EntrustInfo entrustInfo in this.SellList)
      {
        entrustInfo.LimitPirce = "--";
        entrustInfo.Amount = "--";
        entrustInfo.Count = "--";
      }
      foreach (EntrustInfo entrustInfo in this.BuyList)
      {
        entrustInfo.LimitPirce = "--";
        entrustInfo.Amount = "--";
        entrustInfo.Count = "--";
      }
    }

    private void InitSellBuyList(ObservableCollection<EntrustInfo> entrustInfoList, int tag)
    {
      // Rows are appended, so a second call on the same list gives ten rows. Tag 3 is the sell side.
      for (int index = 0; index < 5; ++index)
      {
        // Titles number the rows from 1, so the loop gives "1" to "5" after the side prefix.
        entrustInfoList.Add(new EntrustInfo() { Tag = tag, Title = (tag == 3 ? "卖" : "买") + (index + 1), LimitPirce = "--", Amount = "--", Count = "--"
        });
      }
    }

    /// <summary>
    /// Sets AmountDiff back to zero on every row of the given list.
    /// </summary>
    private void ClearAmountDiff(ObservableCollection<EntrustInfo> FiveInfos)
    {
      foreach (EntrustInfo fiveInfo in FiveInfos)
        fiveInfo.AmountDiff = 0;
    }

    public void UpdateData(SpotData data, bool isHistory)
    {
      // History ticks run on the caller's thread, while live ticks go through the UI thread.
      if (isHistory)
        this.LevelOneTick(data, isHistory);
      else
        DispatchService.Invoke((Action) (() => this.LevelOneTick(data, isHistory)));
    }

    private void LevelOneTick(SpotData data, bool isHistory)
    {
      // Price and volume are set before the rows are rebuilt from the same tick.
      Decimal num1 = data.last;
      this.LastPx = num1;
      this.BusinessAmount = data.vol;
      this.InitSellBuyList(data);
    }

    /// <summary>
    /// Calls LevelOneTick directly, not through DispatchService, and catches any exception from a
    /// tick so that it does not leave the callback.
    /// </summary>
    private void SpotCallback(SpotData data)
    {
      try
      {
        this.LevelOneTick(data, false);
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// d is the change in bid price and num is the current price minus the previous offer. Traces:
    /// d=0.01, num=0 gives 1; d=0, num=0.02 gives 2, since d&lt;=0; d=0.01, num=0.02 passes every
    /// test and gives 5.
    /// </summary>
    private int SetFlag(Decimal curr_px, Decimal prev_bidpx, Decimal prev_offerpx, Decimal curr_bidpx)
    {
      Decimal d = curr_bidpx - prev_bidpx;
      Decimal num = curr_px - prev_offerpx;
      if (d != 0M && num == 0M)
        return 1;
      if (d <= 0M || num < 0M)
        return 2;
      if (d < 0M || num <= 0M)
        return 3;
      return d < 0M || num < 0M ? 4 : 5;
    }

    /// <summary>
    /// Keeps the newest item at index 0. With tickcount 3 and three items, index 2 is removed and
    /// the new one is inserted at the front, so the count stays 3. tickcount must be at least 1, or
    /// RemoveAt(-1) throws.
    /// </summary>
    public void InsertTransaction(TransactionInfo tran, ObservableCollection<TransactionInfo> tarTransactions, int tickcount)
    {
      if (tarTransactions.Count >= tickcount)
        tarTransactions.RemoveAt(tickcount - 1);
      tarTransactions.Insert(0, tran);
    }

    public void SubScribeStockList(List<Stock> substocks)
    {
      // Only the first given stock is subscribed; the rest of substocks is ignored.
      Stock stock = substocks.FirstOrDefault<Stock>();
      if (0 != this.BuySourceList.Count)
        this.ClearFiveData(this.BuyList);
      if (0 != this.SellSourceList.Count)
        this.ClearFiveData(this.SellList);
      // CCERStock entries join the Stock list, so every sorted stock gets the same SpotCallback as
      // the first one.
      foreach (Stock subStock in new List<Stock> { stock }.Concat(this.SortStockList))
        H5Sdk.Instance.SpotUtil.SubStockBatch(subStock.ProdCode, MarketNo(subStock), this.SpotCallback);
    }

    public void UnSubScribeStockList()
    {
      // CurStock is remembered only while SortStockList has entries. Otherwise the last remembered
      // stock is unsubscribed again, which at first is the empty Stock from the constructor (no code,
      // so nothing to unsubscribe).
      if (this.SortStockList.Count > 0)
        this.unSubScribeStock = this.CurStock;
      // Entries with no ProdCode are skipped, which covers the empty Stock built in the
      // constructor.
      foreach (Stock subStock in new List<Stock> { this.unSubScribeStock }.Concat(this.SortStockList))
        if (subStock.ProdCode != null)
          H5Sdk.Instance.SpotUtil.UnSubStockBatch(subStock.ProdCode, MarketNo(subStock));
    }

    public void RegistEvent()
    {
      this.Gear = LANVOVIKConfig.FivePostionCount;
    }

    public void CancelEvent()
    {
    }

    private void SetGearByMenu()
    {
    }

    private void SetSellGearByMenu()
    {
      DispatchService.Invoke((Action) (() =>
      {
        // Goes on only when the two source lists hold 13 or more rows in all.
        if (this.BuySourceList.Count + this.SellSourceList.Count < 13)
          return;
        // Copies sell row 5 into position 4 of BuySourceList with sell tag 3. The title number is
        // the list's count before the insert, because the initializer is evaluated first.
        this.BuySourceList.Insert(4, new EntrustInfo()
        {
          Amount = this.SellList[4].Amount,
          AmountDiff = this.SellList[4].AmountDiff,
          Count = this.SellList[4].Count,
          LimitPirce = this.SellList[4].LimitPirce,
          Tag = 3,
          Title = "卖" + this.BuySourceList.Count.ToString()
        });
        // After the copy, the row is removed from SellList and the proportions of the fifth buy
        // row are zeroed.
        this.SellList.RemoveAt(4);
        EntrustInfo entrustInfo = this.BuyList[4];
        Decimal num = 0M;
        this.BuyList[4].ProportionAmount = num;
        entrustInfo.ProportionCount = num;
      }));
    }

    private void SetBuyGearByMenu()
    {
      DispatchService.Invoke((Action) (() =>
      {
        if (this.BuySourceList.Count + this.SellSourceList.Count < 13)
          return;
        // Puts a copy of the top buy row at the head of SellList, keeping buy tag 2, with a title
        // numbered by SellList's count before the insert.
        this.SellList.Insert(0, new EntrustInfo()
        {
          Amount = this.BuyList[0].Amount,
          AmountDiff = this.BuyList[0].AmountDiff,
          Count = this.BuyList[0].Count,
          LimitPirce = this.BuyList[0].LimitPirce,
          Tag = 2,
          Title = "买" + this.SellList.Count.ToString()
        });
        this.BuyList.RemoveAt(0);
        // After RemoveAt(0) this is the former second buy row, so BuyList needs at least two rows
        // here.
        EntrustInfo entrustInfo = this.BuyList[0];
        Decimal num = 0M;
        this.BuyList[0].ProportionAmount = num;
        entrustInfo.ProportionCount = num;
      }));
    }

    /// <summary>
    /// Copies only price and amount; Count, AmountDiff and the proportions of the target stay as
    /// they were.
    /// </summary>
    private void copyEntrustInfo(EntrustInfo tarEntrustInfo, EntrustInfo sourceEntrustInfo)
    {
      tarEntrustInfo.LimitPirce = sourceEntrustInfo.LimitPirce;
      tarEntrustInfo.Amount = sourceEntrustInfo.Amount;
    }
  }
}
