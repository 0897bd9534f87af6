/*
 * Checks LayoutOperation's fallback list and the static HistoryMenuAction history. The fallback
 * list keeps nine entries, and adding plugin 1000 leaves that entry alone. Deleting an entry steps
 * back past the current plugin's entries. The history moves back and forward within a limit, and a
 * new entry after a step back drops the forward entries.
 */
using System.Linq;
using COM.Layout;
using Xunit;

namespace LANVOVIK.Tests
{
    public class LayoutTests
    {
        [Fact]
        public void FallbackListKeepsNineItemsAndQuoteScreenResets()
        {
            var layout = new LayoutOperation();
            for (int plugin = 1; plugin <= 12; plugin++)
                layout.AddFallbackItem(plugin, 0);
            Assert.Equal(9, layout.fallbacks.Count);
            Assert.Equal(1, layout.fallbacks[0].PluginId);
            Assert.Equal(12, layout.fallbacks.Last().PluginId);

            layout.AddFallbackItem(1000, 0);
            Assert.Single(layout.fallbacks);
        }

        [Fact]
        public void DeleteFallbackItemStepsBackToTheLastOtherPlugin()
        {
            var layout = new LayoutOperation();
            layout.AddFallbackItem(1000, 0);
            layout.AddFallbackItem(1001, 0);
            layout.AddFallbackItem(1003, (int)LayoutOperation.PANELTYPE.KLine);
            layout.AddFallbackItem(1003, (int)LayoutOperation.PANELTYPE.TimeChart);
            // Four adds leave three entries, so the second plugin-1003 add with another panel does
            // not add a fourth.
            Assert.Equal(3, layout.fallbacks.Count);
            layout.CurPluginId = 1003;
            layout.CurPanelId = (int)LayoutOperation.PANELTYPE.TimeChart;

            // The first delete leaves 1003 for 1001 and returns true. The second reaches 1000 but
            // returns false.
            Assert.True(layout.DeleteFallbackItem());
            Assert.Equal(1001, layout.CurPluginId);
            Assert.False(layout.DeleteFallbackItem());
            Assert.Equal(1000, layout.CurPluginId);
        }

        [Fact]
        public void HistoryMenuBackGoAndLimit()
        {
            for (int id = 1; id <= 12; id++)
                HistoryMenuAction.Add(new HistoryMenu("m" + id, id));
            Assert.Equal(12, HistoryMenuAction.CurrentHistory.MenuID);
            // Nine Backs from menu 12 stop at menu 3 with IsBack false, so menus 1 and 2 are no
            // longer kept.
            for (int i = 0; i < 9; i++)
                HistoryMenuAction.Back();
            Assert.Equal(3, HistoryMenuAction.CurrentHistory.MenuID);
            Assert.False(HistoryMenuAction.IsBack);

            HistoryMenuAction.Go();
            Assert.Equal(4, HistoryMenuAction.CurrentHistory.MenuID);
            // Adding after a Go leaves nothing to go forward to, and Back then returns to menu 4.
            HistoryMenuAction.Add(new HistoryMenu("n", 50));
            Assert.False(HistoryMenuAction.IsGo);
            HistoryMenuAction.Back();
            Assert.Equal(4, HistoryMenuAction.CurrentHistory.MenuID);
        }
    }
}
