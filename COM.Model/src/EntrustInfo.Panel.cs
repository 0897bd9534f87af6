namespace COM.Model
{
    /// <summary>
    /// A level as the quote panel (LANVOVIK.Controls.QuotePanelViewModel) shows it: its title (买1 ... 卖1 ...),
    /// side tag (2 buy, 3 sell), price, amount and count as text ("--" when empty), and its shares of the side.
    /// </summary>
    public partial class EntrustInfo
    {
        private int _tag;
        public int Tag { get => _tag; set => Set(ref _tag, value); }

        private string _title;
        public string Title { get => _title; set => Set(ref _title, value); }

        private string _limitPirce;
        public string LimitPirce { get => _limitPirce; set => Set(ref _limitPirce, value); }

        private string _amount;
        public string Amount { get => _amount; set => Set(ref _amount, value); }

        private string _count;
        public string Count { get => _count; set => Set(ref _count, value); }

        private decimal _proportionAmount;
        public decimal ProportionAmount { get => _proportionAmount; set => Set(ref _proportionAmount, value); }

        private decimal _proportionCount;
        public decimal ProportionCount { get => _proportionCount; set => Set(ref _proportionCount, value); }
    }
}
