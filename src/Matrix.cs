/*
 * Keeps a list of browser profiles in a JSON file under the user's local application data and
 * starts Chrome or Edge with a separate user data directory per profile. Main either runs a
 * self-test or shows a Workspace window, guarded by a per-user named mutex so that a second
 * instance shows a message and exits. Load and Save always read or write the whole list; Load
 * rejects the file if any record fails Valid or two ids repeat. Launch re-checks the profile
 * through ProfileDirectory before building the command line, so the paths and arguments rest on
 * Valid's rules.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Web.Script.Serialization;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

public class Profile
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Browser { get; set; }
    public string Home { get; set; }
}

internal static class Matrix
{
    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool SetProcessDPIAware();
    /// <summary>
    /// Data is writable so SelfTest can redirect it, and FilePath is recomputed on every read, so
    /// it follows that change.
    /// </summary>
    internal static string Data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MatrixWorkspace", "Data");
    internal static string FilePath { get { return Path.Combine(Data, "profiles.json"); } }
    private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

    [STAThread]
    private static int Main(string[] args)
    {
        // Only an argument list of exactly "--self-test" runs the test; any other arguments fall
        // through to a normal start.
        if (args.SequenceEqual(new[] {"--self-test"})) return SelfTest();
        if (Environment.OSVersion.Version.Major >= 6) SetProcessDPIAware();
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        using (Mutex once = new Mutex(false, "Local\\MatrixWorkspace-" + Environment.UserName))
        {
            bool owned;
            // WaitOne(0) returns at once; an abandoned mutex still grants ownership to this
            // thread, so it counts as owned.
            try { owned = once.WaitOne(0); }
            catch (AbandonedMutexException) { owned = true; }
            if (!owned) { MessageBox.Show("工作台已打开。", "矩阵工作台"); return 0; }
            // This try is reached only after ownership is held, so the finally's ReleaseMutex
            // always runs on an owned mutex.
            try
            {
                using (Icon icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath))
                using (Workspace form = new Workspace())
                {
                    if (icon != null) form.Icon = icon;
                    Application.Run(form);
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message, "矩阵工作台", MessageBoxButtons.OK, MessageBoxIcon.Error); return 1; }
            finally { once.ReleaseMutex(); }
        }
        return 0;
    }

    internal static List<Profile> Load()
    {
        if (!File.Exists(FilePath)) return new List<Profile>();
        List<Profile> profiles = Json.Deserialize<List<Profile>>(File.ReadAllText(FilePath));
        // Ids that differ only in letter case count as duplicates.
        if (profiles == null || profiles.Any(p => !Valid(p)) || profiles.Select(p => p.Id).Distinct(StringComparer.OrdinalIgnoreCase).Count() != profiles.Count)
            throw new InvalidDataException("配置文件包含无效或重复记录。原文件已保留。\n" + FilePath);
        return profiles;
    }

    internal static bool Valid(Profile p)
    {
        Guid id;
        // The "N" format means 32 hex digits with no hyphens.
        if (p == null || !Guid.TryParseExact(p.Id, "N", out id) || string.IsNullOrWhiteSpace(p.Name) || p.Name.Length > 80) return false;
        if (p.Browser != "Chrome" && p.Browser != "Edge") return false;
        // about:blank is the only non-http value accepted.
        if (p.Home == "about:blank") return true;
        // Quotes and backslashes are refused because Launch wraps the page in double quotes on the
        // command line.
        if (p.Home == null || p.Home.Length > 2048 || p.Home.Any(c => char.IsControl(c) || c == '"' || c == '\\')) return false;
        Uri uri;
        // Addresses carrying user info, such as user:pass@host, are refused.
        if (!Uri.TryCreate(p.Home, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https") || uri.UserInfo.Length != 0) return false;
        return true;
    }

    internal static void Save(List<Profile> profiles)
    {
        Directory.CreateDirectory(Data);
        string temp = FilePath + "." + Guid.NewGuid().ToString("N") + ".tmp";
        try
        {
            File.WriteAllText(temp, Json.Serialize(profiles), new UTF8Encoding(false));
            // File.Replace needs an existing target, so the first save moves the temp file into
            // place instead.
            if (File.Exists(FilePath)) File.Replace(temp, FilePath, null); else File.Move(temp, FilePath);
        }
        finally { if (File.Exists(temp)) File.Delete(temp); }
    }

    internal static string BrowserPath(string name)
    {
        // Any name other than "Chrome" maps to Edge.
        string relative = name == "Chrome" ? @"Google\Chrome\Application\chrome.exe" : @"Microsoft\Edge\Application\msedge.exe";
        // Program Files is searched first, then the x86 folder, then local app data; null means no
        // copy was found.
        return new[] { Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) }
            .Where(folder => !string.IsNullOrWhiteSpace(folder)).Select(folder => Path.Combine(folder, relative)).FirstOrDefault(File.Exists);
    }

    internal static string ProfileDirectory(Profile p)
    {
        if (!Valid(p)) throw new InvalidDataException("浏览器配置无效。");
        // After Valid, the id is 32 hex digits, so it cannot add path separators.
        return Path.Combine(Data, "Profiles", p.Id);
    }

    internal static void Launch(Profile p)
    {
        string directory = ProfileDirectory(p);
        string executable = BrowserPath(p.Browser);
        if (executable == null) throw new FileNotFoundException("找不到 " + p.Browser + "，请先安装浏览器。");
        Directory.CreateDirectory(directory);
        string page = p.Home == "about:blank" ? p.Home : new Uri(p.Home).AbsoluteUri;
        // The handle is disposed at once; the browser keeps running and is not waited on.
        using (Process.Start(new ProcessStartInfo(executable, "--user-data-dir=\"" + directory + "\" --new-window \"" + page + "\"") { UseShellExecute = false })) { }
    }

    private static int SelfTest()
    {
        // Return codes: 2 first checks, 3 round-trip, 4 file scheme accepted, 5 duplicates loaded;
        // only 0 means every check passed.
        Data = Path.Combine(Path.GetTempPath(), "MatrixSmoke-" + Guid.NewGuid().ToString("N"));
        try
        {
            var chrome = new Profile { Id = Guid.NewGuid().ToString("N"), Name = "测试", Browser = "Chrome", Home = "about:blank" };
            var edge = new Profile { Id = Guid.NewGuid().ToString("N"), Name = "测试二", Browser = "Edge", Home = "https://example.com/" };
            if (Load().Count != 0 || !Valid(chrome) || !Valid(edge) || ProfileDirectory(chrome) == ProfileDirectory(edge)) return 2;
            // The second save overwrites an existing file, exercising the Replace branch.
            Save(new List<Profile> { chrome }); Save(new List<Profile> { chrome, edge });
            if (Load().Count != 2 || Load()[0].Name != chrome.Name) return 3;
            edge.Home = "file:///C:/Windows/"; if (Valid(edge)) return 4;
            Save(new List<Profile> { chrome, chrome });
            try { Load(); } catch (InvalidDataException) { return 0; }
            return 5;
        }
        finally { if (Directory.Exists(Data)) Directory.Delete(Data, true); }
    }
}
