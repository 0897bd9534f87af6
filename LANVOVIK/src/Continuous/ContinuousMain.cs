using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace LANVOVIK.Continuous.Main
{
    /// <summary>
    /// The continuous-trade view of the main window's trade area (menu 11112): the trade hot keys make the trade
    /// area larger (F2 buy, F3 sell, F4 revoke) or smaller (the queries F7, F8, F9) through the main window.
    /// </summary>
    public class ContinuousMain : UserControl
    {
        public event Action Mintrade;
        public event Action MaxTrade;

        public void doHotKey(Key key)
        {
            if (key == Key.F2 || key == Key.F3 || key == Key.F4)
            {
                MaxTrade?.Invoke();
            }
            else if (key == Key.F7 || key == Key.F8 || key == Key.F9)
            {
                Mintrade?.Invoke();
            }
        }
    }
}
