using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace LANVOVIK.Controls.Util
{
    /// <summary>
    /// The "no data" text over a grid that shows no rows: one per grid, laid over the grid in the
    /// cell of its parent Grid, made on first use.
    /// </summary>
    public static class GridViewHelper
    {
        private static readonly ConditionalWeakTable<DataGrid, TextBlock> marks = new ConditionalWeakTable<DataGrid, TextBlock>();

        public static TextBlock GetWelcomeControl(DataGrid grid)
        {
            return marks.GetValue(grid, g =>
            {
                TextBlock mark = new TextBlock { Text = "暂无数据", IsHitTestVisible = false, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
                Grid.SetRow(mark, Grid.GetRow(g));
                Grid.SetColumn(mark, Grid.GetColumn(g));
                (g.Parent as Panel)?.Children.Add(mark);
                return mark;
            });
        }
    }

    /// <summary>Holds when some item of the list has a non-empty value in the property.</summary>
    public class PropertyRule
    {
        private readonly IEnumerable items;
        private readonly string property;

        public PropertyRule(IEnumerable items, string property)
        {
            this.items = items;
            this.property = property;
        }

        public bool Check()
        {
            return items != null && items.Cast<object>().Any(item => !string.IsNullOrEmpty(item?.GetType().GetProperty(property)?.GetValue(item) as string));
        }
    }

    /// <summary>Shows the watermark while its Source rule does not hold, hides it otherwise.</summary>
    public class WatermarkRule
    {
        private readonly UIElement mark;

        public WatermarkRule(UIElement mark)
        {
            this.mark = mark;
        }

        public PropertyRule Source { get; set; }

        public void Check()
        {
            mark.Visibility = Source != null && Source.Check() ? Visibility.Hidden : Visibility.Visible;
        }
    }
}
