/*
 * A ListView that draws double-buffered and whose list-editing methods can be called from any
 * thread. Each public method checks InvokeRequired. When it is true, the method calls itself again
 * through Invoke, using a delegate with the same parameter list, and returns. The change then runs
 * on the control's own thread, and the caller waits until it has finished.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Provides additional features above .Net's standard ListView
/// </summary>
public sealed class BufferedListView : System.Windows.Forms.ListView
{
    private System.ComponentModel.IContainer components;

    private static readonly Color rowHighlightColor = Color.FromArgb(248, 248, 248);

    public BufferedListView()
    {
        // Drawing goes to an off-screen buffer first, which cuts flicker when many items are added
        // one after another.
        this.DoubleBuffered = true;
    }

    protected override void Dispose(bool disposing)
    {
        // The components are disposed only on an explicit Dispose (disposing true), not from the
        // finalizer.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    public enum ViewMode
    {
        Small = 0,
        Large = 1,
    }

    /// <summary>
    /// Each Invoke below wraps its method in the delegate type whose signature matches it. For
    /// example, ListViewAddColumn(string, int) uses StatusUpdateHandler, and SetColumnWidth(int,
    /// int) uses RangeHandler.
    /// </summary>
    private delegate void StatusUpdateHandler(string text, int value);
    private delegate void GroupHandler(ListViewGroup group);
    private delegate void ClearHandler();
    private delegate void ItemHandler(ListViewItem item);
    private delegate void UpdateHandler();
    private delegate void RedrawHandler();
    private delegate int CountProvider();
    private delegate int IndexProvider();
    private delegate int ItemIndexFunc(int index);
    private delegate ListViewGroupCollection GroupsProvider();
    private delegate ListViewItem ItemGetter(int index);
    private delegate int TotalCountProvider();
    private delegate void RebuildHandler();
    private delegate void VisibilityHandler(bool visible);
    private delegate void EnabledHandler(bool enabled);
    private delegate void ViewImageHandler(ViewMode mode, ImageList images);
    private delegate void IndexHandler(int index);
    private delegate void RangeHandler(int start, int end);
    private delegate void ViewChangeHandler(View view);
    private delegate void ReloadHandler();

    /// <summary>
    /// Removes every item, column and group. Safe from any thread, as are the members below.
    /// </summary>
    public void ListViewClear()
    {
        // Invoke is synchronous, so when a worker thread gets control back, the list is already
        // empty.
        if (InvokeRequired) { Invoke(new ClearHandler(ListViewClear)); return; }
        Items.Clear();
        Columns.Clear();
        Groups.Clear();
    }

    /// <summary>
    /// adds a column with its header text and width
    /// </summary>
    public void ListViewAddColumn(string text, int width)
    {
        // Invoke hands text and width to the delegate as its argument array, in this order.
        if (InvokeRequired) { Invoke(new StatusUpdateHandler(ListViewAddColumn), text, width); return; }
        Columns.Add(text, width);
    }

    public void ListViewAddGroup(ListViewGroup group)
    {
        if (InvokeRequired) { Invoke(new GroupHandler(ListViewAddGroup), group); return; }
        Groups.Add(group);
    }

    public void ListViewAddItm(ListViewItem item)
    {
        if (InvokeRequired) { Invoke(new ItemHandler(ListViewAddItm), item); return; }
        Items.Add(item);
    }

    /// <summary>
    /// repaints the list
    /// </summary>
    public void ListViewUpdate()
    {
        if (InvokeRequired) { Invoke(new UpdateHandler(ListViewUpdate)); return; }
        // Control.Update paints at once only the regions that are already invalidated. It does not
        // invalidate anything itself.
        Update();
    }

    /// <summary>
    /// shows the items as the given view, e.g. the details with their columns
    /// </summary>
    public void ListViewSetView(View view)
    {
        if (InvokeRequired) { Invoke(new ViewChangeHandler(ListViewSetView), view); return; }
        View = view;
    }

    public void SetColumnWidth(int index, int width)
    {
        if (InvokeRequired) { Invoke(new RangeHandler(SetColumnWidth), index, width); return; }
        // An index outside 0..Columns.Count-1 throws. When the call came through Invoke, the
        // exception reaches the calling thread.
        Columns[index].Width = width;
    }
}
