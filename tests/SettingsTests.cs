/*
 * Tests that drive the tray menu and the preferences form, then check the static Settings values,
 * the form's controls and the scene objects those values drive. Start, TrayMenu, Get, Click,
 * WaitFor, Frames and ResetSettings come from SceneTest. Settings and SysTray.AdditionalSettings
 * are static, so each test sets only what it needs, and the tray test clears its additions in a
 * finally block.
 */
using System;
using Color = UnityEngine.Color;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FentaVo;
using UnityEngine;
using Xunit;

public class SettingsTests : SceneTest
{
    [Fact]
    public void TrayMenuListsItsEntriesAndRebuildsFromAnAdditionalOne()
    {
        // This is added before Start builds the tray, so the first menu already holds "Extra".
        SysTray.AdditionalSettings.Add("Extra");
        try
        {
            var menu = TrayMenu(Start().Tray);
            // Separators become "-", so one string comparison checks both the order of the entries
            // and where the separators sit.
            string Texts() => string.Join("|", menu.Items.Cast<ToolStripItem>().Select(i => i is ToolStripSeparator ? "-" : i.Text));
            Assert.Equal("Preferences|Check Updates|-|Extra|-|Season 1 Ep 13.2|-|Hide|Exit", Texts());
            SysTray.AdditionalSettings.Add("More");
            // Index 3 is "Extra": Preferences 0, Check Updates 1, separator 2. The next assertion
            // expects this click to rebuild the menu, so "More", added after the menu was built,
            // appears only afterwards.
            menu.Items[3].PerformClick();
            Assert.Equal("Preferences|Check Updates|-|Extra|More|-|Season 1 Ep 13.2|-|Hide|Exit", Texts());
        }
        finally
        {
            // This runs even when an assertion fails, so the shared list does not leak entries
            // into other tests.
            SysTray.AdditionalSettings.Clear();
        }
    }

    [Fact]
    public void PreferencesOpensTheWindowWhosePanelsSwitchAndWhoseCloseButtonHidesIt()
    {
        var preferences = TrayMenu(Start().Tray).Items[0];
        preferences.PerformClick();
        Startup.Prompt(); // a second call before the form is built
        // The form is reached through Startup.context, and every later control access goes through
        // form.Invoke, so it runs on the form's own thread.
        WaitFor(() => Startup.context != null && Startup.context.Visible);
        var form = Startup.context;
        Assert.Equal(System.Drawing.Color.Gainsboro, form.BackColor);
        // Each tuple names the label to click, the one panel that must then be visible, and the
        // Top that pnl_LeftBar must reach. For example, lbl_Sound gives pnl_SoundSetting and a Top
        // of 110.
        var tabs = new[] { ("lbl_General", "pnl_WindowSetting", 50), ("lbl_Sound", "pnl_SoundSetting", 110), ("lbl_FX", "pnl_FX", 150), ("lbl_Visual", "pnl_Visual", 190),
            ("lbl_Gesture", "pnl_Gesture", 230), ("lbl_Physics", "pnl_Physics", 270), ("lbl_Packages", "pnl_Packages", 310) };
        // The list is reversed, so the first click is lbl_Packages (310) and the last one returns
        // to General (50).
        foreach (var (label, panel, barY) in tabs.Reverse())
        {
            form.Invoke(new Action(() => Click(Get<Label>(form, label))));
            // This polls until the bar reaches barY, so the move does not have to finish within
            // the click.
            WaitFor(() => (int)form.Invoke(new Func<int>(() => Get<Panel>(form, "pnl_LeftBar").Top)) == barY);
            // Exactly one of the seven panels may be visible, and it must be the expected one.
            form.Invoke(new Action(() => Assert.Equal(new[] { panel }, tabs.Select(tab => Get<Panel>(form, tab.Item2)).Where(p => p.Visible).Select(p => p.Name == "" ? panel : p.Name))));
        }
        form.Invoke(new Action(() => Get<Button>(form, "btn_Close").PerformClick()));
        WaitFor(() => !form.Visible);
        // Close only hides the form: the same form object becomes visible again on the next
        // Preferences click.
        preferences.PerformClick();
        WaitFor(() => form.Visible);
    }

    [Fact]
    public void EveryChangeIsSavedAndShownAfterARestart()
    {
        // Loading a "Wolf" package gives cb_Character a second entry at index 1.
        PackageTests.MakePackage(DesktopAwoo.Utils.Packages.Folder, "Wolf", "1");
        DesktopAwoo.Utils.Packages.Load();
        var form = new Startup.SettingsForm();
        // Setting a control writes straight into Settings, as the next two assertions check, with
        // no save button involved.
        Get<CheckBox>(form, "cb_Stars").Checked = false;
        Get<ComboBox>(form, "cb_Doze_Gesture").SelectedIndex = 1;
        Get<ComboBox>(form, "cb_Character").SelectedIndex = 1;
        Assert.False(Settings.FX.Stars);
        Assert.Equal(1, Settings.Gesture.Doze);

        // Settings are reset and CharacterChanged is cleared before Start, so the values the new
        // form shows can only come from what was saved.
        ResetSettings();
        Settings.CharacterChanged = false; // as in a new process
        var look = Start().Brick.cubicParameter;
        form = new Startup.SettingsForm();
        Assert.False(Get<CheckBox>(form, "cb_Stars").Checked);
        Assert.Equal(1, Get<ComboBox>(form, "cb_Doze_Gesture").SelectedIndex);
        Assert.Equal(1, Get<ComboBox>(form, "cb_Character").SelectedIndex);
        // Character index 1 must be applied at startup: the look's model is the external model
        // that CharacterHandler loaded.
        Assert.Same(CharacterHandler.Instance.ExternalModel.gameObject, look.model.gameObject);
    }

    [Fact]
    public void LoadPreferencesAppliesHatGuiAndGestureSwitchesOnTheNextFrame()
    {
        var look = Start().Brick.cubicParameter;
        var form = new Startup.SettingsForm();
        Get<CheckBox>(form, "cb_MagaHat").Checked = true;
        Get<ComboBox>(form, "cb_GUI").SelectedIndex = 0;
        foreach (var gesture in new[] { "cb_HeadPat", "cb_BellyRub", "cb_Awoo", "cb_EarWiggle", "cb_DragHand" })
            Get<CheckBox>(form, gesture).Checked = false;
        // The switches take effect on a later frame, so nothing is asserted until two frames have
        // run.
        Frames(2);
        // The hat choice is applied through renderer colours: white shows the MAGA hat and clear
        // hides the normal one.
        Assert.Equal(Color.white, look.r_MagaHat.Color);
        Assert.Equal(Color.clear, look.r_NormalHat.Color);
        Assert.False(CanvasManager.Instance.gameObject.activeSelf);
        var colliders = ColliderManager.Instance;
        // Every collider tied to the five gestures switched off is inactive.
        foreach (var part in new[] { colliders.HeadTop, colliders.Belly, colliders.Mouth, colliders.EarLeft, colliders.EarRight, colliders.HandLeft, colliders.HandRight1 })
            Assert.False(part.activeSelf);
        // EyeLeft stays active, so the switches do not disable the whole collider set.
        Assert.True(colliders.EyeLeft.activeSelf);
    }

    [Fact]
    public void LoadWithoutASettingsFileKeepsTheSettings()
    {
        // With no Settings.data present, Load keeps the in-memory WindowSize of 2. It still raises
        // both flags so that listeners reapply, and it does not create the file.
        Settings.General.WindowSize = 2;
        Settings.ValueUpdated = Settings.CharacterChanged = false;
        SettingsFile.Load();
        Assert.Equal(2, Settings.General.WindowSize);
        Assert.True(Settings.ValueUpdated && Settings.CharacterChanged);
        Assert.False(File.Exists(Data + "/Settings.data"));
    }
}
