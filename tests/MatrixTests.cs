using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class MatrixTests {
  [Fact]
  public void SelfTestOfTheBuiltProgramPasses() {
    using (var run = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Matrix.exe") + "\" --self-test") { UseShellExecute = false })) {
      Assert.True(run.WaitForExit(60000)); Assert.Equal(0, run.ExitCode);
    }
  }

  [Fact]
  public void ProductPageLiesWhereTheFooterLinkOpensIt() {
    var page = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "index.html"));
    Assert.StartsWith("<!DOCTYPE html>", page); Assert.Contains("<title>矩阵工作台", page);
  }

  [Fact]
  public void ValidChecksIdNameBrowserAndStartPage() {
    Func<Action<Profile>, bool> valid = change => { var p = new Profile { Id = Guid.NewGuid().ToString("N"), Name = "工作", Browser = "Edge", Home = "https://example.com/path?q=1" }; change(p); return Matrix.Valid(p); };
    Assert.True(valid(p => { }));
    Assert.True(valid(p => p.Home = "about:blank"));
    Assert.True(valid(p => p.Name = new string('名', 80)));
    Assert.False(valid(p => p.Id = Guid.NewGuid().ToString()));
    Assert.False(valid(p => p.Id = "not-an-id"));
    Assert.False(valid(p => p.Name = " "));
    Assert.False(valid(p => p.Name = new string('名', 81)));
    Assert.False(valid(p => p.Browser = "chrome"));
    Assert.False(valid(p => p.Home = "ftp://example.com/"));
    Assert.False(valid(p => p.Home = "https://example.com/\"a"));
    Assert.False(valid(p => p.Home = "https://example.com/\\a"));
    Assert.False(valid(p => p.Home = "https://example.com/\ta"));
    Assert.False(valid(p => p.Home = "https://user:pass@example.com/"));
    Assert.False(valid(p => p.Home = "https://example.com/" + new string('a', 2029)));
    Assert.True(valid(p => p.Home = "https://example.com/" + new string('a', 2028)));
  }
}
