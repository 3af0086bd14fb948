using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// WinForms under Mono crashes when two message loops run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own data folder and its own XDG_DATA_HOME, where Mono's LocalApplicationData
/// and so BrowserPath look for the browsers.
/// </summary>
public abstract class Fresh : IDisposable {
  protected readonly string Folder = Path.Combine(Path.GetTempPath(), "MatrixTest-" + Guid.NewGuid().ToString("N"));
  protected Fresh() { Directory.CreateDirectory(Folder); Matrix.Data = Path.Combine(Folder, "Data"); Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder); }
  public void Dispose() { Directory.Delete(Folder, true); }

  protected static Profile Sample(string name, string browser = "Chrome", string home = "https://example.com/") => new Profile { Id = Guid.NewGuid().ToString("N"), Name = name, Browser = browser, Home = home };

  /// <summary>
  /// Runs Matrix.Main on an STA thread. Each step is handed the newest visible form on a timer
  /// tick, one step at a time, so the steps answer the windows and modal boxes the program opens.
  /// </summary>
  protected static int Main(params Action<Form>[] steps) {
    int result = -1, next = 0; bool posted = false; Exception error = null;
    var thread = new Thread(() => {
      var timer = new System.Windows.Forms.Timer { Interval = 150 };
      timer.Tick += (s, e) => {
        var top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
        if (top == null || next == steps.Length || error != null || posted) return;
        // Mono does not fire a timer again while its Tick runs, so the step is posted instead: a
        // step that opens a modal box returns only once a later step has answered it.
        var step = steps[next++]; posted = true;
        top.BeginInvoke((Action)(() => {
          posted = false;
          try { step(top); }
          catch (Exception ex) { error = error ?? ex; foreach (var form in Application.OpenForms.Cast<Form>().Reverse().ToList()) form.Close(); }
        }));
      };
      timer.Start();
      try { result = (int)typeof(Matrix).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] }); }
      catch (Exception ex) { error = error ?? ex; }
      timer.Dispose();
    }) { IsBackground = true };
    thread.SetApartmentState(ApartmentState.STA); thread.Start();
    if (!thread.Join(60000)) throw new TimeoutException("The program did not return; step " + next + " of " + steps.Length + " was next.");
    if (error != null) throw new Exception("Step " + next + " failed.", error);
    Assert.Equal(steps.Length, next);
    return result;
  }

  protected static IEnumerable<T> All<T>(Control root) where T : Control => root.Controls.Cast<Control>().SelectMany(c => All<T>(c).Concat(c is T ? new[] { (T)c } : new T[0]));
  protected static T Named<T>(Form form, string name) where T : Control => All<T>(form).Single(c => c.AccessibleName == name);
  protected static void Click(Form form, string text) => All<Button>(form).Single(b => b.Text == text).PerformClick();
  protected static DataGridView Grid(Form form) => Named<DataGridView>(form, "浏览器配置列表");
  protected static void Select(Form form, int row) => Grid(form).Rows[row].Selected = true;
  protected static bool Shows(Form form, string text) => All<Label>(form).Any(l => l.Visible && l.Text == text);

  /// <summary>Reads a message box's text (Mono keeps it in a field) and answers it.</summary>
  protected static Action<Form> Answer(string text, DialogResult answer = DialogResult.OK) => box => {
    Assert.Equal(text, (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
    box.DialogResult = answer;
  };
  /// <summary>Fills the profile dialog and clicks 保存.</summary>
  protected static Action<Form> Fill(string name, string home, Action<ComboBox> browser = null) => dialog => {
    if (browser != null) browser(Named<ComboBox>(dialog, "浏览器"));
    Named<TextBox>(dialog, "名称").Text = name; Named<TextBox>(dialog, "起始页").Text = home; Click(dialog, "保存");
  };
  protected static readonly Action<Form> Close = form => form.Close();
}
