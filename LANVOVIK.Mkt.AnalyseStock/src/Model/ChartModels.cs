using System.Windows;
using HSUCF.WPF.Core;

namespace LANVOVIK.Mkt.AnalyseStock.Model
{
    /// <summary>An item of the period and price-adjustment menus; the first item of each is its caption.</summary>
    public class PeriodModel
    {
        public PeriodModel(string header)
        {
            Header = header;
        }

        public PeriodModel(string header, string name, bool isChecked, RelayCommand command)
        {
            Header = header;
            Name = name;
            IsChecked = isChecked;
            Command = command;
        }

        public string Header { get; set; }
        public string Name { get; set; }
        public bool IsChecked { get; set; }
        public RelayCommand Command { get; set; }
        public Visibility Visibility { get; set; } = Visibility.Visible;
    }

    /// <summary>Price adjustment of the K-line: none, forward, backward.</summary>
    public enum MulteType
    {
        MET_Di,
        MET_Qj,
        MET_He
    }

    /// <summary>The codes of the layout and adjustment menu items.</summary>
    public enum MulteTypeID
    {
        PIC_ONE,
        PIC_TWO,
        PIC_FOUR,
        PIC_SIX,
        MulteTypeDiEx,
        MulteTypeForwardEx,
        MulteTypeBackWardEx
    }

    /// <summary>How many charts the analysis area shows.</summary>
    public enum PICTURE_COUNT
    {
        ONE_PIC,
        TWO_PIC_UD,
        FOUR_PIC,
        SIX_PIC
    }
}
