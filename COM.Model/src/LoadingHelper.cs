namespace COM.Model
{
    /// <summary>
    /// The program-wide busy state: set while an order is being sent, read by the main window.
    /// </summary>
    public static partial class LoadingHelper
    {
        private static bool isBusy;

        /// <summary>A change is told to BusyChanged (the main window's wait ring).</summary>
        public static bool IsBusy
        {
            get { return isBusy; }
            set
            {
                bool changed = isBusy != value;
                isBusy = value;
                if (changed)
                {
                    BusyChanged?.Invoke(value);
                }
            }
        }

        public static event System.Action<bool> BusyChanged;
    }
}
