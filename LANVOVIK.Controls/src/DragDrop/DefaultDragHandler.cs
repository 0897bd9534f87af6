/*
 * Default drag source: it packs the source items into the drag payload, offers copy or move, runs
 * the system drag loop from the visual source and passes the outcome to an overridable hook. The
 * other members are virtual defaults for subclasses: they allow every drag, return false for every
 * exception and do nothing otherwise.
 */
using System;
using System.Linq;
using System.Windows;

namespace LANVOVIK.Controls.DragDrop
{
    public class DefaultDragHandler : IDragSource
    {
        public virtual void StartDrag(IDragInfo dragInfo)
        {
            // One item is dragged as itself, several as a list; the items may be copied or moved.
            var items = dragInfo.SourceItems.Cast<object>().ToList();
            // With nothing selected no drag starts, so no data or effects are set.
            if (items.Count == 0)
                return;
            dragInfo.Data = items.Count == 1 ? items[0] : items;
            dragInfo.Effects = DragDropEffects.Copy | DragDropEffects.Move;
            // Without a visual source the payload is prepared but no system drag is run.
            if (dragInfo.VisualSource != null)
            {
                // DoDragDrop blocks until the drag ends and returns the effect the target
                // performed, or None when cancelled.
                DragDropEffects result = System.Windows.DragDrop.DoDragDrop(dragInfo.VisualSource, dragInfo.Data, dragInfo.Effects);
                DragDropOperationFinished(result, dragInfo);
            }
        }

        public virtual bool CanStartDrag(IDragInfo dragInfo)
        {
            return true;
        }

        public virtual void Dropped(IDropInfo dropInfo)
        {
        }

        public virtual void DragDropOperationFinished(DragDropEffects operationResult, IDragInfo dragInfo)
        {
        }

        public virtual void DragCancelled()
        {
        }

        public virtual bool TryCatchOccurredException(Exception exception)
        {
            return false;
        }
    }
}
