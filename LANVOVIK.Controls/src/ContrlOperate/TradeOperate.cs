using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LANVOVIK.Controls.Dialog.View;
using LANVOVIK.Controls.Rules;

namespace LANVOVIK.Controls.ContrlOperate
{
    /// <summary>The entry pages' code box: a letter or digit typed in it opens the keyboard wizard below it.</summary>
    public static class TradeOperate
    {
        /// <summary>
        /// The goods chosen in the wizard becomes the quote screen's goods (Database.QuoteStock) and callback then
        /// takes it (the page's view model reads its code). flag is the wizard's business (KeyboardWizard).
        /// </summary>
        public static void ShowKeyboardWizard(TextBox box, Key key, Action callback, string text, int flag)
        {
            if (!(key >= Key.A && key <= Key.Z) && !LegalInputHelper.IsNumberKey(key))
            {
                return;
            }
            Point point = box.PointToScreen(new Point(0, box.ActualHeight));
            KeyboardWizard wizard = new KeyboardWizard(flag, callback)
            {
                WindowStartupLocation = WindowStartupLocation.Manual,
                Left = point.X,
                Top = point.Y
            };
            wizard.Show();
        }
    }
}
