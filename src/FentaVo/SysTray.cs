/*
 * A Unity component that, from Start, runs a Windows Forms message loop on a thread-pool thread to
 * host a tray icon and its context menu. TrayContext creates the icon and fills the menu. Menu
 * items open preferences on another pool task, open the update window, show or hide the character
 * window, or end the task. Clicking an AdditionalSettings entry rebuilds the menu from that list.
 * The show/hide item reads and flips the shared CharacterHandler.isHidden flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Drawing;
using System.Windows.Forms;
using UnityEngine;
using DesktopAwoo.Utils.Menu.Asset;
using Application = System.Windows.Forms.Application;
namespace FentaVo
{
    public class SysTray : MonoBehaviour
    {
        /// <summary>
        /// Each entry becomes a menu item between the separator and the label, but changes to the
        /// list appear only after the menu is rebuilt.
        /// </summary>
        public static List<string> AdditionalSettings = new List<string>();
        public class TrayContext : ApplicationContext
        {
            NotifyIcon notifyIcon;
            ContextMenuStrip ContextMenu;

            public TrayContext()
            {
                // Exit is also hooked to ApplicationExit, so the icon is hidden and EndTask runs
                // when the loop ends this way too.
                Application.ApplicationExit += Exit;
                // Init has an event-handler signature, so it is called with nulls here to build
                // the icon and menu before anything else uses them.
                Init(null, null);

                notifyIcon.Visible = true;
            }

            async void SetPreferencesMenu(object Sender, System.EventArgs e)
            {
                // Startup.Prompt runs on a pool thread, so the tray's message loop is not blocked
                // while it runs.
                await Task.Run(() => Startup.Prompt());
            }

            void Init(object Sender, System.EventArgs e)
            {
                notifyIcon = new NotifyIcon();
                notifyIcon.Text = "Awooo!";
                notifyIcon.Icon = new Icon(MenuIcon.Icon_Ico);
                notifyIcon.Visible = true;

                ContextMenu = new ContextMenuStrip();

                InitContextMenuItem();

                notifyIcon.ContextMenuStrip = ContextMenu;
            }

            public void InitContextMenuItem()
            {
                ContextMenu.SuspendLayout();
                // Clearing first lets this method be called again to rebuild the menu without
                // duplicating items.
                ContextMenu.Items.Clear();

                ContextMenu.Items.Add("Preferences", null, SetPreferencesMenu);
                ContextMenu.Items.Add("Check Updates", null, MW_ShowUpdateMessage);

                ContextMenu.Items.Add("-");


                foreach (string data in AdditionalSettings)
                {
                    ContextMenu.Items.Add(data, null, UpdateButton);
                }

                if (AdditionalSettings.Count > 0)
                {
                    ContextMenu.Items.Add("-");

                }

                ContextMenu.Items.Add("Season 1 Ep 13.2");
                ContextMenu.Items.Add("-");

                // The label shows the action a click will take. This item must stay second-to-last
                // because ShowHideCharacter finds it by position.
                ContextMenu.Items.Add((CharacterHandler.isHidden) ? "Show" : "Hide", null, ShowHideCharacter);
                ContextMenu.Items.Add("Exit", null, Exit);

                ContextMenu.Size = new Size(153, 70);

                ContextMenu.ResumeLayout(false);
            }

            private void ShowHideCharacter(object Sender, System.EventArgs e)
            {
                if (CharacterHandler.isHidden)
                    WindowsSetting.ShowWindow();
                else
                    WindowsSetting.HideWindow();

                CharacterHandler.isHidden = !CharacterHandler.isHidden;

                // Count - 2 points at the toggle only while Exit is the last item and the toggle
                // sits just before it.
                ContextMenu.Items[ContextMenu.Items.Count - 2].Text = (CharacterHandler.isHidden) ? "Show" : "Hide";
            }

            void Exit(object Sender, System.EventArgs e)
            {
                // Hide tray icon
                notifyIcon.Visible = false;

                WindowsSetting.EndTask();
            }

            private void MW_ShowUpdateMessage(object sender, System.EventArgs e)
            {
                UpdatePrompt.Prompt();
            }

            private void UpdateButton(object sender, System.EventArgs e)
            {
                InitContextMenuItem();
            }
        }

        private async void RunTrayAsync() {
            await Task.Run(RunTray);
        }

        private void Start() {
            // RunTrayAsync is async void, so Start returns at once while the tray loop keeps
            // running on a pool thread.
            RunTrayAsync();
        }
        #region Context
        public ApplicationContext context;
        /// <summary>
        /// Application.Run blocks this pool thread for as long as the tray exists. The visual-style
        /// and text-rendering settings are applied before the first window is created.
        /// </summary>
        private void RunTray() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            context = new TrayContext();
            Application.Run(context);
        }
        #endregion
    }
}
