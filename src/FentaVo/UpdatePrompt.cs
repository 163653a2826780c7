/*
 * Shows a small window that checks for a newer version. It compares the first line of the local
 * Version.txt with the first line of a text file downloaded from MASCOT_VERSION_URL, or from a
 * fixed address when that variable is unset. If the versions differ or the local file cannot be
 * read, it starts CoreUpdater.exe and ends the task, or opens the download page when the updater
 * is missing. IsOpen allows one window at a time: it is set before the window's pool-thread loop
 * starts and is cleared when the form closes.
 */
using System.Windows.Forms;
using System.Drawing;
using DesktopAwoo.Utils.Menu.Asset;
using System.Threading.Tasks;
using System.Diagnostics;
using System.IO;
using System;
using Font = System.Drawing.Font;

namespace FentaVo
{
    public static class UpdatePrompt
    {
        /// <summary>
        /// While true, further Prompt calls return without opening a second window.
        /// </summary>
        static bool IsOpen = false;
        public static void Prompt()
        {
            OpenConsole();
        }

        async static void OpenConsole()
        {
            if (IsOpen)
                return;

            IsOpen = true;
            // The form gets its own message loop on a pool thread, independent of the tray thread.
            // The text rendering default throws on a pool thread that held an earlier window, such
            // as the last update window; the tray set it already.
            await Task.Run(() =>
            {
                Application.EnableVisualStyles();
                try { Application.SetCompatibleTextRenderingDefault(false); } catch (InvalidOperationException) { }

                Application.Run(new UpdateForm());
            });
        }

        public class UpdateForm : Form
        {

            private Label label = new Label();
            private enum DpiAwareness
            {
                None = 0,
                SystemAware = 1,
                PerMonitorAware = 2
            }

            [System.Runtime.InteropServices.DllImport("Shcore.dll", EntryPoint = "SetProcessDpiAwareness")]
            static extern int SetProcessDpiAwareness(int awareness);
            public UpdateForm()
            {
                SuspendLayout();
                FormClosed += Prompt_FormClosed;
                FormBorderStyle = FormBorderStyle.FixedSingle;
                Name = "DesktopAwoo";
                Size = new Size(300, 100);
                // The icon file is loaded from the Icons folder under Unity's data path.
                Icon = new Icon(UnityEngine.Application.dataPath + "\\Icons\\Untitled.ico");

                label.Font = new Font("Microsoft Sans Serif", 13);
                label.AutoSize = true;

                Controls.Add(label);

                // The layout is designed at 96 DPI, and Dpi scaling resizes it to the screen's
                // actual DPI.
                AutoScaleDimensions = new SizeF(96.0F, 96.0F);
                AutoScaleMode = AutoScaleMode.Dpi;

                ResumeLayout(false);

                // The status text is set before the first await, so the window opens showing
                // "Checking Updates...". The result replaces it after the download finishes.
                Prompt();
            }

            private void ChangeText(string s)
            {
                label.Text = s;
                // Centres the label horizontally at a fixed y of 21. For example, a form width of
                // 300 and a label width of 180 give x = 150 - 90 = 60.
                label.Location = new Point((int)(Width * 0.5f) - (int)(label.Size.Width * 0.5f), 21);
            }

            private void Prompt_FormClosed(object sender, FormClosedEventArgs e)
            {
                IsOpen = false;
            }

            async void Prompt()
            {
                ChangeText("Checking Updates...");

                // This stays null if Version.txt cannot be read, and a null value leads to the
                // update branch below.
                string[] localData = null;

                try
                {
                    // Splitting on both '\r' and '\n' leaves empty entries between CRLF lines, but
                    // only element 0, the first line, is used.
                    localData = System.IO.File.ReadAllText("Version.txt").Split(new[] { '\r', '\n' });

                }
                catch { }

                string[] data;
                // An error status or an unreachable server is no version: nothing is updated.
                try
                {
                    var onlineData = await new System.Net.Http.HttpClient().GetAsync(Environment.GetEnvironmentVariable("MASCOT_VERSION_URL") ?? "https://updates.example/Version.txt");
                    data = (await onlineData.EnsureSuccessStatusCode().Content.ReadAsStringAsync()).Split(new[] { '\r', '\n' });
                }
                catch (System.Net.Http.HttpRequestException)
                {
                    ChangeText("Could not check for updates");
                    return;
                }

                // Only an exact match of the first lines counts as up to date. Any difference,
                // whether the local version is older or newer, takes the update branch.
                if (localData != null && localData.Length > 0 && localData[0] == data[0])
                {
                    ChangeText("No new updates :3");
                }
                else
                {
                    // The relative path is resolved against the current working directory, as is
                    // Version.txt.
                    if (System.IO.File.Exists("CoreUpdater.exe"))
                    {
                        Process.Start("CoreUpdater.exe");
                        WindowsSetting.EndTask();
                    }
                    else
                    {
                        ChangeText("Auto update not found");
                        // The download page address is passed to Process.Start so the user can
                        // update by hand.
                        Process.Start("https://updates.example/");
                    }
                }
            }
        }
    }


}
