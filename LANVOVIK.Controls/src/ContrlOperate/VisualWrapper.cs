/*
 * Puts a single visual into the element tree: setting Child detaches the old visual and attaches
 * the new one, and the two overrides report it to WPF so it is rendered.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace LANVOVIK.Controls.ContrlOperate
{
    /// <summary>
    /// Shows one visual (the login window's progress bar, which runs on its own thread behind a HostVisual).
    /// </summary>
    [ContentProperty("Child")]
    public class VisualWrapper : FrameworkElement
    {
        private Visual child;

        public Visual Child
        {
            get { return child; }
            set
            {
                // The old visual is detached first, so the element never holds more than the one
                // child it reports.
                if (child != null)
                    RemoveVisualChild(child);
                child = value;
                if (child != null)
                    AddVisualChild(child);
            }
        }

        protected override int VisualChildrenCount
        {
            get { return child == null ? 0 : 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            // Only index 0 is valid, and only while a child is set, matching the count of 0 or 1.
            if (child == null || index != 0)
                throw new ArgumentOutOfRangeException("index");
            return child;
        }
    }
}
