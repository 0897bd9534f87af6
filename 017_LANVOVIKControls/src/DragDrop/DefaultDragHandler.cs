using System;
using System.Windows;

namespace LANVOVIK.Controls.DragDrop
{
    public class DefaultDragHandler : IDragSource
    {
        public virtual void StartDrag(IDragInfo dragInfo)
        {
        }

        public virtual bool CanStartDrag(IDragInfo dragInfo)
        {
            // Every drag may start unless a subclass overrides this.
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
            // Returns false for every exception; subclasses override it to return true.
            return false;
        }
    }
}
