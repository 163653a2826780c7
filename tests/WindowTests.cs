/*
 * Tests of the native player window, reached through WindowsSetting.MyIntPtr and Window(). They
 * cover the tray Hide/Show and Exit items, and the window settings, whose effects must survive a
 * reset and a new Start. They also check how Minimizer clamps moves to the primary screen and the
 * ground line.
 */
using System.Linq;
using System.Windows.Forms;
using FentaVo;
using Xunit;
using Application = UnityEngine.Application;

public class WindowTests : SceneTest
{
    /// <summary>
    /// These are Win32 extended-style bits, read through GetWindowLong at GWL_EXSTYLE (-20).
    /// </summary>
    const int WS_EX_TOPMOST = 0x8, WS_EX_TRANSPARENT = 0x20;

    [Fact]
    public void TrayHideAndShowThePlayerWindow()
    {
        // The item is found by its text because that text toggles between "Hide" and "Show" on
        // each click.
        var item = TrayMenu(Start().Tray).Items.Cast<ToolStripItem>().Single(i => i.Text == "Hide");
        item.PerformClick();
        Assert.False(IsWindowVisible(WindowsSetting.MyIntPtr));
        Assert.Equal("Show", item.Text);
        item.PerformClick();
        Assert.True(IsWindowVisible(WindowsSetting.MyIntPtr));
        Assert.Equal("Hide", item.Text);
    }

    [Fact]
    public void TrayExitRemovesTheIconAndEndsTheProgram()
    {
        var tray = Start().Tray;
        var menu = TrayMenu(tray);
        bool ended = false;
        System.Action quit = () => ended = true;
        // The handler is removed before asserting, so it stays attached only for the Exit click.
        Application.quitting += quit;
        menu.Items.Cast<ToolStripItem>().Last().PerformClick();
        Application.quitting -= quit;
        Assert.True(ended);
        Assert.False(Get<NotifyIcon>(tray.context, "notifyIcon").Visible);
    }

    [Fact]
    public void WindowSettingsChangeThePlayerWindowAndSurviveARestart()
    {
        Start();
        var form = new Startup.SettingsForm();
        // AssertChanged lists the effects these indices must have, such as a width of 400 and a
        // target frame rate of 240.
        Get<ComboBox>(form, "cb_Size").SelectedIndex = 0;
        Get<ComboBox>(form, "cb_WindowPinTo").SelectedIndex = 1;
        Get<ComboBox>(form, "cb_WindowClickThrough").SelectedIndex = 1;
        Get<ComboBox>(form, "cb_TickRate").SelectedIndex = 5;
        Frames(1);
        AssertChanged();

        ResetSettings();
        // After the reset, InitBasic restores the default width of 300. The values checked after
        // Start must therefore come from the saved settings.
        WindowsSetting.Instance.InitBasic();
        Assert.Equal(300, Window().Bounds.Width);
        Start();
        AssertChanged();
    }

    static void AssertChanged()
    {
        var window = Window();
        Assert.Equal(400, window.Bounds.Width);
        Assert.Equal(WindowsSetting.Ground(window), window.Bottom);
        int style = GetWindowLong(WindowsSetting.MyIntPtr, -20);
        Assert.Equal(0, style & WS_EX_TOPMOST);
        Assert.Equal(WS_EX_TRANSPARENT, style & WS_EX_TRANSPARENT);
        Assert.Equal(240, Application.targetFrameRate);
    }

    [Fact]
    public void DragMoveKeepsTheWindowOnItsMonitorAndNeverBelowTheGround()
    {
        Start();
        Minimizer.Move(0, -200);
        Assert.True(WindowsSetting.AboveGround());
        // A huge drag down and left is clamped to the primary screen's left edge and to the ground
        // line.
        Minimizer.DragMove(-5000, 5000);
        Assert.Equal(Screen.PrimaryScreen.Bounds.Left, Window().Left);
        Assert.Equal(WindowsSetting.Ground(Window()), Window().Bottom);
        Assert.False(WindowsSetting.AboveGround());
        // Moving 20 pixels down from the ground must not take the window below it.
        Minimizer.Move(0, 20);
        Assert.False(WindowsSetting.AboveGround());
    }
}
