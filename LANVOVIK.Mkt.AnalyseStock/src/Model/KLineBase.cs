using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Alnonex.Framework.H5Common;
using COM.Model;
using LANVOVIK.Mkt.AnalyseStock.Resource;

namespace LANVOVIK.Mkt.AnalyseStock.Model
{
    /// <summary>
    /// What the two chart view models share: the goods shown (CurrentStock), the watchlist, the
    /// chart's context menu, and the period and price adjustment the menus choose.
    /// </summary>
    public class KLineBase : DependencyObject
    {
        public delegate void InitialComplete();

        public static readonly DependencyProperty CurrentStockProperty =
            DependencyProperty.Register("CurrentStock", typeof(CCERStock), typeof(KLineBase));

        private readonly ContextMenu contextMenu = new ContextMenu();
        private Peroid peroid = Peroid.Peroid_Day;
        private MulteType multeType = MulteType.MET_Di;

        /// <summary>Raised with the period and the price adjustment when either is chosen.</summary>
        public event Action<Peroid, MulteType> ChangeCandleKLineTypeEvent;

        public CCERStock CurrentStock
        {
            get { return (CCERStock)GetValue(CurrentStockProperty); }
        }

        public ObservableCollection<CCERStock> OptionalStocks
        {
            get { return StockManager.GetInstance().OptionalViewModel.OptionalStocks; }
        }

        public ContextMenu GetContextMenu()
        {
            return contextMenu;
        }

        /// <summary>The chart's info area, which the menu items act on: this view model.</summary>
        public object GetKLineInfoArea()
        {
            return this;
        }

        public void SetKLineStock(CCERStock stock)
        {
            SetValue(CurrentStockProperty, stock);
        }

        public void RefreshStockPeroid(Peroid peroid)
        {
            this.peroid = peroid;
            ChangeCandleKLineTypeEvent?.Invoke(this.peroid, multeType);
        }

        public void RefreshStockRight(MulteType multeType)
        {
            this.multeType = multeType;
            ChangeCandleKLineTypeEvent?.Invoke(peroid, this.multeType);
        }

        /// <summary>The period of a period menu name; the day for any other name.</summary>
        public Peroid GetKLineType(string klinename)
        {
            switch (klinename)
            {
                case ApplicationConstant.MenuName_Week: return Peroid.Peroid_Week;
                case ApplicationConstant.MenuName_Month: return Peroid.Peroid_Month;
                case ApplicationConstant.MenuName_Min1: return Peroid.Peroid_Minute1;
                case ApplicationConstant.MenuName_Min5: return Peroid.Peroid_Minute5;
                case ApplicationConstant.MenuName_Min15: return Peroid.Peroid_Minute15;
                case ApplicationConstant.MenuName_Min30: return Peroid.Peroid_Minute30;
                case ApplicationConstant.MenuName_Min60: return Peroid.Peroid_Minute60;
                default: return Peroid.Peroid_Day;
            }
        }
    }

    /// <summary>The watchlist: the goods the user keeps, in the order added.</summary>
    public class StockManager
    {
        private static readonly StockManager instance = new StockManager();

        public static StockManager GetInstance()
        {
            return instance;
        }

        public OptionalViewModel OptionalViewModel { get; } = new OptionalViewModel();

        public int OptionalNum
        {
            get { return OptionalViewModel.OptionalStocks.Count; }
        }
    }

    public class OptionalViewModel
    {
        public ObservableCollection<CCERStock> OptionalStocks { get; } = new ObservableCollection<CCERStock>();

        /// <summary>False when the goods is in the list already.</summary>
        public bool AddOptionalStock(CCERStock stock)
        {
            if (stock == null || OptionalStocks.Contains(stock))
                return false;
            OptionalStocks.Add(stock);
            return true;
        }

        public bool DeleteOptionalStock(CCERStock stock)
        {
            return OptionalStocks.Remove(stock);
        }
    }

    /// <summary>The context menu's add item, acting on the info area given as its command parameter.</summary>
    public class CreateMenuItem_AddOptionalStock : MenuItem
    {
        public CreateMenuItem_AddOptionalStock()
        {
            Header = ApplicationConstant.CONST_STR_AddOptional;
        }
    }

    public class CreateMenuItem_OptionalSturts : MenuItem
    {
        public CreateMenuItem_OptionalSturts()
        {
            Header = ApplicationConstant.STR_Optional;
        }
    }

    public class CreateMenuItem_DeleteOptionalStock : MenuItem
    {
        public CreateMenuItem_DeleteOptionalStock()
        {
            Header = ApplicationConstant.CONST_STR_DeleteOptional;
        }
    }

    /// <summary>An info area (a KLineBase) enables its menu items while it shows a goods.</summary>
    public class ToIsEnabled : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as KLineBase)?.CurrentStock != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>A message of a dialog: its title and text.</summary>
    public class ErrorInfo
    {
        public ErrorInfo(string title, string message)
        {
            Title = title;
            Message = message;
        }

        public string Title { get; }
        public string Message { get; }
    }

    /// <summary>The two buttons of a dialog, their texts and what each runs.</summary>
    public class PopDialogParam
    {
        public PopDialogParam(string okText, string cancelText, Action okAction, Action cancelAction)
        {
            OkText = okText;
            CancelText = cancelText;
            OkAction = okAction;
            CancelAction = cancelAction;
        }

        public string OkText { get; }
        public string CancelText { get; }
        public Action OkAction { get; }
        public Action CancelAction { get; }
    }

    public static class PopDialog
    {
        /// <summary>Shows the message with OK and Cancel and runs the chosen button's action.</summary>
        public static MessageBoxResult CreateAndShowMultiBtnDialog(string title, ErrorInfo info, PopDialogParam param, Window owner)
        {
            MessageBoxResult result = owner == null
                ? MessageBox.Show(info.Message, title, MessageBoxButton.OKCancel)
                : MessageBox.Show(owner, info.Message, title, MessageBoxButton.OKCancel);
            (result == MessageBoxResult.OK ? param.OkAction : param.CancelAction)?.Invoke();
            return result;
        }
    }
}
