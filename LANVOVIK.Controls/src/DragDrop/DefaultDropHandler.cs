/*
 * Default drop target. DragOver asks CanAcceptData whether the payload may land and, if so, sets
 * Copy or Move through ShouldCopyData. Drop reads that effect. It shifts the insert index around a
 * new-item placeholder, clones items on copy or removes them from the source on move, inserts them
 * into the target IList and then selects them. ExtractData turns the payload into a sequence, and
 * TestCompatibleTypes matches its common item type against the target's IEnumerable<T> element
 * types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace LANVOVIK.Controls.DragDrop
{
    public class DefaultDropHandler : IDropTarget
    {
        /// <summary>
        /// Checks if the data object from dropInfo can be dropped onto the drop target of 
        /// dropInfo. 
        /// This method checks if the type of the data object is compatible with the type 
        /// of the drop target.
        /// </summary>
        /// <param name="dropInfo">Encapsulates information about the started drag operation.</param>
        public static bool CanAcceptData(IDropInfo dropInfo)
        {
            // Without drag info there is no source to compare against, so the drop is refused.
            if (dropInfo == null || dropInfo.DragInfo == null)
            {
                return false;
            }
            if (!dropInfo.IsSameDragDropContextAsSource)
            {
                return false;
            }

            // A drop on the centre of a tree node makes the items its children, so a node may not
            // be dropped onto itself.
            var isTreeViewItem = (dropInfo.InsertPosition & RelativeInsertPosition.TargetItemCenter) != 0
                && dropInfo.VisualTargetItem is TreeViewItem;
            if (isTreeViewItem && dropInfo.VisualTargetItem == dropInfo.DragInfo.VisualSourceItem)
            {
                return false;
            }

            // When items are reordered within one collection, the type check is skipped because
            // the items already came from it; the collection only needs to be an IList that Drop
            // can insert into.
            if (dropInfo.DragInfo.SourceCollection == dropInfo.TargetCollection)
            {
                return dropInfo.TargetCollection is IList;
            }
            if (dropInfo.TargetCollection == null)
            {
                return false;
            }
            if (!TestCompatibleTypes(dropInfo.TargetCollection, dropInfo.Data))
            {
                return false;
            }
            // This stops an item being dropped into one of its own descendants, such as a tree
            // node into its child, which would detach the subtree.
            return !IsChildOf(dropInfo.VisualTargetItem, dropInfo.DragInfo.VisualSourceItem);
        }

        /// <summary>
        /// Extracts the data which is dropped.
        /// If multiple items are dragged they are returned all together.
        /// </summary>
        /// <param name="data">The data object which was set in StartDrag().</param>
        public static IEnumerable ExtractData(object data)
        {
            // A string is an IEnumerable of chars, so it is kept whole: "abc" gives one item, not
            // three.
            if (data is IEnumerable && !(data is string))
            {
                return (IEnumerable)data;
            }
            return Enumerable.Repeat(data, 1);
        }

        /// <summary>
        /// Selects the dropped items in the visual target and optionally focuses it.
        /// </summary>
        /// <param name="dropInfo">Encapsulates information about the started drag operation.</param>
        /// <param name="items">All items which should be selected.</param>
        /// <param name="applyTemplate">Applies the template of the containers of the dropped items.
        /// </param>
        /// <param name="focusVisualTarget">Moves the keyboard focus to the visual target.</param>
        public static void SelectDroppedItems(IDropInfo dropInfo, IEnumerable items,
            bool applyTemplate = true, bool focusVisualTarget = true)
        {
            if (dropInfo == null || items == null)
            {
                return;
            }
            var itemsControl = dropInfo.VisualTarget as ItemsControl;
            if (itemsControl == null)
            {
                return;
            }

            var listBox = itemsControl as ListBox;
            var selector = itemsControl as Selector;
            var first = true;
            foreach (var item in items)
            {
                if (applyTemplate)
                {
                    // ContainerFromItem gives null for items whose container has not been
                    // generated (for example when virtualized), and those are skipped.
                    var container = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                    if (container != null)
                    {
                        container.ApplyTemplate();
                    }
                }

                // A multi-select ListBox clears the old selection on the first item and then gets
                // every dropped item; any other Selector selects only the first.
                if (listBox != null && listBox.SelectionMode != SelectionMode.Single)
                {
                    if (first)
                    {
                        listBox.SelectedItems.Clear();
                    }
                    listBox.SelectedItems.Add(item);
                }
                else if (selector != null && first)
                {
                    selector.SelectedItem = item;
                }
                first = false;
            }

            if (focusVisualTarget && itemsControl.Focusable)
            {
                itemsControl.Focus();
            }
        }

        /// <summary>
        /// Returns true if Ctrl is pressed and false if Shift is pressed. 
        /// Otherwise returns true when source and target collection differ.
        /// </summary>
        /// <param name="dropInfo">Encapsulates information about the started drag operation.</param>
        public static bool ShouldCopyData(IDropInfo dropInfo)
        {
            if (dropInfo == null)
            {
                return false;
            }
            // Ctrl is tested before Shift, so when both are held the items are copied.
            if ((dropInfo.KeyStates & DragDropKeyStates.ControlKey) != 0)
            {
                return true;
            }
            if ((dropInfo.KeyStates & DragDropKeyStates.ShiftKey) != 0)
            {
                return false;
            }
            // With no modifier, items are copied between different collections and moved within
            // one, by reference comparison.
            bool shouldCopy = dropInfo.DragInfo != null && dropInfo.DragInfo.SourceCollection != dropInfo.TargetCollection;
            return shouldCopy;
        }

        public virtual void DragOver(IDropInfo dropInfo)
        {
            // If the data is not accepted, Effects is left as it was.
            if (CanAcceptData(dropInfo))
            {
                dropInfo.Effects = ShouldCopyData(dropInfo) ?
                    DragDropEffects.Copy : DragDropEffects.Move;
            }
        }

        public virtual void Drop(IDropInfo dropInfo)
        {
            if (dropInfo == null || dropInfo.DragInfo == null)
            {
                return;
            }

            var insertIndex = dropInfo.InsertIndex;
            var itemsControl = dropInfo.VisualTarget as ItemsControl;
            if (itemsControl != null)
            {
                var editableItems = itemsControl.Items as IEditableCollectionView;
                if (editableItems != null)
                {
                    var placeholderPosition = editableItems.NewItemPlaceholderPosition;
                    // When the placeholder row is first, index 0 becomes 1 so items land after it.
                    // When it is last, Items.Count includes it: with 5 items plus the placeholder,
                    // Count is 6, and a drop at 6 becomes 5, before the placeholder.
                    if (placeholderPosition == NewItemPlaceholderPosition.AtBeginning && insertIndex == 0)
                    {
                        insertIndex++;
                    }
                    else if (placeholderPosition == NewItemPlaceholderPosition.AtEnd && insertIndex == itemsControl.Items.Count)
                    {
                        insertIndex--;
                    }
                }
            }

            // A target that is not an IList cannot take insertions, so nothing happens.
            var destinationList = dropInfo.TargetCollection as IList;
            if (destinationList == null)
            {
                return;
            }

            // The payload is made into a list so it can be enumerated several times and replaced
            // by clones.
            var data = ExtractData(dropInfo.Data).Cast<object>().ToList();
            if (dropInfo.Effects == DragDropEffects.Copy)
            {
                // Items that are not ICloneable are inserted as the same references, so copies
                // share them with the source.
                data = data.Select(o => o is ICloneable ? ((ICloneable)o).Clone() : o).ToList();
            }
            else if (dropInfo.Effects == DragDropEffects.Move)
            {
                var sourceList = dropInfo.DragInfo.SourceCollection as IList;
                if (sourceList != null)
                {
                    foreach (var o in data)
                    {
                        // IndexOf finds items by Equals. Items are removed before insertion. For a
                        // move within the same list: in [A,B,C,D], moving A to insertIndex 3
                        // removes A from index 0, below 3, so insertIndex becomes 2 and the result
                        // is [B,C,A,D].
                        var index = sourceList.IndexOf(o);
                        if (index != -1)
                        {
                            sourceList.RemoveAt(index);
                            if (ReferenceEquals(sourceList, destinationList) && index < insertIndex)
                            {
                                insertIndex--;
                            }
                        }
                    }
                }
            }

            foreach (object o in data)
            {
                // A negative index appends. An index past the end, which removals can cause, is
                // clamped to Count. The post-increment keeps several dropped items in their
                // dragged order.
                if (insertIndex >= 0)
                {
                    if (insertIndex > destinationList.Count)
                    {
                        insertIndex = destinationList.Count;
                    }
                    destinationList.Insert(insertIndex++, o);
                }
                else
                {
                    destinationList.Add(o);
                }
            }

            // The selected items are the ones inserted, which on copy are the clones.
            SelectDroppedItems(dropInfo, data);
        }

        /// <summary>
        /// Checks if targetItem is Child of sourceItem
        /// </summary>
        protected static bool IsChildOf(UIElement targetItem, UIElement sourceItem)
        {
            if (targetItem == null || sourceItem == null)
            {
                return false;
            }
            // This walks up the visual tree from the target; reaching the root without meeting the
            // source means the target is not inside it.
            DependencyObject parent = VisualTreeHelper.GetParent(targetItem);
            while (parent != null)
            {
                if (parent == sourceItem)
                {
                    return true;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return false;
        }

        protected static bool TestCompatibleTypes(IEnumerable target, object data)
        {
            if (target == null)
            {
                return false;
            }

            // This collects T from each IEnumerable<T> the target implements:
            // ObservableCollection<Dog> yields Dog. A non-generic ArrayList yields none and is
            // accepted only as an IList.
            TypeFilter filter = (t, o) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>);
            var enumerableTypes = target.GetType().FindInterfaces(filter, null)
                .Select(i => i.GetGenericArguments()[0]).ToList();
            if (enumerableTypes.Count == 0)
            {
                return target is IList;
            }

            Type dataType = null;
            // Null items are ignored. The common type widens through BaseType until it covers each
            // item: Dog then Cat climbs from Dog to a shared base such as Animal. The loop ends at
            // object at the latest, because object is assignable from every type.
            foreach (var item in ExtractData(data))
            {
                if (item == null)
                {
                    continue;
                }
                var itemType = item.GetType();
                if (dataType == null)
                {
                    dataType = itemType;
                }
                else
                {
                    while (!dataType.IsAssignableFrom(itemType))
                    {
                        dataType = dataType.BaseType;
                    }
                }
            }
            // A payload that is empty or only nulls has no type to test, so it is refused.
            if (dataType == null)
            {
                return false;
            }
            return enumerableTypes.Any(t => t.IsAssignableFrom(dataType));
        }
    }
}
