namespace COM.Model
{
    /// <summary>What a click on a quote or tick row hands to the entry form: its price or its amount.</summary>
    public enum EntrustParaType
    {
        Price,
        Amount
    }
}
