using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class WorkspaceTests : Fresh {
  [Fact]
  public void StartListsTheSavedProfilesAndReturnsZeroWhenClosed() {
    Matrix.Save(new List<Profile> { Sample("工作"), Sample("生活", "Edge") });
    Assert.Equal(0, Main(form => {
      Assert.Equal("矩阵工作台", form.Text);
      Assert.Equal(new[] { "工作", "生活" }, Grid(form).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
      Assert.True(Shows(form, "2 个配置")); Assert.False(Shows(form, "还没有浏览器配置"));
    }, Close));
  }

  [Fact]
  public void CreateRejectsBadInputThenSavesListsAndSelects() {
    Assert.Equal(0, Main(
      form => { Assert.True(Shows(form, "还没有浏览器配置")); Click(form, "创建第一个配置"); },
      Fill("", "file:///etc/", browser => Assert.Equal("Edge", browser.SelectedItem)),
      Answer("请输入名称和有效的 HTTP(S) 网址，也可以将起始页留空。"),
      dialog => { Assert.Equal("file:///etc/", Named<TextBox>(dialog, "起始页").Text); Fill("空白", " ")(dialog); },
      form => Click(form, "＋ 新建配置"),
      Fill(" 工作 ", "https://example.com/a"),
      form => { Assert.Equal("工作", ((Profile)Grid(form).SelectedRows.Cast<DataGridViewRow>().Single().Tag).Name); Assert.True(Shows(form, "2 个配置")); },
      Close));
    var saved = Matrix.Load();
    Assert.Equal(new[] { "空白:about:blank", "工作:https://example.com/a" }, saved.Select(p => p.Name + ":" + p.Home));
    Assert.All(saved, p => Assert.Equal("Edge", p.Browser));
  }

  [Fact]
  public void EditKeepsTheIdAndLocksTheBrowser() {
    var profile = Sample("旧名");
    Matrix.Save(new List<Profile> { profile });
    Main(form => { Select(form, 0); Click(form, "编辑"); },
      Fill("新名", "http://example.org/", browser => Assert.False(browser.Enabled)), Close);
    var saved = Matrix.Load().Single();
    Assert.Equal(new[] { profile.Id, "新名", "Chrome", "http://example.org/" }, new[] { saved.Id, saved.Name, saved.Browser, saved.Home });
  }

  [Fact]
  public void RemoveAsksFirstAndKeepsTheProfileOnNo() {
    Matrix.Save(new List<Profile> { Sample("工作") });
    var prompt = "移除「工作」？浏览器数据会保留在本机。";
    Main(form => { Select(form, 0); Click(form, "移除"); }, Answer(prompt, DialogResult.No),
      form => { Assert.Single(Matrix.Load()); Click(form, "移除"); }, Answer(prompt, DialogResult.Yes),
      form => Assert.True(Shows(form, "还没有浏览器配置")), Close);
    Assert.Empty(Matrix.Load());
  }

  [Fact]
  public void OpenStartsTheBrowserWithTheProfilesOwnFolderOrSaysItIsMissing() {
    var edge = Sample("生活", "Edge");
    Matrix.Save(new List<Profile> { edge });
    // A recorder at the path where BrowserPath looks for Chrome under Mono.
    var chrome = Path.Combine(Folder, "Google", "Chrome", "Application", "chrome.exe"); var log = chrome + ".log";
    Directory.CreateDirectory(Path.GetDirectoryName(chrome));
    File.WriteAllText(chrome, "#!/bin/sh\nprintf '%s\\n' \"$@\" >> \"$0.log\"\n");
    Process.Start("chmod", "+x \"" + chrome + "\"").WaitForExit();
    Main(form => Click(form, "＋ 新建配置"), Fill("工作", "https://example.com/a?b=1", browser => Assert.Equal("Chrome", browser.SelectedItem)),
      form => Click(form, "打开窗口"), form => { Select(form, 0); Click(form, "打开窗口"); }, Answer("找不到 Edge，请先安装浏览器。"), Close);
    var folder = Matrix.ProfileDirectory(Matrix.Load()[1]);
    Assert.True(SpinWait.SpinUntil(() => File.Exists(log) && File.ReadAllLines(log).Length >= 3, 10000));
    Thread.Sleep(500);
    Assert.Equal(new[] { "--user-data-dir=" + folder, "--new-window", "https://example.com/a?b=1" }, File.ReadAllLines(log));
    Assert.True(Directory.Exists(folder)); Assert.False(Directory.Exists(Matrix.ProfileDirectory(edge)));
  }

  [Theory]
  [InlineData("[{\"Id\":\"0123456789abcdef0123456789abcdef\",\"Name\":\"甲\",\"Browser\":\"Chrome\",\"Home\":\"about:blank\"},{\"Id\":\"0123456789ABCDEF0123456789ABCDEF\",\"Name\":\"乙\",\"Browser\":\"Edge\",\"Home\":\"about:blank\"}]")]
  [InlineData("[{\"Id\":\"0123456789abcdef0123456789abcdef\",\"Name\":\"甲\",\"Browser\":\"Firefox\",\"Home\":\"about:blank\"}]")]
  public void BadDataFileIsReportedAndLeftAsItWas(string json) {
    Directory.CreateDirectory(Matrix.Data); File.WriteAllText(Matrix.FilePath, json);
    var before = File.ReadAllBytes(Matrix.FilePath);
    Assert.Equal(1, Main(Answer("配置文件包含无效或重复记录。原文件已保留。\n" + Matrix.FilePath)));
    Assert.Equal(before, File.ReadAllBytes(Matrix.FilePath));
  }

  [Fact]
  public void SecondCopyOnlySaysTheWorkspaceIsOpen() {
    using (var held = new ManualResetEventSlim()) using (var release = new ManualResetEventSlim()) {
      var holder = new Thread(() => { using (var mutex = new Mutex(true, "Local\\MatrixWorkspace-" + Environment.UserName)) { held.Set(); release.Wait(); mutex.ReleaseMutex(); } });
      holder.Start(); held.Wait();
      try { Assert.Equal(0, Main(Answer("工作台已打开。"))); }
      finally { release.Set(); holder.Join(); }
    }
  }
}
