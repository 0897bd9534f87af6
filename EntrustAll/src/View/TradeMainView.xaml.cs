/*
 * Declares ResetHotKeyDelegate, a parameterless delegate type that returns a bool.
 */
using System.Windows;
using System.Windows.Controls;
using HSUCF.WPF.Controls;
using COM.Model;
using EntrustAll.ViewModel;
using COM.Layout;
namespace EntrustAll.View
{
    public delegate bool ResetHotKeyDelegate();


}
