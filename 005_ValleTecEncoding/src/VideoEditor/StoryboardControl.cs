/*
 * A ListBox that reorders and removes storyboard items. It does this through routed commands
 * raised from inside an item, or through public methods that take one item or an array. Each
 * command handler walks up the visual tree from the event's original source to the enclosing
 * ListBoxItem and treats its DataContext as the item. Edits go to Items directly when ItemsSource
 * is null; otherwise they go to the bound list exposed as Storyboard. The array overloads move
 * items one at a time without scrolling, then scroll once to the caller's last array entry.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections;
using System.Collections.Generic;

namespace ValleTec.Encoding.VideoEditor
{
    public class StoryboardControl : ListBox
    {
        public static readonly RoutedUICommand MoveStoryboardItemLeft = new RoutedUICommand("Move Left", "MoveStoryboardItemLeft", typeof(StoryboardControl));
        public static readonly RoutedUICommand MoveStoryboardItemRight = new RoutedUICommand("Move Right", "MoveStoryboardItemRight", typeof(StoryboardControl));
        public static readonly RoutedUICommand MoveStoryboardItemBeginning = new RoutedUICommand("Move to Beginning", "MoveStoryboardItemBeginning", typeof(StoryboardControl));
        public static readonly RoutedUICommand MoveStoryboardItemEnd = new RoutedUICommand("Move to End", "MoveStoryboardItemEnd", typeof(StoryboardControl));
        public static readonly RoutedUICommand RemoveStoryboardItem = new RoutedUICommand("Remove Item", "RemoveStoryboardItem", typeof(StoryboardControl));

        /// <summary>
        /// Each command is bound on the control itself, so a command raised from any element inside
        /// an item routes up to these handlers.
        /// </summary>
        public StoryboardControl()
        {
            this.CommandBindings.Add(new CommandBinding(MoveStoryboardItemLeft, MoveStoryboardItemLeft_Executed));
            this.CommandBindings.Add(new CommandBinding(MoveStoryboardItemRight, MoveStoryboardItemRight_Executed));
            this.CommandBindings.Add(new CommandBinding(MoveStoryboardItemBeginning, MoveStoryboardItemBeginning_Executed));
            this.CommandBindings.Add(new CommandBinding(MoveStoryboardItemEnd, MoveStoryboardItemEnd_Executed));
            this.CommandBindings.Add(new CommandBinding(RemoveStoryboardItem, RemoveStoryboardItem_Executed));
        }
        /// <summary>
        /// Returns null when ItemsSource is not an IList. In that case moves and removals change
        /// nothing, because neither branch in them applies.
        /// </summary>
        public IList Storyboard
        {
            get
            {
                return this.ItemsSource as IList;
            }
            set
            {
                this.ItemsSource = value;
            }
        }
        /// <summary>
        /// Checking starts at the parent of the source, so the source itself is never matched. The
        /// method returns null when the source is not a DependencyObject, when no ListBoxItem lies
        /// above it, or when that item's DataContext is not a StoryboardItem.
        /// </summary>
        private StoryboardItem GetStoryboardItemFromSource(object originalSource)
        {
            DependencyObject dp = originalSource as DependencyObject;
            while (dp != null)
            {
                dp = VisualTreeHelper.GetParent(dp);
                if (dp is ListBoxItem)
                {
                    ListBoxItem item = dp as ListBoxItem;
                    return item.DataContext as StoryboardItem;
                }
            }
            return null;
        }
        private void MoveStoryboardItemLeft_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A command raised outside any item finds no item and is ignored.
            StoryboardItem item = this.GetStoryboardItemFromSource(e.OriginalSource);
            if (item == null) { return; }
            this.MoveLeft(item, true);
        }
        private void MoveStoryboardItemRight_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            StoryboardItem item = this.GetStoryboardItemFromSource(e.OriginalSource);
            if (item == null) { return; }
            this.MoveRight(item, true);
        }
        private void MoveStoryboardItemBeginning_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            StoryboardItem item = this.GetStoryboardItemFromSource(e.OriginalSource);
            if (item == null) { return; }
            this.MoveToBeginning(item, true);
        }
        private void MoveStoryboardItemEnd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            StoryboardItem item = this.GetStoryboardItemFromSource(e.OriginalSource);
            if (item == null) { return; }
            this.MoveToEnd(item, true);
        }
        private void RemoveStoryboardItem_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            StoryboardItem item = this.GetStoryboardItemFromSource(e.OriginalSource);
            if (item == null) { return; }
            this.Remove(item);
        }

        public void MoveLeft(StoryboardItem item, bool scroll)
        {
            // Items follows the order of the bound list, so the index found here is also used to
            // edit Storyboard. Zero means the item is already first, and -1 means it is not shown.
            int index = this.Items.IndexOf(item);
            if (index <= 0)
            {
                return;
            }
            if (ItemsSource == null)
            {
                // ItemsSource below no longer works after Items.Clear() method. 
                // So using Items collection directly in this case.
                this.Items.RemoveAt(index);
                index--;
                this.Items.Insert(index, item);
            }
            else if (Storyboard != null)
            {
                // Removing and reinserting one place lower moves the item from index 3 to 2. The
                // item that was at 2 shifts to 3.
                this.Storyboard.RemoveAt(index);
                index--;
                this.Storyboard.Insert(index, item);
            }
            if (scroll)
            {
                this.ScrollIntoView(item);
            }
        }
        /// <summary>
        /// Items are moved in array order. For items at 2 and 3 this gives 1 and 2, keeping their
        /// order. An item already at 0 stays put, but the next one still moves: with items at 0 and
        /// 1, the second ends up at 0 and the first at 1.
        /// </summary>
        public void MoveLeft(StoryboardItem[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                MoveLeft(items[i], false);
            }
            if (items.Length > 0)
            {
                this.ScrollIntoView(items[items.Length - 1]);
            }
        }
        public void MoveRight(StoryboardItem item, bool scroll)
        {
            int index = this.Items.IndexOf(item);
            // Stops when the item is missing or already last, since there is no place to its
            // right.
            if (index < 0 || index >= this.Items.Count - 1)
            {
                return;
            }
            if (ItemsSource == null)
            {
                // ItemsSource below no longer works after Items.Clear() method. 
                // So using Items collection directly in this case.
                this.Items.RemoveAt(index);
                index++;
                this.Items.Insert(index, item);
            }
            else if (Storyboard != null)
            {
                this.Storyboard.RemoveAt(index);
                index++;
                this.Storyboard.Insert(index, item);
            }
            if (scroll)
            {
                this.ScrollIntoView(item);
            }
        }
        public void MoveRight(StoryboardItem[] items)
        {
            StoryboardItem[] ordered = (StoryboardItem[])items.Clone();
            // The sort runs on a clone, so the caller's array keeps its order. It orders by
            // current index, highest first, so the rightmost item moves first. For items at 2 and
            // 3, the item at 3 goes to 4 and then the item at 2 goes to 3, so they keep their
            // order rather than swapping.
            Array.Sort(ordered, (a, b) => this.Items.IndexOf(b).CompareTo(this.Items.IndexOf(a)));
            for (int i = 0; i < ordered.Length; i++)
            {
                MoveRight(ordered[i], false);
            }
            if (items.Length > 0)
            {
                // Scrolls to the last entry of the caller's array, not of the sorted copy.
                this.ScrollIntoView(items[items.Length - 1]);
            }
        }
        public void MoveToBeginning(StoryboardItem item, bool scroll)
        {
            int index = this.Items.IndexOf(item);
            if (index < 0)
            {
                return;
            }
            if (ItemsSource == null)
            {
                // ItemsSource below no longer works after Items.Clear() method. 
                // So using Items collection directly in this case.
                this.Items.RemoveAt(index);
                // Inserting at 0 shifts every item that was before the old index one place right.
                this.Items.Insert(0, item);
            }
            else if (Storyboard != null)
            {
                this.Storyboard.RemoveAt(index);
                this.Storyboard.Insert(0, item);
            }
            if (scroll)
            {
                this.ScrollIntoView(item);
            }
        }
        /// <summary>
        /// Each item is put at the front in turn, so the array's order ends up reversed. For [A,
        /// B], B ends up first and A second.
        /// </summary>
        public void MoveToBeginning(StoryboardItem[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                MoveToBeginning(items[i], false);
            }
            if (items.Length > 0)
            {
                this.ScrollIntoView(items[items.Length - 1]);
            }
        }
        public void MoveToEnd(StoryboardItem item, bool scroll)
        {
            int index = this.Items.IndexOf(item);
            if (index < 0)
            {
                return;
            }
            if (ItemsSource == null)
            {
                // ItemsSource below no longer works after Items.Clear() method. 
                // So using Items collection directly in this case.
                this.Items.RemoveAt(index);
                // Appending puts the item after all others, whatever its old index.
                this.Items.Add(item);
            }
            else if (Storyboard != null)
            {
                this.Storyboard.RemoveAt(index);
                this.Storyboard.Add(item);
            }
            if (scroll)
            {
                this.ScrollIntoView(item);
            }
        }
        /// <summary>
        /// Each item is appended in turn, so the items end up last in array order. For [A, B], B
        /// ends up last.
        /// </summary>
        public void MoveToEnd(StoryboardItem[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                MoveToEnd(items[i], false);
            }
            if (items.Length > 0)
            {
                this.ScrollIntoView(items[items.Length - 1]);
            }
        }
        public void Remove(StoryboardItem item)
        {
            // WPF does not allow Items to be changed while ItemsSource is in use. So the direct
            // edit only happens when no source is set, and the return keeps the bound-list branch
            // from also running.
            if (ItemsSource == null)
            {
                this.Items.Remove(item);
                return;
            }
            if (Storyboard != null)
            {
                this.Storyboard.Remove(item);
            }
        }
        /// <summary>
        /// Removes items one by one in array order, with no scrolling.
        /// </summary>
        public void Remove(StoryboardItem[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                this.Remove(items[i]);
            }
        }
    }
}
