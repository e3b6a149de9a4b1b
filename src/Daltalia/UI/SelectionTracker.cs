using System.Collections.Generic;

namespace Daltalia.UI
{
    /// <summary>
    /// The setter replaces the contents of the same list, so references taken from the getter see
    /// the change; a null value throws.
    /// </summary>
    public class SelectionTracker<TItem> where TItem : class
    // base tracker container (class)
    {
        protected readonly List<TItem> selection = new List<TItem>();

        public IEnumerable<TItem> Selection
        {
            get
            {
                // Returns the live list, so callers can observe later changes.
                return this.selection;
            }

            set
            {
                // The new items are copied first, since value may be this very list.
                var newSelection = new List<TItem>(value);
                this.selection.Clear();
                this.selection.AddRange(newSelection);
            }
        }
    }
}
