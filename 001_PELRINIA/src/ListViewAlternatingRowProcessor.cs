/*
 * Colours rows as their cells appear. Each cell is remembered, and the first cell from a ListView
 * hooks that list's ItemTapped. A tap records the item and repaints every remembered cell.
 */
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PELRINIA
{
    /// <summary>
    /// Colours schedule rows: alternating by the row's index, and the tapped row in its own colour.
    /// </summary>
    public class ListViewAlternatingRowProcessor
    {
        readonly Color even, odd, tapped;
        readonly List<ViewCell> cells = new List<ViewCell>();
        object tappedItem;

        public ListViewAlternatingRowProcessor(Color even, Color odd, Color tapped)
        {
            this.even = even;
            this.odd = odd;
            this.tapped = tapped;
        }

        public void SetBackColor(object cell)
        {
            var viewCell = (ViewCell)cell;
            if (!cells.Contains(viewCell))
            {
                // Checking the parents of remembered cells keeps it to one ItemTapped handler per
                // list; a cell with no ListView parent hooks nothing.
                if (viewCell.Parent is ListView listView && !cells.Exists(c => c.Parent == listView))
                {
                    listView.ItemTapped += (sender, e) =>
                    {
                        tappedItem = e.Item;
                        cells.ForEach(Paint);
                    };
                }
                cells.Add(viewCell);
            }
            Paint(viewCell);
        }

        void Paint(ViewCell cell)
        {
            var items = (cell.Parent as ListView)?.ItemsSource as IList;
            var index = items?.IndexOf(cell.BindingContext) ?? 0;
            // The tapped item wins, compared by reference. Otherwise index 0 or 2 is even and 1 or
            // 3 is odd. A source that is not an IList counts as 0, so even; an item not found
            // gives -1, so odd.
            cell.View.BackgroundColor = cell.BindingContext == tappedItem ? tapped : index % 2 == 0 ? even : odd;
        }
    }
}
