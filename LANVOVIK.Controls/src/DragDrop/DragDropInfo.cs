using System;
using System.Collections;
using System.Windows;

namespace LANVOVIK.Controls.DragDrop
{
    /// <summary>
    /// Where a dragged item goes relative to the item under the mouse.
    /// </summary>
    [Flags]
    public enum RelativeInsertPosition
    {
        None = 0,
        BeforeTargetItem = 1,
        AfterTargetItem = 2,
        TargetItemCenter = 4
    }

    /// <summary>
    /// A drag that starts: the source control, its collection and the items picked; the handler sets Data and Effects.
    /// </summary>
    public interface IDragInfo
    {
        UIElement VisualSource { get; }
        UIElement VisualSourceItem { get; }
        IEnumerable SourceCollection { get; }
        IEnumerable SourceItems { get; }
        object Data { get; set; }
        DragDropEffects Effects { get; set; }
    }

    /// <summary>
    /// A drag over or onto a target: the target control, the item under the mouse, the target collection and the
    /// insert point; the handler sets Effects.
    /// </summary>
    public interface IDropInfo
    {
        IDragInfo DragInfo { get; }
        object Data { get; }
        UIElement VisualTarget { get; }
        UIElement VisualTargetItem { get; }
        IEnumerable TargetCollection { get; }
        int InsertIndex { get; }
        RelativeInsertPosition InsertPosition { get; }
        DragDropKeyStates KeyStates { get; }
        bool IsSameDragDropContextAsSource { get; }
        DragDropEffects Effects { get; set; }
    }

    /// <summary>
    /// The side a drag starts from.
    /// </summary>
    public interface IDragSource
    {
        void StartDrag(IDragInfo dragInfo);
        bool CanStartDrag(IDragInfo dragInfo);
        void Dropped(IDropInfo dropInfo);
        void DragDropOperationFinished(DragDropEffects operationResult, IDragInfo dragInfo);
        void DragCancelled();
        bool TryCatchOccurredException(Exception exception);
    }

    /// <summary>
    /// The side a drag ends on.
    /// </summary>
    public interface IDropTarget
    {
        void DragOver(IDropInfo dropInfo);
        void Drop(IDropInfo dropInfo);
    }
}
