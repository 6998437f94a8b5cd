/*
 * Edits the labels of a diagram node's ports in a four-column grid, where each row pairs an input
 * port and an output port and a bold read-only name column sits beside each editable label column.
 * The constructor builds the rows from the node and marks a label cell read-only where that side
 * has no port. Label reading, default naming, clearing, mouse handling and keyboard navigation all
 * check that flag and skip such cells. Keyboard handling goes through MoveSelection, which walks
 * the cells in wrapping order and starts editing the first writable one. Label cells are edited in
 * a custom text box that decides which arrow keys it keeps and which it passes back to the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.UI;
using System.Drawing;
using System.Drawing.Drawing2D;
using Designer.Widget;

namespace Designer {
internal class PortLabelGridView : DataGridView {
    public PortLabelGridView(IDiagramNode node) {
	Dock = DockStyle.Top;
	BackgroundColor = Color.White;
	ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
	Margin = new Padding(0, 0, 0, 0);
	MultiSelect = false;

	Columns.Add(new NameColumn("IN"));
	Columns.Add(new LabelColumn("Port Name"));
	Columns.Add(new NameColumn("OUT"));
	Columns.Add(new LabelColumn("Port Name"));
	foreach (DataGridViewColumn column in Columns) {
	    column.SortMode = DataGridViewColumnSortMode.NotSortable;
	}

	AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
	ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
	ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
	RowHeadersVisible = false;
	AllowUserToAddRows = false;
	AllowUserToDeleteRows = false;
	AllowUserToResizeRows = false;
	// With a null node the grid keeps its columns but gets no rows, and its height is not
	// recomputed.
	if (node == null) return;
	{
	    // The row count is the larger side, so 3 left and 1 right ports give 3 rows, and the
	    // output label cells in rows 1 and 2 end up blank and read-only.
	    int rows = Math.Max(node.LeftPortsCount, node.RightPortsCount);
	    // The zero case is skipped because Rows.Add with a count rejects values below one.
	    if (rows > 0) Rows.Add(rows);

	    for (int i = 0; i < rows; i++) {
		DataGridViewRow row = Rows[i];
		DataGridViewCell cellInName = row.Cells[(int)COL.IN_NAME];
		DataGridViewCell cellInPort = row.Cells[(int)COL.IN_LABEL];
		DataGridViewCell cellOutName = row.Cells[(int)COL.OUT_NAME];
		DataGridViewCell cellOutPort = row.Cells[(int)COL.OUT_LABEL];

		DiagramPort leftPort = node.GetLeftPort(i) as DiagramPort;
		if (leftPort != null) {
		    cellInName.Value = leftPort.Channel.Name;
		    cellInPort.Value = leftPort.Info.Label;
		} else {
		    // A read-only label cell marks a missing port, so PortLabels leaves it out of the
		    // returned lists.
		    cellInPort.ReadOnly = true;
		}

		DiagramPort rightPort = node.GetRightPort(i) as DiagramPort;
		if (rightPort != null) {
		    cellOutName.Value = rightPort.Channel.Name;
		    cellOutPort.Value = rightPort.Info.Label;
		} else {
		    cellOutPort.ReadOnly = true;
		}
	    }
	    if (node.LeftPortsCount > 0) {
		// The first input label gets the cursor, or the first output label if the node has no
		// inputs.
		CurrentCell = this[(int)COL.IN_LABEL, 0];
	    } else if (node.RightPortsCount > 0) {
		CurrentCell = this[(int)COL.OUT_LABEL, 0];
	    }
	    {
		// At most 16 rows count toward the height, plus the header and 2 pixels. With a row height
		// of 22 and 20 rows, the height is 352 plus the header height plus 2.
		int height = RowTemplate.Height * Math.Min(RowCount, 16);
		height += Columns[0].HeaderCell.Size.Height + 2;
		Size = new Size(Size.Width, height);
	    }
	}
    }

    /// <summary>
    /// Returns the input labels as Key and the output labels as Value, in row order and without
    /// read-only cells; a null cell value becomes an empty string.
    /// </summary>
    public KeyValuePair<List<string>, List<string>> PortLabels() {
	List<string> label_in = new List<string>();
	List<string> label_out = new List<string>();
	for (int i = 0; i < RowCount; i++) {
	    DataGridViewRow row = Rows[i];
	    {
		DataGridViewCell cell = row.Cells[(int)COL.IN_LABEL];
		if (!cell.ReadOnly) {
		    label_in.Add(cell.Value != null ? cell.Value.ToString() : "");
		}
	    }
	    {
		DataGridViewCell cell = row.Cells[(int)COL.OUT_LABEL];
		if (!cell.ReadOnly) {
		    label_out.Add(cell.Value != null ? cell.Value.ToString() : "");
		}
	    }
	}
	return new KeyValuePair<List<string>, List<string>>(label_in, label_out);
    }

    public bool MoveSelection(Keys key) {
	if (CurrentCell == null) return false;
	// Removing the held modifiers from the key lets Shift+Tab be matched as Tab while Shift is
	// down.
	Keys keycode = key & ~Control.ModifierKeys;
	// move selection
	if (key == Keys.Tab || key == Keys.Right) {
	    // Tab and Right move to the next writable cell in reading order.
	    MoveSelectionToRight();
	} else if (key == Keys.Left || ((Control.ModifierKeys & Keys.Shift) == Keys.Shift && keycode == Keys.Tab)) {
	    MoveSelectionToLeft();
	} else if (key == Keys.Up) {
	    if (CurrentCell.IsInEditMode) {
		// Ending the edit first commits the typed text before the current cell changes.
		EndEdit();
	    }
	    MoveSelectionUp();
	} else if (key == Keys.Down || key == Keys.Return) {
	    if (CurrentCell.IsInEditMode) {
		EndEdit();
	    }
	    MoveSelectionDown();
	} else if (key == Keys.Escape) {
	} else {
	    // A false result lets ProcessDataGridViewKey fall back to the base grid; Escape is taken
	    // with no move.
	    return false;
	}
	return true;
    }

    /// <summary>
    /// Copies each channel name into its editable label cell, leaving cells for missing ports
    /// untouched.
    /// </summary>
    public void SetDefaultName() {
	for (int i = 0; i < RowCount; i++) {
	    DataGridViewRow row = Rows[i];
	    DataGridViewCell cell_in_name = row.Cells[(int)COL.IN_NAME];
	    DataGridViewCell cell_in_label = row.Cells[(int)COL.IN_LABEL];
	    DataGridViewCell cell_out_name = row.Cells[(int)COL.OUT_NAME];
	    DataGridViewCell cell_out_label = row.Cells[(int)COL.OUT_LABEL];
	    if (!cell_in_label.ReadOnly) cell_in_label.Value = cell_in_name.Value;
	    if (!cell_out_label.ReadOnly) cell_out_label.Value = cell_out_name.Value;
	}
    }

    /// <summary>
    /// Empties only the editable label cells, so PortLabels then returns an empty string for each
    /// existing port.
    /// </summary>
    public void AllClear() {
	for (int i = 0; i < RowCount; i++) {
	    DataGridViewRow row = Rows[i];
	    DataGridViewCell cell_in_label = row.Cells[(int)COL.IN_LABEL];
	    DataGridViewCell cell_out_label = row.Cells[(int)COL.OUT_LABEL];
	    if (!cell_in_label.ReadOnly) cell_in_label.Value = "";
	    if (!cell_out_label.ReadOnly) cell_out_label.Value = "";
	}
    }

    protected override bool ProcessDataGridViewKey(KeyEventArgs e) {
	bool ret = MoveSelection(e.KeyData);
	if (!ret) ret = base.ProcessDataGridViewKey(e);
	return ret;
    }

    /// <summary>
    /// Dialog keys go only to MoveSelection, so keys it declines return false without base
    /// handling.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData) {
	return MoveSelection(keyData);
    }

    protected override void OnMouseDown(MouseEventArgs e) {
	var hitInfo = HitTest(e.X, e.Y);
	if (hitInfo == null) return;
	// Clicks on headers (index -1) and on read-only cells, including every name cell because its
	// column is read-only, are dropped before the base handler, so such cells never become
	// current.
	if (hitInfo.ColumnIndex < 0 || hitInfo.RowIndex < 0) return;
	var cell = this[hitInfo.ColumnIndex, hitInfo.RowIndex];
	if (cell.ReadOnly) return;
	base.OnMouseDown(e);
	// A click on an editable cell starts editing at once.
	if (CurrentCell != null && !CurrentCell.IsInEditMode) {
	    BeginEdit(true);
	}
    }

    /// <summary>
    /// Only body cells of the two name columns get a light horizontal gradient; all other cells are
    /// painted by the base.
    /// </summary>
    protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e) {
	if (e.ColumnIndex != (int)COL.IN_NAME && e.ColumnIndex != (int)COL.OUT_NAME) {
	} else if (e.RowIndex < 0) {
	} else {
	    var color1 = Color.FromArgb(250, 250, 250);
	    var color2 = Color.FromArgb(241, 242, 244);
	    using (var brush = new LinearGradientBrush(e.CellBounds, color1, color2, LinearGradientMode.Horizontal)) {
		e.Graphics.FillRectangle(brush, e.CellBounds);
	    }
	    // The background is removed from the paint parts so the default painting draws the text
	    // and borders over the gradient.
	    DataGridViewPaintParts parts = e.PaintParts & ~DataGridViewPaintParts.Background;
	    e.Paint(e.ClipBounds, parts);
	    e.Handled = true;
	}
	base.OnCellPainting(e);
    }

    /// <summary>
    /// Scans in reading order from the cell after the current one, wrapping from the last column to
    /// the next row and from the last row to the first. The scan takes at most ColumnCount*RowCount
    /// steps, so the selection stays put if no cell is writable. From IN_LABEL in row 0, it tries
    /// OUT_NAME (read-only) and then OUT_LABEL.
    /// </summary>
    private void MoveSelectionToRight() {
	int colidx = CurrentCell.ColumnIndex + 1;
	int rowidx = CurrentCell.RowIndex;
	int size = ColumnCount * RowCount;
	for (int i = 0; i < size; i++) {
	    if (colidx >= ColumnCount) {
		colidx = 0;
		rowidx++;
		if (rowidx >= RowCount) {
		    rowidx = 0;
		}
	    }
	    if (SelectCellOnBeginEdit(colidx, rowidx)) break;
	    colidx++;
	}
    }

    /// <summary>
    /// Mirrors the rightward scan, stepping back to the last column of the previous row and from
    /// the first row to the last.
    /// </summary>
    private void MoveSelectionToLeft() {
	int colidx = CurrentCell.ColumnIndex - 1;
	int rowidx = CurrentCell.RowIndex;
	int size = ColumnCount * RowCount;
	for (int i = 0; i < size; i++) {
	    if (colidx < 0) {
		colidx = ColumnCount - 1;
		rowidx--;
		if (rowidx < 0) {
		    rowidx = RowCount - 1;
		}
	    }
	    if (SelectCellOnBeginEdit(colidx, rowidx)) break;
	    colidx--;
	}
    }

    /// <summary>
    /// Scans up a column; passing the top wraps to the bottom of the column to the left, and from
    /// the first column to the last.
    /// </summary>
    private void MoveSelectionUp() {
	int colidx = CurrentCell.ColumnIndex;
	int rowidx = CurrentCell.RowIndex - 1;
	int size = ColumnCount * RowCount;
	for (int i = 0; i < size; i++) {
	    if (rowidx < 0) {
		rowidx = RowCount - 1;
		colidx--;
		if (colidx < 0) {
		    colidx = ColumnCount - 1;
		}
	    }
	    if (SelectCellOnBeginEdit(colidx, rowidx)) break;
	    rowidx--;
	}
    }

    /// <summary>
    /// Scans down a column; passing the bottom wraps to the top of the column to the right, and
    /// from the last column to the first.
    /// </summary>
    private void MoveSelectionDown() {
	int colidx = CurrentCell.ColumnIndex;
	int rowidx = CurrentCell.RowIndex + 1;
	int size = ColumnCount * RowCount;
	for (int i = 0; i < size; i++) {
	    if (rowidx >= RowCount) {
		rowidx = 0;
		colidx++;
		if (colidx >= ColumnCount) {
		    colidx = 0;
		}
	    }
	    if (SelectCellOnBeginEdit(colidx, rowidx)) break;
	    rowidx++;
	}
    }

    /// <summary>
    /// A false result tells the scanners to keep stepping; otherwise the cell becomes current and
    /// editing starts with its text selected.
    /// </summary>
    private bool SelectCellOnBeginEdit(int colIdx, int rowIdx) {
	DataGridViewCell cell = this[colIdx, rowIdx];
	if (cell.ReadOnly) return false;
	CurrentCell = cell;
	BeginEdit(true);
	return true;
    }

    /// <summary>
    /// The column indexes match the order in which the constructor adds the columns.
    /// </summary>
    private enum COL {
	IN_NAME = (int)0,
	IN_LABEL = (int)1,
	OUT_NAME = (int)2,
	OUT_LABEL = (int)3
    }
    private class NameColumn : BaseColumn {
	public NameColumn(String name) : base(name) {
	    ReadOnly = true;
	    CellTemplate = new NameCell();
	}
    }

    private class LabelColumn : BaseColumn {
	public LabelColumn(String name) : base(name) {
	    CellTemplate = new LabelCell();
	}
    }

    private class BaseColumn : DataGridViewColumn {
	public BaseColumn(String name) {
	    HeaderText = name;
	}
    }

    private class BaseCell : DataGridViewTextBoxCell {
	public PortLabelGridView GetGrid() {
	    return DataGridView as PortLabelGridView;
	}
    }

    private class NameCell : BaseCell {
	protected override void OnDataGridViewChanged() {
	    base.OnDataGridViewChanged();
	    DataGridView grid = DataGridView;
	    if (grid != null) {
		// The bold font is derived from the grid's font once the cell is attached to a grid.
		Style.Font = new Font(grid.Font, grid.Font.Style | FontStyle.Bold);
	    }
	}
    }

    private class LabelCell : BaseCell {
	/// <summary>
	/// Keys pressed on a label cell while it is not being edited go to the grid's navigation
	/// instead of the base handling.
	/// </summary>
	protected override void OnKeyDown(KeyEventArgs e, int rowIndex) {
	    var grid = GetGrid();
	    if (grid != null) grid.MoveSelection(e.KeyData);
	}
	public override Type EditType {
	    get {
		return typeof(DataGridViewEditingContextMenuFilteredTextBox);
	    }
	}
    }

    /// <summary>
    /// Lets the grid host the context-menu text box as the editor for label cells. The grid sets
    /// the owner and row index, and the cell value is the plain Text.
    /// </summary>
    private class DataGridViewEditingContextMenuFilteredTextBox : ContextMenuFilteredTextBox, IDataGridViewEditingControl {
	DataGridView dataGridView;
	int rowIndex;
	bool valueChanged;

	public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
	    return Text;
	}

	public object EditingControlFormattedValue {
	    get {
		return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting);
	    }
	    set {
		Text = (string)value;
	    }
	}

	public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
	    Font = dataGridViewCellStyle.Font;
	    ForeColor = dataGridViewCellStyle.ForeColor;
	    BackColor = dataGridViewCellStyle.BackColor;
	    switch (dataGridViewCellStyle.Alignment) {
		case DataGridViewContentAlignment.TopCenter:
		case DataGridViewContentAlignment.MiddleCenter:
		case DataGridViewContentAlignment.BottomCenter:
		    TextAlign = HorizontalAlignment.Center;
		    break;
		case DataGridViewContentAlignment.TopRight:
		case DataGridViewContentAlignment.MiddleRight:
		case DataGridViewContentAlignment.BottomRight:
		    TextAlign = HorizontalAlignment.Right;
		    break;
		default:
		    TextAlign = HorizontalAlignment.Left;
		    break;
	    }
	}

	public DataGridView EditingControlDataGridView {
	    get {
		return dataGridView;
	    }
	    set {
		dataGridView = value;
	    }
	}

	public int EditingControlRowIndex {
	    get {
		return rowIndex;
	    }
	    set {
		rowIndex = value;
	    }
	}

	public bool EditingControlValueChanged {
	    get {
		return valueChanged;
	    }
	    set {
		valueChanged = value;
	    }
	}

	/// <summary>
	/// Right stays in the box until the caret reaches the end. Left stays while the caret is past
	/// the start or all the text is selected. Home and End always stay. For other keys the box
	/// takes the key only if the grid does not want it. With the caret at the end of "abc", Right
	/// goes to the grid, which moves to the next writable cell.
	/// </summary>
	public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey) {
	    switch (keyData & Keys.KeyCode) {
		case Keys.Right:
		    if (SelectionStart < TextLength) return true;
		    return dataGridViewWantsInputKey == false;
		case Keys.Left:
		    if (0 < SelectionStart) return true;
		    if (0 < SelectionLength && SelectionLength == TextLength) return true;
		    return dataGridViewWantsInputKey == false;
		case Keys.Home:
		case Keys.End:
		    return true;
		default:
		    return dataGridViewWantsInputKey == false;
	    }
	}

	public Cursor EditingPanelCursor {
	    get {
		return Cursor;
	    }
	}

	public void PrepareEditingControlForEdit(bool selectAll) {
	    if (selectAll) {
		SelectAll();
	    } else {
		// Without selectAll, the caret goes to the end of the text.
		SelectionStart = TextLength;
	    }
	}

	public bool RepositionEditingControlOnValueChange {
	    get {
		return false;
	    }
	}

	protected override void OnTextChanged(EventArgs e) {
	    base.OnTextChanged(e);
	    // Marking the cell dirty tells the grid that there is text to commit on EndEdit.
	    valueChanged = true;
	    dataGridView.NotifyCurrentCellDirty(true);
	}
    }
}
}
