using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using FentaVo;
using UnityEngine;
using Application = UnityEngine.Application;

/// <summary>
/// Each test starts from the default settings, no saved data and no packages; the scene is built
/// by the start's own code.
/// </summary>
public class SceneTest : IDisposable
{
    static readonly string Defaults = Path.GetTempFileName();
    protected static readonly string Data = Application.dataPath;
    Process server;

    static SceneTest()
    {
        SettingsFile.Save();
        File.Copy(Data + "/Settings.data", Defaults, true);
    }

    public SceneTest()
    {
        // Forms left by earlier tests are finalized now, not while another thread draws.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        ResetSettings();
        File.Delete(Data + "/Settings.data");
        File.Delete(Data + "/User.data");
        if (Directory.Exists(Data + "/Packages")) Directory.Delete(Data + "/Packages", true);
        UserData.values.datas.Clear();
    }

    public void Dispose()
    {
        server?.Kill();
        // Forms made on this pool thread leave their context on it for the next work item.
        SynchronizationContext.SetSynchronizationContext(null);
    }

    /// <summary>The default settings in memory; the settings file stays as it is.</summary>
    protected static void ResetSettings()
    {
        string saved = Data + "/Settings.data";
        byte[] kept = File.Exists(saved) ? File.ReadAllBytes(saved) : null;
        File.Copy(Defaults, saved, true);
        SettingsFile.Load();
        File.Delete(saved);
        if (kept != null) File.WriteAllBytes(saved, kept);
    }

    protected static (BrickCodeAnimator Brick, SysTray Tray) Start()
    {
        // As on the player's main thread: no test context waits for the scripts' async void calls.
        SynchronizationContext.SetSynchronizationContext(null);
        Scene.Load();
        var scene = Scene.Build();
        Frames(2);
        // The tray comes up on its own thread; Mono's text measuring must not run on two at once.
        WaitFor(() => scene.Tray.context != null);
        return scene;
    }

    protected static void Frames(int count, float deltaTime = 1 / 60f)
    {
        for (int i = 0; i < count; i++) Player.Frame(deltaTime);
    }

    /// <summary>Puts the real cursor over a world point of the scene.</summary>
    protected static void Point(float x, float y)
    {
        var desktop = MonitorMapper.WorldToMonitorPosition(new Vector3(x, y));
        Cursor.Position = new System.Drawing.Point((int)desktop.x, (int)desktop.y);
    }

    protected static void Point(Transform part) => Point(part.position.x, part.position.y);

    /// <summary>Presses or releases the left button on the game view, then runs a frame.</summary>
    protected static void Press(bool down)
    {
        Player.MouseButton = down;
        Frames(1);
    }

    protected static WindowsSetting.RECT Window()
    {
        WindowsSetting.GetWindowRect(WindowsSetting.MyIntPtr, out var rect);
        return rect;
    }

    [DllImport("libwin32.so")] protected static extern bool IsWindowVisible(IntPtr hWnd);
    [DllImport("libwin32.so")] protected static extern int GetWindowLong(IntPtr hWnd, int index);

    protected static T Get<T>(object owner, string field) =>
        (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

    /// <summary>Clicks a label or panel as the user would.</summary>
    protected static void Click(Control control) =>
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });

    protected static void WaitFor(Func<bool> condition, bool pumpMessages = false, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > 10) throw new TimeoutException("waited at line " + line);
            if (pumpMessages) System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    protected static ContextMenuStrip TrayMenu(SysTray tray) => Get<ContextMenuStrip>(tray.context, "ContextMenu");

    /// <summary>The maker's server stand-in serving a folder on 127.0.0.1; returns its address.</summary>
    protected string Serve(string folder)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.GetDirectoryName(Data)}/server.py\" \"{folder}\" {port}") { UseShellExecute = false });
        WaitFor(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });
        return "http://127.0.0.1:" + port + "/";
    }

    protected static string TempFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        return folder;
    }
}
