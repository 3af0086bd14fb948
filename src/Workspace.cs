/*
 * Builds a WinForms window that lists browser profiles, shows the selected one in a side card, and
 * lets the user create, edit, remove or open them. The profiles field holds the current list. Each
 * change builds a new list, saves it through Matrix.Save, swaps it in and rebuilds the grid with
 * RefreshList, which reselects a row by Id and then calls UpdateStatus to sync the side card and
 * button states. Button clicks and grid shortcuts run through Execute, so an exception shows an
 * error box instead of leaving the event handler. The create/edit dialog is built on demand in
 * Change and commits from its Save handler before it closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
 
internal sealed class Workspace : Form {
  /// <summary>
  /// Shared palette used by every control here, including the hover, pressed and disabled colors of
  /// the styled buttons.
  /// </summary>
  private static readonly Color Paper = Color.FromArgb(247, 245, 239), Card = Color.FromArgb(255, 254, 250), Ink = Color.FromArgb(25, 39, 36),
    Emerald = Color.FromArgb(20, 99, 72), Muted = Color.FromArgb(82, 98, 91), Line = Color.FromArgb(215, 223, 215), Tint = Color.FromArgb(231, 241, 233), Danger = Color.FromArgb(145, 58, 49);
  private static readonly Font BodyFont = new Font("Microsoft YaHei UI", 10), SmallFont = new Font("Microsoft YaHei UI", 9), LabelFont = new Font("Microsoft YaHei UI", 10, FontStyle.Bold), SectionFont = new Font("Microsoft YaHei UI", 15, FontStyle.Bold), TitleFont = new Font("Microsoft YaHei UI", 24, FontStyle.Bold);

  /// <summary>
  /// Panel shown in place of the grid when there are no profiles; RefreshList toggles it against
  /// the grid's visibility.
  /// </summary>
  private readonly TableLayoutPanel empty;
  /// <summary>
  /// Assigned in the constructor before SelectionCard runs, because SelectionCard docks and places
  /// these buttons and would hit null otherwise.
  /// </summary>
  private readonly Button open, edit, remove;
  private readonly DataGridView list = new DataGridView();
  /// <summary>
  /// Right-aligned profile counter in the list header; its text is set only by UpdateStatus.
  /// </summary>
  private readonly Label count = TextLabel("", SmallFont, Muted, ContentAlignment.MiddleRight);
  private readonly Label selectionName = TextLabel("", SectionFont, Ink);
  private readonly Label selectionBrowser = TextLabel("", LabelFont, Emerald);
  private readonly Label homeCaption = TextLabel("起始页", SmallFont, Muted);
  private readonly Label selectionHome = TextLabel("", BodyFont, Ink);
  private readonly ToolTip detailsTip = new ToolTip();
  /// <summary>
  /// Loaded when the field is initialized, before the constructor body, so the first RefreshList
  /// already sees it. The shown code never mutates this list in place: Commit replaces it with a
  /// newly built list.
  /// </summary>
  private List<Profile> profiles = Matrix.Load();
  /// <summary>
  /// True while RefreshList rebuilds the rows, so the many SelectionChanged events raised by
  /// clearing and re-adding rows don't each run UpdateStatus; RefreshList calls it once at the end
  /// instead.
  /// </summary>
  private bool refreshing;

  internal Workspace() {
    Text = "矩阵工作台"; Font = BodyFont; BackColor = Paper; ForeColor = Ink; AutoScaleDimensions = new SizeF(96, 96); AutoScaleMode = AutoScaleMode.Dpi; ClientSize = new Size(1056, 640); MinimumSize = new Size(820, 540); StartPosition = FormStartPosition.CenterScreen;
    // Three rows: a 132px header, a body that takes the remaining height, and a 42px footer.
    var root = Stack(132, 0, 42);
    var hero = new TableLayoutPanel { Dock = DockStyle.Fill, Margin = Padding.Empty, Padding = new Padding(30, 23, 30, 23), BackColor = Ink, ColumnCount = 2, RowCount = 2 };
    hero.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
    hero.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 152));
    hero.RowStyles.Add(new RowStyle(SizeType.Percent, 66));
    hero.RowStyles.Add(new RowStyle(SizeType.Percent, 34));
    hero.Controls.Add(TextLabel("浏览器配置", TitleFont, Color.White), 0, 0);
    hero.Controls.Add(TextLabel("在本机管理和打开独立的 Chrome / Edge 浏览器窗口", BodyFont, Color.FromArgb(195, 216, 205)), 0, 1);
    // Passing null to Change opens the dialog in create mode. Spanning both header rows with only
    // left/right anchors stretches the button across the 152px column and centers it vertically.
    var create = ActionButton("＋ 新建配置", () => Change(null), true); create.Anchor = AnchorStyles.Left | AnchorStyles.Right; hero.Controls.Add(create, 1, 0); hero.SetRowSpan(create, 2); root.Controls.Add(hero, 0, 0);
    var main = new TableLayoutPanel { Dock = DockStyle.Fill, Margin = Padding.Empty, Padding = new Padding(28, 22, 28, 2), ColumnCount = 2, RowCount = 1 };
    main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100)); main.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 290)); main.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
    // A 55px row for the list title and counter, with the rest for the grid or the empty-state
    // panel.
    var cardHost = Stack(55, 0) ; cardHost.Margin = new Padding(0, 0, 16, 0); cardHost.BackColor = Card; cardHost.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
    var listHeader = new TableLayoutPanel { Dock = DockStyle.Fill, Margin = Padding.Empty, Padding = new Padding(18, 0, 18, 0), ColumnCount = 2, RowCount = 1 };
    listHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100)); listHeader.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize)); listHeader.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
    listHeader.Controls.Add(TextLabel("配置列表", SectionFont, Ink), 0, 0); count.AutoSize = true; listHeader.Controls.Add(count, 1, 0);
    cardHost.Controls.Add(listHeader, 0, 0);
    ConfigureList();
    var stateHost = new Panel { Dock = DockStyle.Fill, Margin = Padding.Empty };
    // The grid and the empty panel both fill the same host; only one is visible at a time.
    stateHost.Controls.Add(list);  empty = EmptyState(); stateHost.Controls.Add(empty);
    cardHost.Controls.Add(stateHost, 0, 1);
    main.Controls.Add(cardHost, 0, 0);
    open = ActionButton("打开窗口", OpenProfile, true); edit = ActionButton("编辑", () => Change(Selected)); remove = ActionButton("移除", RemoveProfile); remove.ForeColor = Danger;
    main.Controls.Add(SelectionCard(), 1, 0);  root.Controls.Add(main, 0, 1); root.Controls.Add(Footer(), 0, 2); Controls.Add(root);
    // Double-clicks on the header row (RowIndex -1) are ignored. For Enter, SuppressKeyPress keeps
    // the grid's default move-to-next-row behavior from running, so Enter only opens the selected
    // profile.
    list.SelectionChanged += (s, e) => { if (!refreshing) UpdateStatus(); }; list.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Execute(OpenProfile); }; list.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return && e.Modifiers == Keys.None) { e.SuppressKeyPress = true; Execute(OpenProfile); } };
    // Initial fill with no Id, so no row starts selected.
    RefreshList(null);
  }
  /// <summary>
  /// Recomputes the grid's pixel sizes from ConfigureList for the screen DPI. At 120 DPI the scale
  /// is 1.25: rows become 56 (45×1.25=56.25), the header 49 (48.75) and the left padding 15.
  /// Existing rows are resized explicitly because RowTemplate only affects rows added later.
  /// </summary>
  protected override void OnLoad(EventArgs e) {  base.OnLoad(e);
    using (var graphics = CreateGraphics()) { var scale = graphics.DpiY / 96F; list.RowTemplate.Height = (int)Math.Round(45 * scale); list.ColumnHeadersHeight = (int)Math.Round(39 * scale); var left = (int)Math.Round(12 * scale); list.DefaultCellStyle.Padding = new Padding(left, 0, 4, 0); list.ColumnHeadersDefaultCellStyle.Padding = list.DefaultCellStyle.Padding; foreach (DataGridViewRow row in list.Rows) row.Height = list.RowTemplate.Height; } RefreshList(null); }
  /// <summary>
  /// The tooltip is not in the Controls collection, so it must be disposed here.
  /// </summary>
  protected override void Dispose(bool disposing) { if (disposing) detailsTip.Dispose(); base.Dispose(disposing); }

  /// <summary>
  /// Read-only grid with single full-row selection. The fill weights 34/23/43 add to 100, so the
  /// columns take those percentages of the width. Column order must match the Rows.Add call and the
  /// Cells[0]/Cells[2] tooltips in RefreshList.
  /// </summary>
  private void ConfigureList() {
    list.Dock = DockStyle.Fill; list.AccessibleName = "浏览器配置列表"; list.BackgroundColor = Card; list.BorderStyle = BorderStyle.None; list.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal; list.GridColor = Line; list.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None; list.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing; list.ColumnHeadersHeight = 39; list.EnableHeadersVisualStyles = false; list.RowHeadersVisible = false; list.RowTemplate.Height = 45; list.ReadOnly = true; list.AllowUserToAddRows = list.AllowUserToDeleteRows = list.AllowUserToResizeRows = false; list.MultiSelect = false; list.SelectionMode = DataGridViewSelectionMode.FullRowSelect; list.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
    list.DefaultCellStyle = new DataGridViewCellStyle { Font = BodyFont, BackColor = Card, ForeColor = Ink, SelectionBackColor = Tint, SelectionForeColor = Ink, Padding = new Padding(12, 0, 4, 0), WrapMode = DataGridViewTriState.False };
    list.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle { Font = LabelFont, BackColor = Paper, ForeColor = Muted, SelectionBackColor = Paper, SelectionForeColor = Muted, Padding = list.DefaultCellStyle.Padding };
    list.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "名称", FillWeight = 34, SortMode = DataGridViewColumnSortMode.NotSortable, DefaultCellStyle = new DataGridViewCellStyle { Font = LabelFont } });
    list.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "浏览器", FillWeight = 23, SortMode = DataGridViewColumnSortMode.NotSortable, DefaultCellStyle = new DataGridViewCellStyle { ForeColor = Emerald, SelectionForeColor = Emerald } });
    list.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "起始页", FillWeight = 43, SortMode = DataGridViewColumnSortMode.NotSortable, DefaultCellStyle = new DataGridViewCellStyle { ForeColor = Muted } });
  }

  /// <summary>
  /// The first and last rows both take percent shares of the leftover height and split it evenly,
  /// which centers the title, hint and button rows vertically.
  /// </summary>
  private TableLayoutPanel EmptyState() {
    var host = Stack(0, 40, 42, 42, 0); host.BackColor = Card; host.Padding = new Padding(12, 0, 12, 0);
    host.Controls.Add(TextLabel("还没有浏览器配置", SectionFont, Ink, ContentAlignment.MiddleCenter), 0, 1);
    var hint = TextLabel("添加一个 Chrome 或 Edge 配置来开始。", BodyFont, Muted, ContentAlignment.TopCenter); hint.Padding = new Padding(0, 5, 0, 0); host.Controls.Add(hint, 0, 2);
    var first = ActionButton("创建第一个配置", () => Change(null)); first.Anchor = AnchorStyles.None; first.Width = 152; host.Controls.Add(first, 0, 3); return host;
  }

  /// <summary>
  /// Rows: caption, name, browser, home caption, home value, a filling spacer that pushes the
  /// buttons to the bottom, the open button, then the edit/remove pair.
  /// </summary>
  private TableLayoutPanel SelectionCard() {
    var card = Stack(26, 40, 30, 50, 25, 0, 42, 44); card.BackColor = Tint; card.Padding = new Padding(20, 16, 20, 16);
    card.Controls.Add(TextLabel("所选配置", SmallFont, Emerald), 0, 0); card.Controls.Add(selectionName, 0, 1); card.Controls.Add(selectionBrowser, 0, 2); card.Controls.Add(homeCaption, 0, 3); homeCaption.TextAlign = ContentAlignment.BottomLeft; card.Controls.Add(selectionHome, 0, 4); open.Dock = DockStyle.Fill; card.Controls.Add(open, 0, 6);
    var actions = new TableLayoutPanel { Dock = DockStyle.Fill, Margin = new Padding(0, 8, 0, 0), ColumnCount = 2, RowCount = 1 };
    actions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50)); actions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50)); actions.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
    edit.Dock = remove.Dock = DockStyle.Fill; edit.Margin = new Padding(0, 0, 4, 0); remove.Margin = new Padding(4, 0, 0, 0); actions.Controls.Add(edit, 0, 0); actions.Controls.Add(remove, 1, 0); card.Controls.Add(actions, 0, 7); return card;
  }

  private Control Footer() {
    var footer = new TableLayoutPanel { Dock = DockStyle.Fill, Margin = Padding.Empty, Padding = new Padding(28, 0, 28, 0), ColumnCount = 2, RowCount = 1 };
    footer.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100)); footer.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize)); footer.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
    footer.Controls.Add(TextLabel("登录和退出请在浏览器窗口内操作", SmallFont, Muted), 0, 0);
    var link = new LinkLabel { Text = "产品介绍", Font = SmallFont, AutoSize = true, Anchor = AnchorStyles.Right, LinkColor = Emerald, ActiveLinkColor = Ink, LinkBehavior = LinkBehavior.HoverUnderline };
    // Opens index.html beside the executable through the shell, so its default handler opens it;
    // failures such as a missing file surface through Execute as an error box.
    link.LinkClicked += (s, e) => Execute(() => Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "index.html")) { UseShellExecute = true }));
    footer.Controls.Add(link, 1, 0); return footer;
  }

  /// <summary>
  /// A zero height becomes a percent row that shares the leftover space; several zeros split it
  /// evenly. For example, Stack(132, 0, 42) in a 640px-high panel leaves 466px for the middle row.
  /// </summary>
  private static TableLayoutPanel Stack(params int[] heights) {
    var panel = new TableLayoutPanel { Dock = DockStyle.Fill, Margin = Padding.Empty, ColumnCount = 1, RowCount = heights.Length }; panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
    foreach (var height in heights) panel.RowStyles.Add(height == 0 ? new RowStyle(SizeType.Percent, 100) : new RowStyle(SizeType.Absolute, height)); return panel;
  }
  /// <summary>
  /// UseMnemonic is off so an ampersand in a profile name shows literally. AutoEllipsis truncates
  /// long text; the full name and home are supplied as tooltips elsewhere.
  /// </summary>
  private static Label TextLabel(string text, Font font, Color color, ContentAlignment alignment = ContentAlignment.MiddleLeft) => new Label { Text = text, Font = font, ForeColor = color, TextAlign = alignment, Dock = DockStyle.Fill, Margin = Padding.Empty, AutoEllipsis = true, UseMnemonic = false };
  /// <summary>
  /// Relies on RefreshList setting each row's Tag to its profile. Yields null when no row is
  /// selected.
  /// </summary>
  private Profile Selected => list.SelectedRows.Count == 0 ? null : (Profile)list.SelectedRows[0].Tag;

  /// <summary>
  /// Flat-style button. Primary buttons are emerald with white text; others are card-colored with a
  /// light border.
  /// </summary>
  private static Button StyledButton(string text, bool primary) {
    var button = new Button { Text = text, Font = LabelFont, Height = 38, Margin = Padding.Empty, FlatStyle = FlatStyle.Flat, BackColor = primary ? Emerald : Card, ForeColor = primary ? Color.White : Ink, UseVisualStyleBackColor = false };
    button.FlatAppearance.BorderColor = primary ? Emerald : Line; button.FlatAppearance.MouseOverBackColor = primary ? Color.FromArgb(25, 117, 85) : Paper; button.FlatAppearance.MouseDownBackColor = primary ? Color.FromArgb(16, 82, 60) : Tint;
    // Flat buttons keep their BackColor when disabled, so this repaints them: enabled primary
    // gives Emerald, enabled secondary gives Card, and disabled gives Paper. The border stays
    // emerald only while a primary button is enabled.
    button.EnabledChanged += (s, e) => { button.BackColor = button.Enabled ? primary ? Emerald : Card : Paper; button.FlatAppearance.BorderColor = button.Enabled && primary ? Emerald : Line; }; return button;
  }
  private Button ActionButton(string text, Action action, bool primary = false) { var button = StyledButton(text, primary); button.Click += (s, e) => Execute(action); return button; }
  /// <summary>
  /// Reports the exception's message in a modal error box titled with the window caption; execution
  /// then returns normally to the event loop.
  /// </summary>
  private void Execute(Action action) { try { action(); } catch (Exception ex) { MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error); } }
  private void UpdateStatus() {
    // The three action buttons are enabled exactly when a row is selected. The placeholder text
    // distinguishes "no profiles yet" from "nothing selected", and the counter is refreshed on
    // every call.
    var current = Selected; open.Enabled = edit.Enabled = remove.Enabled = current != null; selectionName.Text = current == null ? "尚未选择配置" : current.Name; selectionBrowser.Text = current == null ? (profiles.Count == 0 ? "新建后，详情会显示在这里。" : "从列表中选择一项以查看详情。") : current.Browser; selectionBrowser.Font = current == null ? SmallFont : LabelFont; selectionBrowser.ForeColor = current == null ? Muted : Emerald; homeCaption.Visible = current != null; selectionHome.Text = current == null ? "" : current.Home; detailsTip.SetToolTip(selectionName, current == null ? null : current.Name); detailsTip.SetToolTip(selectionHome, current == null ? null : current.Home); count.Text = profiles.Count + " 个配置";
  }
  /// <summary>
  /// Rebuilds every row from profiles and selects the row whose Id equals id. If id is null or not
  /// found, nothing is selected.
  /// </summary>
  private void RefreshList(string id) {
    refreshing = true; list.SuspendLayout();
    // If several profiles share the Id, the last match wins because selected is overwritten on
    // each match. ClearSelection after setting CurrentCell drops the grid's automatic selection,
    // so only the matched row ends up selected.
    try { list.Rows.Clear(); DataGridViewRow selected = null; foreach (var profile in profiles) { var row = list.Rows[list.Rows.Add(profile.Name, profile.Browser, profile.Home)]; row.Tag = profile; row.Cells[0].ToolTipText = profile.Name; row.Cells[2].ToolTipText = profile.Home; if (profile.Id == id) selected = row; } list.CurrentCell = selected == null ? null : selected.Cells[0]; list.ClearSelection(); if (selected != null) selected.Selected = true; list.Visible = profiles.Count > 0; empty.Visible = profiles.Count == 0; }
    finally { list.ResumeLayout(); refreshing = false; }
    // Runs after refreshing is reset, so the side card reflects the final selection once.
    UpdateStatus();
  }
  /// <summary>
  /// Saves before touching state: if Matrix.Save throws, profiles and the grid stay unchanged and
  /// the exception reaches the caller's handler.
  /// </summary>
  private void Commit(List<Profile> next, string id) { Matrix.Save(next); profiles = next; RefreshList(id); }
  private void OpenProfile() { var profile = Selected; if (profile != null) Matrix.Launch(profile); }
  /// <summary>
  /// Removes every profile with the selected Id after a Yes confirmation. Passing null leaves no
  /// row selected afterwards.
  /// </summary>
  private void RemoveProfile() { var profile = Selected; if (profile == null || MessageBox.Show(this, "移除「" + profile.Name + "」？浏览器数据会保留在本机。", Text, MessageBoxButtons.YesNo) != DialogResult.Yes) return; Commit(profiles.Where(item => item.Id != profile.Id).ToList(), null); }
  /// <summary>
  /// A null argument creates a new profile; otherwise the given profile is edited in place in a
  /// copy of the list.
  /// </summary>
  private void Change(Profile current) {
    var title = current == null ? "新建浏览器配置" : "编辑浏览器配置";
    using (var dialog = new Form()) {
      dialog.Text = title; dialog.Font = BodyFont; dialog.BackColor = Paper; dialog.ForeColor = Ink; dialog.AutoScaleDimensions = new SizeF(96, 96); dialog.AutoScaleMode = AutoScaleMode.Dpi; dialog.ClientSize = new Size(520, 376); dialog.FormBorderStyle = FormBorderStyle.FixedDialog; dialog.StartPosition = FormStartPosition.CenterParent; dialog.MaximizeBox = dialog.MinimizeBox = dialog.ShowInTaskbar = dialog.ShowIcon = false;
      var name = new TextBox { Text = current == null ? "" : current.Name, MaxLength = 80, AccessibleName = "名称", BackColor = Card, ForeColor = Ink };
      var browser = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AccessibleName = "浏览器", BackColor = Card, ForeColor = Ink }; name.Anchor = browser.Anchor = AnchorStyles.Left | AnchorStyles.Right; name.Margin = browser.Margin = Padding.Empty;
      // The browser can only be chosen when creating. New profiles default to Chrome when
      // Matrix.BrowserPath finds it, otherwise to Edge.
      browser.Items.AddRange(new object[] { "Chrome", "Edge" }); browser.SelectedItem = current != null ? current.Browser : (Matrix.BrowserPath("Chrome") != null ? "Chrome" : "Edge"); browser.Enabled = current == null;
      var home = new TextBox { Text = current == null ? "about:blank" : current.Home, MaxLength = 2048, AccessibleName = "起始页", BackColor = Card, ForeColor = Ink, Anchor = AnchorStyles.Left | AnchorStyles.Right, Margin = Padding.Empty };
      var save = StyledButton("保存", true); var cancel = StyledButton("取消", false); cancel.DialogResult = DialogResult.Cancel;
      // A new profile gets a 32-character hex Id from the "N" GUID format; an edit keeps its Id.
      // Blank home text becomes about:blank. An invalid profile keeps the dialog open. The dialog
      // closes (DialogResult OK) only after Commit succeeds; a failure shows the message and
      // leaves the dialog open.
      save.Click += (s, e) => { var profile = new Profile { Id = current == null ? Guid.NewGuid().ToString("N") : current.Id, Name = name.Text.Trim(), Browser = (string)browser.SelectedItem, Home = string.IsNullOrWhiteSpace(home.Text) ? "about:blank" : home.Text.Trim() }; if (!Matrix.Valid(profile)) { MessageBox.Show(dialog, "请输入名称和有效的 HTTP(S) 网址，也可以将起始页留空。", Text); return; } try { var next = profiles.ToList(); if (current == null) next.Add(profile); else next[next.IndexOf(current)] = profile; Commit(next, profile.Id); dialog.DialogResult = DialogResult.OK; } catch (Exception ex) { MessageBox.Show(dialog, ex.Message, Text); } };
      // Rows: title, a gap, three label/field pairs (23/31), the hint, a filling spacer, then the
      // button bar.
      var fields = Stack(45, 15, 23, 31, 23, 31, 23, 31, 25, 0, 38); fields.Padding = new Padding(26, 18, 26, 24);
      fields.Controls.Add(TextLabel(title, SectionFont, Ink), 0, 0); fields.Controls.Add(TextLabel("名称", LabelFont, Ink), 0, 2); fields.Controls.Add(name, 0, 3); fields.Controls.Add(TextLabel("浏览器", LabelFont, Ink), 0, 4); fields.Controls.Add(browser, 0, 5); fields.Controls.Add(TextLabel("起始页", LabelFont, Ink), 0, 6); fields.Controls.Add(home, 0, 7); fields.Controls.Add(TextLabel("输入 HTTP(S) 网址，或留空以打开空白页。", SmallFont, Muted), 0, 8);
      // Right-to-left flow puts Save at the far right with Cancel just to its left.
      var actions = new FlowLayoutPanel { Dock = DockStyle.Fill, Margin = Padding.Empty, FlowDirection = FlowDirection.RightToLeft, WrapContents = false }; save.Width = cancel.Width = 96; cancel.Margin = new Padding(0, 0, 8, 0); actions.Controls.AddRange(new Control[] { save, cancel }); fields.Controls.Add(actions, 0, 10);
      // Enter triggers Save and Escape triggers Cancel. ShowDialog blocks until the dialog closes,
      // and the using block then disposes the dialog and its controls.
      dialog.Controls.Add(fields); dialog.AcceptButton = save; dialog.CancelButton = cancel; dialog.ActiveControl = name; dialog.ShowDialog(this);
    }
  }
}
