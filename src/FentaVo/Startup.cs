/*
 * Builds and runs the app's settings window: a borderless form with a sidebar of section labels,
 * one stacked 350 by 430 panel per section, and a packages tab that lists either installed
 * packages or a downloaded catalogue. Prompt creates the form on its own thread with its own
 * message loop the first time it is called, and later calls only show it again; the close button
 * only hides it, so the same SettingsForm is reused. The static useBlur flag, set by Prompt before
 * the form is built, decides whether a nearly invisible SidebarForm is placed under the form's
 * see-through sidebar to take clicks and drags. Every settings control feeds one handler,
 * Setting_Changed, which copies the whole UI into the shared Settings object, raises its change
 * flags and saves the file. A timer on the form's thread slides two accent bars toward positions
 * chosen by the tab handlers.
 */
using DesktopAwoo.Utils;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace FentaVo
{
    /// <summary>
    /// Static entry point and shared state for the settings window. The nested form classes read
    /// useBlur directly, so it must be set before a SettingsForm is constructed.
    /// </summary>
    public static class Startup
    {
        /// <summary>
        /// Written on the worker thread that runs the form and read by later Prompt calls on other
        /// threads. It is assigned before Application.Run, so it can be non-null while its window
        /// handle does not exist yet.
        /// </summary>
        public static SettingsForm context;
        public static string[] PackageList;
        /// <summary>
        /// isStarted makes the thread start only once; useBlur is read by the SettingsForm
        /// constructor, ShowForm, HideForm and the drag handlers.
        /// </summary>
        private static bool isStarted, useBlur;

        /// <summary>
        /// Runs on the caller's thread. The first call starts a separate thread that owns the
        /// settings form and its message loop, and later calls only show that existing form again,
        /// on the form's own thread.
        /// useBlur is recomputed on every call, so ShowForm and HideForm follow the latest check.
        /// </summary>
        public static async void Prompt()
        {
            // The blur path needs Windows 10 version 1803 (build 17134) or later. On any other
            // version, or an older build, the form uses a plain grey background and no sidebar
            // overlay.
            useBlur = (JCS.OSVersionInfo.MajorVersion == 10) && (JCS.OSVersionInfo.BuildVersion >= 17134);

            // isStarted is set before the thread starts. A second call that arrives before the
            // form's window exists shows nothing: the form is shown once its loop starts.
            if (isStarted)
            {
                // Invoke runs ShowForm on the form's own thread, as WinForms requires for control
                // calls, and it needs a created handle, which is why IsHandleCreated is checked
                // first. The call blocks until ShowForm has run there.
                if (context != null && context.IsHandleCreated) context.Invoke(new Action(context.ShowForm));
                return;
            }

            isStarted = true;
            // Application.Run below blocks this pool thread for as long as the form's message loop
            // runs, so the awaited task only completes when that loop ends and the rest of Prompt
            // returns to its caller at the first await.
            await System.Threading.Tasks.Task.Run(() =>
            {
                // These two calls must come before any form is created on this thread. The second
                // throws on a pool thread that held an earlier window; the tray set it already.
                Application.EnableVisualStyles();
                try { Application.SetCompatibleTextRenderingDefault(false); } catch (InvalidOperationException) { }
                // The whole UI is built here, on the thread that will pump its messages; the
                // constructor also loads the installed package list and reads Settings for every
                // control's starting value.
                context = new SettingsForm();
                // Shows the form and runs its message loop on this thread. The animation timer,
                // every event handler and the async Browse continuation all run here.
                Application.Run(context);
            });
        }

        /// <summary>
        /// Borderless, nearly transparent companion window used only when blur is on. It sits where
        /// the settings form's sidebar is, and its buttons line up with the sidebar labels, so
        /// clicks that fall through the settings form's transparent sidebar land on a button whose
        /// Click the settings form has wired to the matching tab handler.
        /// </summary>
        public class SidebarForm : Form
        {
            /// <summary>
            /// Each button is placed at the same spot as a label or link in SettingsForm; moving
            /// one without the other breaks the click mapping in blur mode.
            /// </summary>
            public Button Button_General = new Button(),
            Button_Sound = new Button(),
            Button_FX = new Button(),
            Button_Visual = new Button(),
            Button_Gesture = new Button(),
            Button_Physics = new Button(),
            Button_Packages = new Button(),
            Button_Discord = new Button(),
            Button_Patreon = new Button(),
            Button_SpecialThanks = new Button();

            public SidebarForm()
            {
                // Window properties are set before the buttons are added; the 150 by 480 size
                // matches the sidebar width and the settings form height.
                InitializeForm();
                InitializeButtons();
            }

            void InitializeForm()
            {
                ShowInTaskbar = false;
                // Opacity near zero keeps the window and its buttons almost invisible while they
                // still exist on screen to be clicked.
                Opacity = 0.01f;
                Size = new Size(150, 480);
                FormBorderStyle = FormBorderStyle.None;
                TopMost = true;
                MaximizeBox = false;
                MinimizeBox = false;
            }

            void InitializeButtons()
            {
                // The Y positions 50, 110, 150, 190, 230, 270 and 310 are the same values passed
                // to AnimateLeft by the matching tab handlers, and each label in InitializeSidebar
                // sits at or near the same height.
                Button_General.Cursor = Cursors.Hand;
                Button_General.Location = new Point(0, 50);
                Button_General.Size = new Size(150, 25);
                Controls.Add(Button_General);

                Button_Sound.Cursor = Cursors.Hand;
                Button_Sound.Location = new Point(0, 110);
                Button_Sound.Size = new Size(150, 25);
                Controls.Add(Button_Sound);

                Button_FX.Cursor = Cursors.Hand;
                Button_FX.Location = new Point(0, 150);
                Button_FX.Size = new Size(150, 25);
                Controls.Add(Button_FX);

                Button_Visual.Cursor = Cursors.Hand;
                Button_Visual.Location = new Point(0, 190);
                Button_Visual.Size = new Size(150, 25);
                Controls.Add(Button_Visual);

                Button_Gesture.Cursor = Cursors.Hand;
                Button_Gesture.Location = new Point(0, 230);
                Button_Gesture.Size = new Size(150, 25);
                Controls.Add(Button_Gesture);

                Button_Physics.Cursor = Cursors.Hand;
                Button_Physics.Location = new Point(0, 270);
                Button_Physics.Size = new Size(150, 25);
                Controls.Add(Button_Physics);

                Button_Packages.Cursor = Cursors.Hand;
                Button_Packages.Location = new Point(0, 310);
                Button_Packages.Size = new Size(150, 25);
                Controls.Add(Button_Packages);

                // These three smaller buttons sit at the X and Y of the link labels created in
                // InitializeSidebar.
                Button_Discord.Cursor = Cursors.Hand;
                Button_Discord.Location = new Point(30, 370);
                Button_Discord.Size = new Size(83, 19);
                Controls.Add(Button_Discord);

                Button_Patreon.Cursor = Cursors.Hand;
                Button_Patreon.Location = new Point(30, 405);
                Button_Patreon.Size = new Size(75, 17);
                Controls.Add(Button_Patreon);

                Button_SpecialThanks.Cursor = Cursors.Hand;
                Button_SpecialThanks.Location = new Point(30, 425);
                Button_SpecialThanks.Size = new Size(51, 17);
                Controls.Add(Button_SpecialThanks);
            }
        }

        /// <summary>
        /// The settings window itself. Its constructor builds every control from the current
        /// Settings values, and every later change flows back through Setting_Changed; the tab
        /// handlers only switch which stacked panel is visible.
        /// </summary>
        public class SettingsForm : Form
        {
            #region Native Method

            /// <summary>
            /// The overlay is shown before the form itself so both appear together; without blur,
            /// Overlay is null and is not touched.
            /// </summary>
            public void ShowForm()
            {
                if (useBlur) Overlay.Show();
                Show();
            }

            /// <summary>
            /// Hides the overlay too, since in blur mode it is a separate top-level window that
            /// would otherwise stay on screen.
            /// </summary>
            public void HideForm()
            {
                if (useBlur) Overlay.Hide();
                Hide();
            }

            [DllImport("Shcore.dll")]
            static extern int SetProcessDpiAwareness(int Value);

            enum ProcessDpiAwareness
            {
                None = 0,
                SystemAware = 1,
                PerMonitorAware = 2
            }

            /// <summary>
            /// Native call used by EnableBlur to pass an accent policy to the window; the struct
            /// below carries the attribute id, a pointer to the policy and its byte size.
            /// </summary>
            [DllImport("user32.dll")]
            internal static extern int SetWindowCompositionAttribute(IntPtr hwnd, ref WindowCompositionData Data);

            /// <summary>
            /// Sequential layout keeps the fields in declaration order, matching the native
            /// structure the call reads.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            internal struct WindowCompositionData
            {
                public WindowCompositionAttribute Attribute;
                public IntPtr Data;
                public int SizeOfData;
            }

            internal enum WindowCompositionAttribute
            {
                WCA_ACCENT_POLICY = 19
            }

            [DllImport("Gdi32.dll")]
            private static extern IntPtr CreateRoundRectRgn
      (int nLeftRect,
       int nTopRect,
       int nRightRect,
       int nBottomRect,
       int nWidthEllipse,
       int nHeightEllipse);

            /// <summary>
            /// Copies an AccentPolicy into unmanaged memory and hands a pointer to it to
            /// SetWindowCompositionAttribute for the given window handle. The constructor calls it
            /// with IgnoreTaskbarColor false, so AccentFlags stays 0 there.
            /// </summary>
            public static void EnableBlur(IntPtr instance, bool IgnoreTaskbarColor = true)
            {
                AccentPolicy accentPolicy = new AccentPolicy();

                accentPolicy.AccentState = AccentState.ACCENT_INVALID_STATE;
                accentPolicy.GradientColor = 0x78E8E8E8;
                if (IgnoreTaskbarColor) accentPolicy.AccentFlags = 480;

                // The byte size of the marshalled struct is both the allocation size and the
                // SizeOfData the native call is told.
                int accentSize = Marshal.SizeOf(accentPolicy);

                IntPtr accentPointer = Marshal.AllocHGlobal(accentSize);

                // false because the freshly allocated block holds no earlier structure whose
                // contents would need releasing.
                Marshal.StructureToPtr(accentPolicy, accentPointer, false);

                WindowCompositionData Data = new WindowCompositionData
                {
                    Attribute = WindowCompositionAttribute.WCA_ACCENT_POLICY,
                    SizeOfData = accentSize,
                    Data = accentPointer
                };

                // The return value is ignored, so a failure here leaves the window unchanged
                // without any error.
                SetWindowCompositionAttribute(instance, ref Data);

                // The unmanaged buffer lives only for the duration of the call and is released
                // right after it.
                Marshal.FreeHGlobal(accentPointer);
            }

            internal enum AccentState
            {
                ACCENT_DISABLED = 0,
                ACCENT_ENABLE_GRADIENT = 1,
                ACCENT_ENABLE_TRANSPARENTGRADIENT = 2,
                ACCENT_ENABLE_BLURBEHIND = 3,
                ACCENT_INVALID_STATE = 4
            }

            /// <summary>
            /// Four 32-bit fields marshalled in declaration order, since C# structs default to
            /// sequential layout; reordering them changes what the native side reads.
            /// </summary>
            internal struct AccentPolicy
            {
                public AccentState AccentState;
                public Int32 AccentFlags;
                public Int32 GradientColor;
                public Int32 AnimationId;
            }

            [DllImport("dwmapi.dll")]
            public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref Margins pMarInset);

            [DllImport("dwmapi.dll")]
            public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

            [DllImport("dwmapi.dll")]
            public static extern int DwmIsCompositionEnabled(ref int pfEnabled);

            /// <summary>
            /// Field order follows the native MARGINS structure: left, right, top, bottom.
            /// </summary>
            public struct Margins
            {
                public int leftWidth;
                public int rightWidth;
                public int topHeight;
                public int bottomHeight;
            }

            #endregion

            /// <summary>
            /// Colors shared by the panels and labels. None of them is DarkGray or Gainsboro, the
            /// form background and transparency key, so panels painted in them stay visible.
            /// </summary>
            public Color MainColor = Color.White;
            public Color SecondaryColor = Color.Black;
            public Color SecondaryColor_Light = Color.FromArgb(64, 64, 64);
            public Color AcentColor = Color.FromArgb(255, 99, 71);

            /// <summary>
            /// Shared font instances; the tab handlers mark the active section by swapping a label
            /// between Font_14_Bold and Font_14_SemiBold.
            /// </summary>
            public Font Font_14_Bold = new System.Drawing.Font("Segoe UI Semibold", 14f, System.Drawing.FontStyle.Bold);
            public Font Font_14_SemiBold = new System.Drawing.Font("Segoe UI Semibold", 14f);
            public Font Font_14 = new System.Drawing.Font("Segoe UI", 14f);
            public Font Font_12_Bold = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold);
            public Font Font_12 = new System.Drawing.Font("Microsoft Sans Serif", 12f);
            public Font Font_11 = new System.Drawing.Font("Microsoft Sans Serif", 11f);
            public Font Font_8 = new System.Drawing.Font("Microsoft Sans Serif", 8f);

            /// <summary>
            /// Created only when useBlur is true and null otherwise, so every use of it is guarded
            /// by useBlur.
            /// </summary>
            SidebarForm Overlay;

            Button btn_Close;
            Panel pnl_TopBar, pnl_BottomBar;

            Image ic_X, ic_XDown, ic_XHover;

            /// <summary>
            /// Drag state: MoveTheForm is true between mouse down and mouse up, and newPoint is the
            /// press position in the coordinates of the control that was pressed.
            /// </summary>
            bool MoveTheForm = false;
            Point newPoint;

            /// <summary>
            /// The overlay must exist before InitializeComponents runs, because InitializeForm,
            /// InitializeTopBar and InitializeSidebar all read Overlay when blur is on.
            /// </summary>
            public SettingsForm()
            {
                // The overlay is created and shown before anything else because later initialisers
                // read it and wire its button clicks.
                if (useBlur)
                {
                    Overlay = new SidebarForm();
                    Overlay.Show();
                }

                // Layout is suspended while dozens of controls are added and resumed once, without
                // a forced layout pass.
                SuspendLayout();
                // The timer is started here, but a WinForms timer ticks through the message loop,
                // so no tick runs until Application.Run starts pumping.
                InitializeAnimation();
                InitializeComponents();
                // The pixel sizes and positions written in the initialisers are treated as 96-DPI
                // values and scaled by WinForms to the screen's actual DPI.
                AutoScaleDimensions = new SizeF(96, 96);
                AutoScaleMode = AutoScaleMode.Dpi;
                ResumeLayout(false);

                // Reading Handle creates the window handle at this point, which also runs the
                // CreateParams override and sets enableAlpha before the form is shown.
                if (useBlur) EnableBlur(Handle, false); // Transparent fix
            }

            /// <summary>
            /// Controls.Add appends in call order, and WinForms places earlier controls in front.
            /// Since no panel is hidden at start, pnl_WindowSetting, added first of the stacked
            /// panels, is the one in front, which matches the bold General label and the left bar
            /// at 50.
            /// </summary>
            void InitializeComponents()
            {
                InitializeForm();
                InitializeTopBar();
                InitializeBottomBar();
                InitializeSidebar();
                InitializeWindowSetting();
                InitializeSoundSetting();
                InitializeFXSetting();
                InitializeVisualSetting();
                InitializeGestureSetting();
                InitializePhysicsSetting();
                InitializePackages();
            }

            void InitializeForm()
            {
                // No border or title bar, so the top bar and the drag handlers below replace the
                // usual caption dragging.
                FormBorderStyle = FormBorderStyle.None;

                WindowsSetting.GetWindowRect(WindowsSetting.MyIntPtr, out var rect);
                Location = new Point(rect.X, rect.Y);

                BackColor = useBlur ? Color.DarkGray : Color.Gainsboro; // This color should not be in the main color picker
                // With blur, any pixel still painted DarkGray, the sidebar area not covered by
                // panels, is made see-through and lets mouse input reach the overlay below;
                // without blur there is no key and the grey sidebar stays solid.
                TransparencyKey = useBlur ? Color.DarkGray : Color.Empty;

                this.Text = "DesktopAwoo";
                // 150 pixels of sidebar plus 350 of panels across; 30 of top bar plus 430 of panel
                // down, leaving 20 pixels of the bottom bar at Y 460 visible.
                Size = new Size(500, 480);

                // With blur the form is placed exactly over the overlay so their sidebar regions
                // coincide; without blur it is centred on screen.
                StartPosition = useBlur ? FormStartPosition.Manual : FormStartPosition.CenterScreen;
                Location = useBlur ? Overlay.Location : new Point(0, 0);

                MaximizeBox = false;
                MinimizeBox = false;
                // Topmost and out of the taskbar, like the overlay, so the two stay together above
                // other windows.
                TopMost = true;
                ShowInTaskbar = false;
            }

            /// <summary>
            /// Creates the 30-pixel white strip above the panels, wires dragging to it and loads
            /// the close button images.
            /// </summary>
            void InitializeTopBar()
            {
                pnl_TopBar = new Panel();
                pnl_TopBar.BackColor = MainColor;
                pnl_TopBar.Size = new Size(350, 30);
                pnl_TopBar.Location = new Point(150, 0);
                Controls.Add(pnl_TopBar);
                // The top bar is a drag handle; the same three handlers are shared by every
                // surface that can move the form.
                pnl_TopBar.MouseDown += new MouseEventHandler(Form_MouseDown);
                pnl_TopBar.MouseMove += new MouseEventHandler(Form_MouseMove);
                pnl_TopBar.MouseUp += new MouseEventHandler(Form_MouseUp);

                // In blur mode the sidebar region of the form is see-through, so the overlay
                // receives the presses there and drags the form; otherwise the form's own grey
                // background is the handle.
                if (useBlur)
                {
                    Overlay.MouseDown += new MouseEventHandler(Form_MouseDown);
                    Overlay.MouseMove += new MouseEventHandler(Form_MouseMove);
                    Overlay.MouseUp += new MouseEventHandler(Form_MouseUp);
                }
                else
                {
                    MouseDown += new MouseEventHandler(Form_MouseDown);
                    MouseMove += new MouseEventHandler(Form_MouseMove);
                    MouseUp += new MouseEventHandler(Form_MouseUp);
                }

                // Image.FromFile reads the files at the paths in ICON and throws if one is
                // missing, which would abort building the form.
                ic_X = Image.FromFile(ICON.Icon_X);
                ic_XDown = Image.FromFile(ICON.Icon_XDown);
                ic_XHover = Image.FromFile(ICON.Icon_XHover);

                // Flat button on the top bar; its image is switched by the four mouse handlers
                // below to show normal, hover and pressed states.
                btn_Close = new Button()
                {
                    BackColor = MainColor,
                    FlatStyle = FlatStyle.Flat,
                    Margin = new Padding(0),
                    Location = new Point(310, 0),
                    Size = new Size(350, 30),
                    BackgroundImage = ic_X
                };
                pnl_TopBar.Controls.Add(btn_Close);
                // Click only hides the window; MouseEnter, MouseDown, MouseUp and MouseLeave swap
                // the background image.
                btn_Close.Click += new EventHandler(btn_Close_Click);
                btn_Close.MouseEnter += new EventHandler(btn_Close_MouseEnter);
                btn_Close.MouseDown += new MouseEventHandler(btn_Close_MouseDown);
                btn_Close.MouseLeave += new EventHandler(btn_Close_MouseLeave);
                btn_Close.MouseUp += new MouseEventHandler(btn_Close_MouseUp);
            }

            /// <summary>
            /// Strip at the bottom of the panel column, in the main color, below the section panels
            /// which end at Y 460.
            /// </summary>
            void InitializeBottomBar()
            {
                pnl_BottomBar = new Panel();
                pnl_BottomBar.BackColor = MainColor;
                pnl_BottomBar.Size = new Size(350, 30);
                pnl_BottomBar.Location = new Point(150, 460);
                Controls.Add(pnl_BottomBar);
            }

            /// <summary>
            /// Section labels in the sidebar; each is created in InitializeSidebar and its font is
            /// switched by the tab handlers.
            /// </summary>
            Label lbl_General, lbl_Sound, lbl_FX, lbl_Visual, lbl_Gesture, lbl_Physics;
            Label lbl_Packages = new Label();
            Panel pnl_LeftBar = new Panel();

            LinkLabel link_Discord = new LinkLabel(), link_Patreon = new LinkLabel(), link_SpecialThanks = new LinkLabel();

            /// <summary>
            /// Builds the sidebar: one label per section, each wired to its tab handler and, in
            /// blur mode, to the overlay button at the same spot; the accent bar; and three links.
            /// </summary>
            private void InitializeSidebar()
            {
                lbl_General = new Label()
                {
                    ForeColor = SecondaryColor_Light,
                    Font = Font_14_Bold,
                    Text = "General",
                    AutoSize = true,
                    Location = new Point(30, 48)
                };
                // The label handles clicks when the sidebar is solid, and the overlay button
                // handles them when the sidebar is see-through in blur mode; both call the same
                // handler.
                lbl_General.Click += new EventHandler(lbl_General_Click);
                if (useBlur) Overlay.Button_General.Click += new EventHandler(lbl_General_Click);
                Controls.Add(lbl_General);

                lbl_Sound = new Label()
                {
                    ForeColor = SecondaryColor_Light,
                    Font = Font_14_SemiBold,
                    Text = "Sound",
                    AutoSize = true,
                    Location = new Point(30, 110)
                };
                lbl_Sound.Click += new EventHandler(lbl_Sound_Click);
                if (useBlur) Overlay.Button_Sound.Click += new EventHandler(lbl_Sound_Click);
                Controls.Add(lbl_Sound);

                lbl_FX = new Label()
                {
                    ForeColor = SecondaryColor_Light,
                    Font = Font_14_SemiBold,
                    Text = "FX",
                    AutoSize = true,
                    Location = new Point(30, 150)
                };
                Controls.Add(lbl_FX);
                lbl_FX.Click += new EventHandler(lbl_FX_Click);
                if (useBlur) Overlay.Button_FX.Click += new EventHandler(lbl_FX_Click);

                lbl_Visual = new Label()
                {
                    ForeColor = SecondaryColor_Light,
                    Font = Font_14_SemiBold,
                    Text = "Visuals",
                    AutoSize = true,
                    Location = new Point(30, 190)
                };
                Controls.Add(lbl_Visual);
                lbl_Visual.Click += new EventHandler(lbl_Visual_Click);
                if (useBlur) Overlay.Button_Visual.Click += new EventHandler(lbl_Visual_Click);

                lbl_Gesture = new Label()
                {
                    ForeColor = SecondaryColor_Light,
                    Font = Font_14_SemiBold,
                    Text = "Gesture",
                    AutoSize = true,
                    Location = new Point(30, 230)
                };
                Controls.Add(lbl_Gesture);
                lbl_Gesture.Click += new EventHandler(lbl_Gesture_Click);
                if (useBlur) Overlay.Button_Gesture.Click += new EventHandler(lbl_Gesture_Click);

                lbl_Physics = new Label()
                {
                    ForeColor = SecondaryColor_Light,
                    Font = Font_14_SemiBold,
                    Text = "Physics",
                    AutoSize = true,
                    Location = new Point(30, 270)
                };
                Controls.Add(lbl_Physics);
                lbl_Physics.Click += new EventHandler(lbl_Physics_Click);
                if (useBlur) Overlay.Button_Physics.Click += new EventHandler(lbl_Physics_Click);

                lbl_Packages = new Label()
                {
                    ForeColor = SecondaryColor_Light,
                    Font = Font_14_SemiBold,
                    Text = "Packages",
                    AutoSize = true,
                    Location = new Point(30, 310)
                };
                Controls.Add(lbl_Packages);
                lbl_Packages.Click += new EventHandler(lbl_Packages_Click);
                if (useBlur) Overlay.Button_Packages.Click += new EventHandler(lbl_Packages_Click);

                // The accent bar starts at Y 50 beside General, which is also the starting value
                // of pos_leftbar, so the timer does not move it until another tab is picked.
                pnl_LeftBar = new Panel();
                pnl_LeftBar.BackColor = AcentColor;
                pnl_LeftBar.Size = new Size(6, 30);
                pnl_LeftBar.Location = new Point(0, 50);
                Controls.Add(pnl_LeftBar);

                // Each link uses the generic Click event and starts its fixed address with
                // Process.Start, so a click anywhere on the label opens it in the default handler.
                link_Discord = new LinkLabel()
                {
                    Text = "Join Discord",
                    Font = new Font("Segoe UI", 10f),
                    Location = new Point(30, 370)
                };
                Controls.Add(link_Discord);
                link_Discord.Click += new EventHandler((sender, e) => Process.Start("https://discord.gg/exampleinvite"));

                link_Patreon = new LinkLabel()
                {
                    Text = "My Patreon",
                    Font = new Font("Segoe UI", 10f),
                    Location = new Point(30, 405)
                };
                Controls.Add(link_Patreon);
                link_Patreon.Click += new EventHandler((sender, e) => Process.Start("https://www.patreon.com/user?u=1000000"));

                link_SpecialThanks = new LinkLabel
                {
                    Text = "Donors",
                    Font = new Font("Segoe UI", 10f),
                    Location = new Point(30, 425)
                };
                Controls.Add(link_SpecialThanks);
                link_SpecialThanks.Click += new EventHandler((sender, e) => Process.Start("https://mascot-app.example/#thanklist"));
            }

            /// <summary>
            /// One timer drives both sliding bars: the sidebar bar and the packages tab underline.
            /// </summary>
            System.Windows.Forms.Timer animate_left = new System.Windows.Forms.Timer();
            /// <summary>
            /// Target positions; they start at the bars' initial Y 50 and X 20, so the first ticks
            /// move nothing.
            /// </summary>
            int pos_leftbar = 50, pos_rightbar = 20;
            /// <summary>
            /// Progress fractions for each bar's slide, raised by 0.1 per tick and reset to 0 when
            /// a new target is set.
            /// </summary>
            float i_LeftBar = 0, i_RightBar = 0;

            /// <summary>
            /// Ticks every 20 ms on the form's thread for the life of the form; animate_Tick
            /// returns early once both slides are done.
            /// </summary>
            void InitializeAnimation()
            {
                animate_left.Interval = 20;
                animate_left.Tick += new EventHandler(animate_Tick);
                animate_left.Start();
            }

            /// <summary>
            /// Sets a new target for the sidebar bar and restarts its progress, so the next ticks
            /// slide it from its current spot.
            /// </summary>
            void AnimateLeft(int pos)
            {
                pos_leftbar = pos;
                i_LeftBar = 0;
            }

            /// <summary>
            /// Same as AnimateLeft for the packages underline; targets 20 and 120 are the X
            /// positions of the Installed and Browse labels.
            /// </summary>
            void AnimateRight(int pos)
            {
                pos_rightbar = pos;
                i_RightBar = 0;
            }

            #region < Window Setting >

            /// <summary>
            /// Controls for the General section; each row is a label at X 20 and a drop-down at X
            /// 190, 50 pixels below the previous row.
            /// </summary>
            Panel pnl_WindowSetting = new Panel();
            Label lbl_Size = new Label(), lbl_Monitor = new Label(), lbl_WindowPinTo = new Label(), lbl_WindowClickThrough = new Label(), lbl_TickRate = new Label(), lbl_Startup = new Label(), lbl_GUI = new Label();

            ComboBox cb_Size = new ComboBox(), cb_Monitor = new ComboBox(), cb_WindowPinTo = new ComboBox(), cb_WindowClickThrough = new ComboBox(), cb_TickRate = new ComboBox(), cb_StratUp = new ComboBox(), cb_GUI = new ComboBox();

            /// <summary>
            /// Fills the General panel. Every drop-down is DropDownList, so the user can only pick
            /// listed items, and its index is stored directly as the setting value.
            /// </summary>
            void InitializeWindowSetting()
            {
                pnl_WindowSetting.BackColor = MainColor;
                pnl_WindowSetting.AutoScroll = true;
                pnl_WindowSetting.Size = new Size(350, 430);
                pnl_WindowSetting.Padding = new Padding(0, 0, 0, 10);
                pnl_WindowSetting.AutoScrollMargin = new Size(0, 10);
                // The panel goes at X 150, Y 30, just right of the sidebar and under the top bar,
                // like every other section panel.
                Controls.Add(pnl_WindowSetting); pnl_WindowSetting.Location = new Point(150, 30);

                lbl_Size.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Size.ForeColor = SecondaryColor; lbl_Size.Text = "Size"; lbl_Size.AutoSize = true; lbl_Size.Parent = pnl_WindowSetting; lbl_Size.Location = new Point(20, 20);

                cb_Size.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                cb_Size.BackColor = System.Drawing.SystemColors.ScrollBar; cb_Size.DropDownStyle = ComboBoxStyle.DropDownList; cb_Size.FlatStyle = FlatStyle.Flat; cb_Size.Parent = pnl_WindowSetting;
                cb_Size.Location = new Point(190, 20); cb_Size.Size = new Size(110, 24);
                // Each item's value equals its position, but the setting stored is SelectedIndex,
                // so the order of Items defines the meaning of the stored number: 0 is Large, 1
                // Normal, 2 Small.
                cb_Size.Items.Add(new ListItem("Large", 0)); cb_Size.Items.Add(new ListItem("Normal", 1)); cb_Size.Items.Add(new ListItem("Small", 2));
                // The stored index must be between -1 and the item count minus one, or ComboBox
                // throws. It is set before the handler is attached, so loading the value does not
                // call Setting_Changed and save.
                cb_Size.SelectedIndex = Settings.General.WindowSize;
                cb_Size.SelectedIndexChanged += new EventHandler(Setting_Changed);

                lbl_Monitor.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Monitor.ForeColor = SecondaryColor; lbl_Monitor.Text = "Screens"; lbl_Monitor.AutoSize = true; lbl_Monitor.Parent = pnl_WindowSetting; lbl_Monitor.Location = new Point(20, 70);

                cb_Monitor.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                cb_Monitor.BackColor = System.Drawing.SystemColors.ScrollBar; cb_Monitor.DropDownStyle = ComboBoxStyle.DropDownList; cb_Monitor.FlatStyle = FlatStyle.Flat; cb_Monitor.Parent = pnl_WindowSetting;
                cb_Monitor.Location = new Point(190, 70); cb_Monitor.Size = new Size(110, 24);
                // One entry per display returned by GetDisplays, numbered from zero: with two
                // screens the list holds Screen: 0 and Screen: 1.
                for (int i = 0; i < WindowsSetting.GetDisplays().Count; i++) cb_Monitor.Items.Add(new ListItem("Screen: " + i, i));
                // If the stored monitor index is not below the current display count, setting
                // SelectedIndex throws while the form is being built.
                cb_Monitor.SelectedIndex = Settings.General.TargetMontior;
                cb_Monitor.SelectedIndexChanged += new EventHandler(Setting_Changed);

                lbl_WindowPinTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_WindowPinTo.ForeColor = SecondaryColor; lbl_WindowPinTo.Text = "Pin To"; lbl_WindowPinTo.AutoSize = true; lbl_WindowPinTo.Parent = pnl_WindowSetting; lbl_WindowPinTo.Location = new Point(20, 120);

                cb_WindowPinTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                cb_WindowPinTo.BackColor = System.Drawing.SystemColors.ScrollBar; cb_WindowPinTo.DropDownStyle = ComboBoxStyle.DropDownList; cb_WindowPinTo.FlatStyle = FlatStyle.Flat; cb_WindowPinTo.Parent = pnl_WindowSetting;
                cb_WindowPinTo.Location = new Point(190, 120); cb_WindowPinTo.Size = new Size(110, 24);
                cb_WindowPinTo.Items.Add(new ListItem("Top", 0)); cb_WindowPinTo.Items.Add(new ListItem("Back", 1));
                cb_WindowPinTo.SelectedIndex = Settings.General.WindowPinTo;
                cb_WindowPinTo.SelectedIndexChanged += new EventHandler(Setting_Changed);

                lbl_WindowClickThrough.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_WindowClickThrough.ForeColor = SecondaryColor; lbl_WindowClickThrough.Text = "Click Through"; lbl_WindowClickThrough.AutoSize = true; lbl_WindowClickThrough.Parent = pnl_WindowSetting; lbl_WindowClickThrough.Location = new Point(20, 170);

                cb_WindowClickThrough.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                cb_WindowClickThrough.BackColor = System.Drawing.SystemColors.ScrollBar; cb_WindowClickThrough.DropDownStyle = ComboBoxStyle.DropDownList; cb_WindowClickThrough.FlatStyle = FlatStyle.Flat; cb_WindowClickThrough.Parent = pnl_WindowSetting;
                cb_WindowClickThrough.Location = new Point(190, 170); cb_WindowClickThrough.Size = new Size(110, 24);
                cb_WindowClickThrough.Items.Add(new ListItem("Never", 0)); cb_WindowClickThrough.Items.Add(new ListItem("Always", 1));
                cb_WindowClickThrough.SelectedIndex = Settings.General.ClickThrough;
                cb_WindowClickThrough.SelectedIndexChanged += new EventHandler(Setting_Changed);

                lbl_TickRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_TickRate.ForeColor = SecondaryColor; lbl_TickRate.Text = "Tick Rate"; lbl_TickRate.AutoSize = true; lbl_TickRate.Parent = pnl_WindowSetting; lbl_TickRate.Location = new Point(20, 220);
                cb_TickRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                cb_TickRate.BackColor = System.Drawing.SystemColors.ScrollBar; cb_TickRate.DropDownStyle = ComboBoxStyle.DropDownList; cb_TickRate.FlatStyle = FlatStyle.Flat; cb_TickRate.Parent = pnl_WindowSetting;
                cb_TickRate.Location = new Point(190, 220); cb_TickRate.Size = new Size(110, 24);
                // Six rates; the stored value is the index, so 2 means 60 and 5 means 240.
                cb_TickRate.Items.Add(new ListItem("30", 0)); cb_TickRate.Items.Add(new ListItem("45", 1)); cb_TickRate.Items.Add(new ListItem("60", 2)); cb_TickRate.Items.Add(new ListItem("120", 3)); cb_TickRate.Items.Add(new ListItem("144", 4)); cb_TickRate.Items.Add(new ListItem("240", 5));
                cb_TickRate.SelectedIndex = Settings.General.TickRate;
                cb_TickRate.SelectedIndexChanged += new EventHandler(Setting_Changed);

                lbl_Startup.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Startup.ForeColor = SecondaryColor; lbl_Startup.Text = "Run On Startup"; lbl_Startup.AutoSize = true; lbl_Startup.Parent = pnl_WindowSetting; lbl_Startup.Location = new Point(20, 270);
                cb_StratUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                cb_StratUp.BackColor = System.Drawing.SystemColors.ScrollBar; cb_StratUp.DropDownStyle = ComboBoxStyle.DropDownList; cb_StratUp.FlatStyle = FlatStyle.Flat; cb_StratUp.Parent = pnl_WindowSetting;
                cb_StratUp.Location = new Point(190, 270); cb_StratUp.Size = new Size(110, 24);
                cb_StratUp.Items.Add(new ListItem("Disable", 0)); cb_StratUp.Items.Add(new ListItem("Enable", 1));
                cb_StratUp.SelectedIndex = Settings.General.RunOnStartUp;
                cb_StratUp.SelectedIndexChanged += new EventHandler(Setting_Changed);

                lbl_GUI.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_GUI.ForeColor = SecondaryColor; lbl_GUI.Text = "GUI"; lbl_GUI.AutoSize = true; lbl_GUI.Parent = pnl_WindowSetting; lbl_GUI.Location = new Point(20, 320);
                cb_GUI.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                cb_GUI.BackColor = System.Drawing.SystemColors.ScrollBar; cb_GUI.DropDownStyle = ComboBoxStyle.DropDownList; cb_GUI.FlatStyle = FlatStyle.Flat; cb_GUI.Parent = pnl_WindowSetting;
                cb_GUI.Location = new Point(190, 320); cb_GUI.Size = new Size(110, 24);
                cb_GUI.Items.Add(new ListItem("Disable", 0)); cb_GUI.Items.Add(new ListItem("Enable", 1));
                cb_GUI.SelectedIndex = Settings.General.GUI;
                cb_GUI.SelectedIndexChanged += new EventHandler(Setting_Changed);
            }

            #endregion

            #region < Sound Setting >

            /// <summary>
            /// Controls for the Sound section.
            /// </summary>
            Panel pnl_SoundSetting = new Panel();

            Label lbl_Volume = new Label(), lbl_Earrape = new Label(), lbl_Warning = new Label();
            TrackBar tr_Volume = new TrackBar();
            CheckBox cb_SoundVolume = new CheckBox();

            void InitializeSoundSetting()
            {
                pnl_SoundSetting.BackColor = MainColor;
                pnl_SoundSetting.AutoScroll = true;
                pnl_SoundSetting.Size = new Size(350, 430);
                pnl_SoundSetting.Padding = new Padding(0, 0, 0, 10);
                pnl_SoundSetting.AutoScrollMargin = new Size(0, 10);
                Controls.Add(pnl_SoundSetting); pnl_SoundSetting.Location = new Point(150, 30);

                lbl_Volume.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
                lbl_Volume.ForeColor = SecondaryColor; lbl_Volume.Text = "Volume"; lbl_Volume.AutoSize = true; lbl_Volume.Parent = pnl_SoundSetting; lbl_Volume.Location = new Point(138, 16);
                // TrackBar keeps its default range of 0 to 10, so Settings.Sound.Volume must lie
                // in that range or the assignment throws.
                tr_Volume.BackColor = MainColor; tr_Volume.Value = Settings.Sound.Volume; tr_Volume.Parent = pnl_SoundSetting;
                tr_Volume.Location = new Point(98, 46); tr_Volume.Size = new Size(150, 45); tr_Volume.ValueChanged += new EventHandler(Setting_Changed);

                lbl_Earrape.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Earrape.ForeColor = SecondaryColor; lbl_Earrape.Text = "Earrape"; lbl_Earrape.AutoSize = true; lbl_Earrape.Parent = pnl_SoundSetting; lbl_Earrape.Location = new Point(20, 100);
                // The checkbox has no text; the label beside it names it. Its Checked value maps
                // straight to Settings.Sound.Earrape.
                cb_SoundVolume.FlatStyle = FlatStyle.Flat; cb_SoundVolume.Text = ""; cb_SoundVolume.UseVisualStyleBackColor = true; cb_SoundVolume.AutoSize = true; cb_SoundVolume.Parent = pnl_SoundSetting; cb_SoundVolume.Location = new Point(240, 107);
                cb_SoundVolume.Checked = Settings.Sound.Earrape; cb_SoundVolume.CheckedChanged += new EventHandler(Setting_Changed);
                lbl_Warning.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
                lbl_Warning.ForeColor = SecondaryColor; lbl_Warning.Text = "*warning : I won't be accountable for any ear damage"; lbl_Warning.AutoSize = true; lbl_Warning.Parent = pnl_SoundSetting; lbl_Warning.Location = new Point(30, 124);
            }

            #endregion

            #region < FX Setting >

            /// <summary>
            /// Controls for the FX section: seven checkboxes followed by two three-way drop-downs.
            /// </summary>
            Panel pnl_FX = new Panel();

            Label lbl_Stars = new Label(), lbl_Flowers = new Label(), lbl_Maples = new Label(), lbl_AngerSigns = new Label(), lbl_Hearts = new Label(), lbl_Puffs = new Label(), lbl_Petting = new Label(), lbl_Pats = new Label(), lbl_Doze = new Label();
            CheckBox cb_Stars = new CheckBox(), cb_Flowers = new CheckBox(), cb_Maples = new CheckBox(), cb_AngerSigns = new CheckBox(), cb_Hearts = new CheckBox(), cb_Puffs = new CheckBox(), cb_Petting = new CheckBox();
            ComboBox cb_Pats = new ComboBox(), cb_Doze = new ComboBox();

            void InitializeFXSetting()
            {
                pnl_FX.BackColor = MainColor;
                pnl_FX.AutoScroll = true;
                pnl_FX.Size = new Size(350, 430);
                pnl_FX.AutoScrollMargin = new Size(0, 10);
                Controls.Add(pnl_FX); pnl_FX.Location = new Point(150, 30);

                lbl_Stars.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Stars.ForeColor = SecondaryColor; lbl_Stars.Text = "Stars"; lbl_Stars.AutoSize = true; lbl_Stars.Parent = pnl_FX; lbl_Stars.Location = new Point(20, 20);
                cb_Stars.FlatStyle = FlatStyle.Flat; cb_Stars.Text = ""; cb_Stars.UseVisualStyleBackColor = true; cb_Stars.AutoSize = true; cb_Stars.Parent = pnl_FX; cb_Stars.Location = new Point(240, 25);
                cb_Stars.Checked = Settings.FX.Stars; cb_Stars.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_Flowers.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Flowers.ForeColor = SecondaryColor; lbl_Flowers.Text = "Flowers"; lbl_Flowers.AutoSize = true; lbl_Flowers.Parent = pnl_FX; lbl_Flowers.Location = new Point(20, 60);
                cb_Flowers.FlatStyle = FlatStyle.Flat; cb_Flowers.Text = ""; cb_Flowers.UseVisualStyleBackColor = true; cb_Flowers.AutoSize = true; cb_Flowers.Parent = pnl_FX; cb_Flowers.Location = new Point(240, 64);
                cb_Flowers.Checked = Settings.FX.Flowers; cb_Flowers.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_Maples.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Maples.ForeColor = SecondaryColor; lbl_Maples.Text = "Snow"; lbl_Maples.AutoSize = true; lbl_Maples.Parent = pnl_FX; lbl_Maples.Location = new Point(20, 100);
                cb_Maples.FlatStyle = FlatStyle.Flat; cb_Maples.Text = ""; cb_Maples.UseVisualStyleBackColor = true; cb_Maples.AutoSize = true; cb_Maples.Parent = pnl_FX; cb_Maples.Location = new Point(240, 105);
                cb_Maples.Checked = Settings.FX.Maples; cb_Maples.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_AngerSigns.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_AngerSigns.ForeColor = SecondaryColor; lbl_AngerSigns.Text = "Anger Signs"; lbl_AngerSigns.AutoSize = true; lbl_AngerSigns.Parent = pnl_FX; lbl_AngerSigns.Location = new Point(20, 140);
                cb_AngerSigns.FlatStyle = FlatStyle.Flat; cb_AngerSigns.Text = ""; cb_AngerSigns.UseVisualStyleBackColor = true; cb_AngerSigns.AutoSize = true; cb_AngerSigns.Parent = pnl_FX; cb_AngerSigns.Location = new Point(240, 145);
                cb_AngerSigns.Checked = Settings.FX.AngerSigns; cb_AngerSigns.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_Hearts.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Hearts.ForeColor = SecondaryColor; lbl_Hearts.Text = "Hearts"; lbl_Hearts.AutoSize = true; lbl_Hearts.Parent = pnl_FX; lbl_Hearts.Location = new Point(20, 180);
                cb_Hearts.FlatStyle = FlatStyle.Flat; cb_Hearts.Text = ""; cb_Hearts.UseVisualStyleBackColor = true; cb_Hearts.AutoSize = true; cb_Hearts.Parent = pnl_FX; cb_Hearts.Location = new Point(240, 185);
                cb_Hearts.Checked = Settings.FX.Hearts; cb_Hearts.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_Puffs.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Puffs.ForeColor = SecondaryColor; lbl_Puffs.Text = "Puffs"; lbl_Puffs.AutoSize = true; lbl_Puffs.Parent = pnl_FX; lbl_Puffs.Location = new Point(20, 220);
                cb_Puffs.FlatStyle = FlatStyle.Flat; cb_Puffs.Text = ""; cb_Puffs.UseVisualStyleBackColor = true; cb_Puffs.AutoSize = true; cb_Puffs.Parent = pnl_FX; cb_Puffs.Location = new Point(240, 225);
                cb_Puffs.Checked = Settings.FX.Puffs; cb_Puffs.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_Petting.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Petting.ForeColor = SecondaryColor; lbl_Petting.Text = "Petting"; lbl_Petting.AutoSize = true; lbl_Petting.Parent = pnl_FX; lbl_Petting.Location = new Point(20, 260);
                // This checkbox is disabled, so the user cannot change it, but its loaded value is
                // still written back by Setting_Changed.
                cb_Petting.Enabled = false; cb_Petting.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                cb_Petting.FlatStyle = FlatStyle.Flat; cb_Petting.Text = ""; cb_Petting.UseVisualStyleBackColor = true; cb_Petting.AutoSize = true; cb_Petting.Parent = pnl_FX; cb_Petting.Location = new Point(240, 264);
                cb_Petting.Checked = Settings.FX.Petting; cb_Petting.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_Pats.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Pats.ForeColor = SecondaryColor; lbl_Pats.Text = "Pats"; lbl_Pats.AutoSize = true; lbl_Pats.Parent = pnl_FX; lbl_Pats.Location = new Point(20, 300);

                cb_Pats.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                cb_Pats.BackColor = System.Drawing.SystemColors.ScrollBar; cb_Pats.DropDownStyle = ComboBoxStyle.DropDownList; cb_Pats.FlatStyle = FlatStyle.Flat; cb_Pats.Parent = pnl_FX;
                cb_Pats.Location = new Point(190, 301); cb_Pats.Size = new Size(110, 21);
                cb_Pats.Items.Add(new ListItem("Disable", 0)); cb_Pats.Items.Add(new ListItem("English", 1)); cb_Pats.Items.Add(new ListItem("Japanese", 2));
                // The second assignment decides the selection; the SelectedIndexChanged handler is
                // attached only afterwards, so neither assignment saves anything.
                cb_Pats.SelectedIndex = 1; cb_Pats.SelectedIndex = Settings.FX.Pats;
                cb_Pats.SelectedIndexChanged += new EventHandler(Setting_Changed);

                lbl_Doze.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Doze.ForeColor = SecondaryColor; lbl_Doze.Text = "Doze"; lbl_Doze.AutoSize = true; lbl_Doze.Parent = pnl_FX; lbl_Doze.Location = new Point(20, 340);

                cb_Doze.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                cb_Doze.BackColor = System.Drawing.SystemColors.ScrollBar; cb_Doze.DropDownStyle = ComboBoxStyle.DropDownList; cb_Doze.FlatStyle = FlatStyle.Flat; cb_Doze.Parent = pnl_FX;
                cb_Doze.Location = new Point(190, 339); cb_Doze.Size = new Size(110, 21);
                // Same three choices as Pats, stored by index: 0 Disable, 1 English, 2 Japanese.
                cb_Doze.Items.Add(new ListItem("Disable", 0)); cb_Doze.Items.Add(new ListItem("English", 1)); cb_Doze.Items.Add(new ListItem("Japanese", 2));
                cb_Doze.SelectedIndex = 1; cb_Doze.SelectedIndex = Settings.FX.Doze;
                cb_Doze.SelectedIndexChanged += new EventHandler(Setting_Changed);
            }

            #endregion

            #region < Visual Setting >

            /// <summary>
            /// Controls for the Visual section: two eye options, a hat option and the character
            /// picker.
            /// </summary>
            Panel pnl_Visual = new Panel();

            Label lbl_Eyes = new Label(), lbl_Eye_Heart = new Label(), lbl_Eye_Star = new Label(), lbl_MagaHat = new Label(), lbl_Character = new Label();
            CheckBox cb_Eye_Heart = new CheckBox(), cb_Eye_Star = new CheckBox(), cb_MagaHat = new CheckBox();
            ComboBox cb_Character = new ComboBox();

            void InitializeVisualSetting()
            {
                pnl_Visual.BackColor = MainColor;
                pnl_Visual.AutoScroll = true;
                pnl_Visual.Size = new Size(350, 430);
                pnl_Visual.AutoScrollMargin = new Size(0, 10);
                Controls.Add(pnl_Visual); pnl_Visual.Location = new Point(150, 30);

                lbl_Eyes.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
                lbl_Eyes.ForeColor = SecondaryColor; lbl_Eyes.Text = "Eyes"; lbl_Eyes.AutoSize = true; lbl_Eyes.Parent = pnl_Visual; lbl_Eyes.Location = new Point(20, 20);

                lbl_Eye_Heart.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Eye_Heart.ForeColor = SecondaryColor; lbl_Eye_Heart.Text = "Heart"; lbl_Eye_Heart.AutoSize = true; lbl_Eye_Heart.Parent = pnl_Visual; lbl_Eye_Heart.Location = new Point(40, 60);
                cb_Eye_Heart.FlatStyle = FlatStyle.Flat; cb_Eye_Heart.Text = ""; cb_Eye_Heart.UseVisualStyleBackColor = true; cb_Eye_Heart.AutoSize = true; cb_Eye_Heart.Parent = pnl_Visual; cb_Eye_Heart.Location = new Point(240, 66);
                cb_Eye_Heart.Checked = Settings.e.Eye_Heart; cb_Eye_Heart.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_Eye_Star.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Eye_Star.ForeColor = SecondaryColor; lbl_Eye_Star.Text = "Star"; lbl_Eye_Star.AutoSize = true; lbl_Eye_Star.Parent = pnl_Visual; lbl_Eye_Star.Location = new Point(40, 100);
                cb_Eye_Star.FlatStyle = FlatStyle.Flat; cb_Eye_Star.Text = ""; cb_Eye_Star.UseVisualStyleBackColor = true; cb_Eye_Star.AutoSize = true; cb_Eye_Star.Parent = pnl_Visual; cb_Eye_Star.Location = new Point(240, 106);
                cb_Eye_Star.Checked = Settings.e.Eye_Star; cb_Eye_Star.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_MagaHat.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
                lbl_MagaHat.ForeColor = SecondaryColor; lbl_MagaHat.Text = "MAGA Hat"; lbl_MagaHat.AutoSize = true; lbl_MagaHat.Parent = pnl_Visual; lbl_MagaHat.Location = new Point(20, 150);
                cb_MagaHat.FlatStyle = FlatStyle.Flat; cb_MagaHat.Text = ""; cb_MagaHat.UseVisualStyleBackColor = true; cb_MagaHat.AutoSize = true; cb_MagaHat.Parent = pnl_Visual; cb_MagaHat.Location = new Point(240, 159);
                cb_MagaHat.Checked = Settings.e.MagaHat; cb_MagaHat.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_Character.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Character.ForeColor = SecondaryColor; lbl_Character.Text = "Character"; lbl_Character.AutoSize = true; lbl_Character.Parent = pnl_Visual; lbl_Character.Location = new Point(20, 200);

                cb_Character.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F); cb_Character.BackColor = System.Drawing.SystemColors.ScrollBar; cb_Character.DropDownStyle = ComboBoxStyle.DropDownList; cb_Character.FlatStyle = FlatStyle.Flat; cb_Character.Parent = pnl_Visual;
                cb_Character.Location = new Point(190, 200); cb_Character.Size = new Size(110, 21);
                // Item 0 is the built-in character, followed by one item per external character,
                // so index k above 0 stands for CharacterHandler.Externals[k - 1].
                cb_Character.Items.Clear(); cb_Character.Items.Add(new ListItem("Momiji", -1));
                // External entries are added as the raw Meta name objects, which the drop-down
                // shows through their ToString.
                for (int i = 0; i < CharacterHandler.Externals.Count; i++) cb_Character.Items.Add(CharacterHandler.Externals[i].Meta["Name"]);
                // Settings.e.Character must be a valid index into this list; if an external
                // character is no longer present, setting it throws.
                cb_Character.SelectedIndex = Settings.e.Character;
                cb_Character.SelectedIndexChanged += new EventHandler(Setting_Changed);
            }

            #endregion

            #region < Gesture Setting >

            /// <summary>
            /// Controls for the Gesture section; headings use 13-point text and sub-options
            /// 11-point text indented to X 40.
            /// </summary>
            Panel pnl_Gesture = new Panel();

            Label lbl_HeadPat = new Label(), lbl_Excited = new Label(), lbl_Leaning = new Label(), lbl_BellyRub = new Label(), lbl_Awoo = new Label(), lbl_Spammable = new Label(), lbl_EarWiggle = new Label(), lbl_DragHand = new Label(), lbl_Doze_Gesture = new Label(), lbl_Dizzy = new Label();
            CheckBox cb_HeadPat = new CheckBox(), cb_Excited = new CheckBox(), cb_Leaning = new CheckBox(), cb_BellyRub = new CheckBox(), cb_Awoo = new CheckBox(), cb_Spammable = new CheckBox(), cb_EarWiggle = new CheckBox(), cb_DragHand = new CheckBox(), cb_Dizzy = new CheckBox();
            ComboBox cb_Doze_Gesture = new ComboBox();

            void InitializeGestureSetting()
            {
                // Labels here set no ForeColor, so they take SecondaryColor from the panel, which
                // WinForms passes down as an ambient property.
                pnl_Gesture.BackColor = MainColor; pnl_Gesture.ForeColor = SecondaryColor;
                pnl_Gesture.AutoScroll = true;
                pnl_Gesture.Size = new Size(350, 430);
                pnl_Gesture.AutoScrollMargin = new Size(0, 10);
                Controls.Add(pnl_Gesture); pnl_Gesture.Location = new Point(150, 30);

                lbl_HeadPat.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
                lbl_HeadPat.Text = "Head Pat"; lbl_HeadPat.AutoSize = true; lbl_HeadPat.Parent = pnl_Gesture; lbl_HeadPat.Location = new Point(20, 20);
                cb_HeadPat.FlatStyle = FlatStyle.Flat; cb_HeadPat.Text = ""; cb_HeadPat.UseVisualStyleBackColor = true; cb_HeadPat.AutoSize = true; cb_HeadPat.Parent = pnl_Gesture; cb_HeadPat.Location = new Point(240, 25);
                cb_HeadPat.Checked = Settings.Gesture.HeadPat; cb_HeadPat.CheckedChanged += new EventHandler(Setting_Changed);
                lbl_Excited.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Excited.Text = "Excited"; lbl_Excited.AutoSize = true; lbl_Excited.Parent = pnl_Gesture; lbl_Excited.Location = new Point(40, 60);
                cb_Excited.FlatStyle = FlatStyle.Flat; cb_Excited.Text = ""; cb_Excited.UseVisualStyleBackColor = true; cb_Excited.AutoSize = true; cb_Excited.Parent = pnl_Gesture; cb_Excited.Location = new Point(240, 65);
                cb_Excited.Checked = Settings.Gesture.Excited; cb_Excited.CheckedChanged += new EventHandler(Setting_Changed);
                lbl_Leaning.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Leaning.Text = "Leaning"; lbl_Leaning.AutoSize = true; lbl_Leaning.Parent = pnl_Gesture; lbl_Leaning.Location = new Point(40, 100);
                cb_Leaning.FlatStyle = FlatStyle.Flat; cb_Leaning.Text = ""; cb_Leaning.UseVisualStyleBackColor = true; cb_Leaning.AutoSize = true; cb_Leaning.Parent = pnl_Gesture; cb_Leaning.Location = new Point(240, 105);
                cb_Leaning.Checked = Settings.Gesture.Leaning; cb_Leaning.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_BellyRub.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
                lbl_BellyRub.Text = "Belly Rub"; lbl_BellyRub.AutoSize = true; lbl_BellyRub.Parent = pnl_Gesture; lbl_BellyRub.Location = new Point(20, 150);
                cb_BellyRub.FlatStyle = FlatStyle.Flat; cb_BellyRub.Text = ""; cb_BellyRub.UseVisualStyleBackColor = true; cb_BellyRub.AutoSize = true; cb_BellyRub.Parent = pnl_Gesture; cb_BellyRub.Location = new Point(240, 156);
                cb_BellyRub.Checked = Settings.Gesture.BellyRub; cb_BellyRub.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_Awoo.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
                lbl_Awoo.Text = "Awoo"; lbl_Awoo.AutoSize = true; lbl_Awoo.Parent = pnl_Gesture; lbl_Awoo.Location = new Point(20, 200);
                cb_Awoo.FlatStyle = FlatStyle.Flat; cb_Awoo.Text = ""; cb_Awoo.UseVisualStyleBackColor = true; cb_Awoo.AutoSize = true; cb_Awoo.Parent = pnl_Gesture; cb_Awoo.Location = new Point(240, 206);
                cb_Awoo.Checked = Settings.Gesture.Awoo; cb_Awoo.CheckedChanged += new EventHandler(Setting_Changed);
                lbl_Spammable.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_Spammable.Text = "Spamable"; lbl_Spammable.AutoSize = true; lbl_Spammable.Parent = pnl_Gesture; lbl_Spammable.Location = new Point(40, 240);
                cb_Spammable.FlatStyle = FlatStyle.Flat; cb_Spammable.Text = ""; cb_Spammable.UseVisualStyleBackColor = true; cb_Spammable.AutoSize = true; cb_Spammable.Parent = pnl_Gesture; cb_Spammable.Location = new Point(240, 245);
                cb_Spammable.Checked = Settings.Gesture.Spammable; cb_Spammable.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_EarWiggle.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
                lbl_EarWiggle.Text = "Ear Wiggle"; lbl_EarWiggle.AutoSize = true; lbl_EarWiggle.Parent = pnl_Gesture; lbl_EarWiggle.Location = new Point(20, 290);
                cb_EarWiggle.FlatStyle = FlatStyle.Flat; cb_EarWiggle.Text = ""; cb_EarWiggle.UseVisualStyleBackColor = true; cb_EarWiggle.AutoSize = true; cb_EarWiggle.Parent = pnl_Gesture; cb_EarWiggle.Location = new Point(240, 296);
                cb_EarWiggle.Checked = Settings.Gesture.EarWiggle; cb_EarWiggle.CheckedChanged += new EventHandler(Setting_Changed);
                lbl_DragHand.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
                lbl_DragHand.Text = "Drag Hand"; lbl_DragHand.AutoSize = true; lbl_DragHand.Parent = pnl_Gesture; lbl_DragHand.Location = new Point(20, 340);
                cb_DragHand.FlatStyle = FlatStyle.Flat; cb_DragHand.Text = ""; cb_DragHand.UseVisualStyleBackColor = true; cb_DragHand.AutoSize = true; cb_DragHand.Parent = pnl_Gesture; cb_DragHand.Location = new Point(240, 346);
                cb_DragHand.Checked = Settings.Gesture.DragHand; cb_DragHand.CheckedChanged += new EventHandler(Setting_Changed);

                lbl_Doze_Gesture.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
                lbl_Doze_Gesture.Text = "Doze"; lbl_Doze_Gesture.AutoSize = true; lbl_Doze_Gesture.Parent = pnl_Gesture; lbl_Doze_Gesture.Location = new Point(20, 390);
                cb_Doze_Gesture.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F); cb_Doze_Gesture.BackColor = System.Drawing.SystemColors.ScrollBar; cb_Doze_Gesture.DropDownStyle = ComboBoxStyle.DropDownList; cb_Doze_Gesture.FlatStyle = FlatStyle.Flat; cb_Doze_Gesture.Parent = pnl_Gesture;
                cb_Doze_Gesture.Location = new Point(190, 390); cb_Doze_Gesture.Size = new Size(110, 21);
                // Stored by index: 0 Disable, then 1, 2, 5, 10 and 30 minutes for indexes 1 to 5;
                // for example, index 3 shows 5 min.
                cb_Doze_Gesture.Items.Add(new ListItem("Disable", 0)); cb_Doze_Gesture.Items.Add(new ListItem("1 min", 1)); cb_Doze_Gesture.Items.Add(new ListItem("2 min", 2)); cb_Doze_Gesture.Items.Add(new ListItem("5 min", 3)); cb_Doze_Gesture.Items.Add(new ListItem("10 min", 4)); cb_Doze_Gesture.Items.Add(new ListItem("30 min", 5));
                cb_Doze_Gesture.SelectedIndex = Settings.Gesture.Doze;
                cb_Doze_Gesture.SelectedIndexChanged += new EventHandler(Setting_Changed);

                lbl_Dizzy.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
                // Y 440 lies past the panel's 430-pixel height, so AutoScroll adds a scroll bar
                // and this row is reached by scrolling.
                lbl_Dizzy.Text = "Dizzy"; lbl_Dizzy.AutoSize = true; lbl_Dizzy.Parent = pnl_Gesture; lbl_Dizzy.Location = new Point(20, 440);
                cb_Dizzy.FlatStyle = FlatStyle.Flat; cb_Dizzy.Text = ""; cb_Dizzy.UseVisualStyleBackColor = true; cb_Dizzy.AutoSize = true; cb_Dizzy.Parent = pnl_Gesture; cb_Dizzy.Location = new Point(240, 446);
                cb_Dizzy.Checked = Settings.Gesture.Dizzy; cb_Dizzy.CheckedChanged += new EventHandler(Setting_Changed);
            }

            #endregion

            #region < Physics Setting >

            /// <summary>
            /// Controls for the Physics section: one numeric field for the velocity multiplier.
            /// </summary>
            Panel pnl_Physics = new Panel();
            Label lbl_VelocityMultiplier = new Label();
            NumericUpDown v_VelocityMultiplier = new NumericUpDown();

            void InitializePhysicsSetting()
            {
                pnl_Physics.BackColor = MainColor;
                pnl_Physics.AutoScroll = true;
                pnl_Physics.Size = new Size(350, 430);
                pnl_Physics.AutoScrollMargin = new Size(0, 10);
                Controls.Add(pnl_Physics); pnl_Physics.Location = new Point(150, 30);

                lbl_VelocityMultiplier.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
                lbl_VelocityMultiplier.Text = "Velocity Multiplier"; lbl_VelocityMultiplier.AutoSize = true; lbl_VelocityMultiplier.Parent = pnl_Physics; lbl_VelocityMultiplier.Location = new Point(20, 20);
                // Value is assigned before the 0 to 7 range is set, while the default range of 0
                // to 100 still applies; a stored value above 7 is then brought down to 7 when
                // Maximum is set. The decimal built from { 2, 0, 0, 65536 } has scale 1, so the
                // step is 0.2.
                v_VelocityMultiplier.BorderStyle = BorderStyle.FixedSingle; v_VelocityMultiplier.Value = (decimal)Settings.Physics.VelocityMultiplier; v_VelocityMultiplier.DecimalPlaces = 1; v_VelocityMultiplier.Increment = new decimal(new int[] { 2, 0, 0, 65536 }); v_VelocityMultiplier.Maximum = new decimal(new int[] { 7, 0, 0, 0 }); v_VelocityMultiplier.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
                v_VelocityMultiplier.Parent = pnl_Physics; v_VelocityMultiplier.Location = new Point(190, 20); v_VelocityMultiplier.Margin = new Padding(0, 0, 0, 0); v_VelocityMultiplier.Size = new Size(110, 20);
                // Attached last, so the value adjustments above do not trigger a save.
                v_VelocityMultiplier.ValueChanged += new EventHandler(Setting_Changed);
            }

            #endregion

            #region < Packages >

            /// <summary>
            /// pnl_Packages holds the two tab labels and the underline; pnl_PackagesList below them
            /// holds the rows of whichever list is shown.
            /// </summary>
            Panel pnl_Packages = new Panel(), pnl_PackagesList;

            Label lbl_PackagesInstalled, lbl_PackagesBrowser, lbl_IsLoading;
            /// <summary>
            /// These row arrays are rebuilt for each list; the controls they hold are also children
            /// of pnl_PackagesList, which is what ClearPackagesList disposes.
            /// </summary>
            Label[] lbl_PackagesNameList;
            Label[] lbl_PackagesInfoList;

            Button[] btn_Install;
            Button[] btn_Redirect;

            Panel[] pnl_Divider;

            Panel pnl_PackageSelection = new Panel();

            /// <summary>
            /// Source for the most recent list load; cancelling it tells a Browse download still in
            /// flight not to fill the list after the user has moved on.
            /// </summary>
            CancellationTokenSource ctSource;
            /// <summary>
            /// Parsed catalogue entries, null until the first successful download and then reused
            /// for every later Browse.
            /// </summary>
            string[] browseList;

            /// <summary>
            /// Builds the packages tab and immediately loads the installed list, so Installed is
            /// the tab shown first.
            /// </summary>
            private void InitializePackages()
            {
                pnl_Packages = new Panel();
                pnl_Packages.BackColor = MainColor;
                pnl_Packages.AutoScroll = false;
                pnl_Packages.Size = new Size(350, 430);
                pnl_Packages.AutoScrollMargin = new Size(0, 10);
                pnl_Packages.Location = new Point(150, 30);

                Controls.Add(pnl_Packages);

                // Accent underline under the tab labels; the timer slides its X to 20 or 120.
                pnl_PackageSelection = new Panel();
                pnl_PackageSelection.BackColor = AcentColor;
                pnl_PackageSelection.Parent = pnl_Packages;
                pnl_PackageSelection.Location = new Point(20, 38);
                pnl_PackageSelection.Size = new Size(75, 5);

                // Starts bold because Installed is the initial tab; the two tab handlers swap the
                // bold font between these labels.
                lbl_PackagesInstalled = new Label()
                {
                    Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, 0),
                    Text = "Installed",
                    AutoSize = true,
                    Parent = pnl_Packages,
                    Location = new Point(20, 12)
                };
                lbl_PackagesInstalled.Click += new EventHandler(lbl_PackagesInstalled_Click);

                lbl_PackagesBrowser = new Label()
                {
                    Font = Font_12,
                    Text = "Browse",
                    AutoSize = true,
                    Parent = pnl_Packages,
                    Location = new Point(120, 12)
                };
                lbl_PackagesBrowser.Click += new EventHandler(lbl_PackagesBrowser_Click);

                // Scrolling list area below the tabs; rows are stacked 80 pixels apart inside it.
                pnl_PackagesList = new Panel();
                pnl_PackagesList.BackColor = MainColor;
                pnl_PackagesList.AutoScroll = true;
                pnl_PackagesList.Size = new Size(350, 380);
                pnl_PackagesList.AutoScrollMargin = new Size(0, 10);
                pnl_PackagesList.Parent = pnl_Packages;
                pnl_PackagesList.Location = new Point(0, 50);

                // Created once and kept across list changes; its text shows loading progress and
                // is emptied when rows are in place.
                lbl_IsLoading = new Label()
                {
                    Font = Font_14,
                    Text = "Loading...",
                    AutoSize = true,
                    Parent = pnl_PackagesList,
                    Location = new Point(120, 175)
                };

                // At construction ctSource is still null, so nothing is cancelled and only a fresh
                // source is created.
                ctSource?.Cancel();
                GetWorkshopList((ctSource = new CancellationTokenSource()).Token);
            }

            /// <summary>Disposes the rows; the loading label stays for the next list.</summary>
            void ClearPackagesList()
            {
                // Disposing a control removes it from its parent's Controls, so the loop runs from
                // the end to keep the remaining indexes valid.
                for (int i = pnl_PackagesList.Controls.Count - 1; i >= 0; i--)
                    if (pnl_PackagesList.Controls[i] != lbl_IsLoading) pnl_PackagesList.Controls[i].Dispose();
            }

            /// <summary>
            /// Reloads the installed package metadata and builds one row per package, on the form's
            /// thread and without waiting on anything, so the loading text is replaced before the
            /// UI can repaint.
            /// </summary>
            private void GetWorkshopList(CancellationToken cancellationToken)
            {
                lbl_IsLoading.Text = "Loading";
                Packages.Load();
                lbl_PackagesNameList = new Label[Packages.PackagesMetaFiles.Count];
                lbl_PackagesInfoList = new Label[lbl_PackagesNameList.Length];
                btn_Install = new Button[lbl_PackagesNameList.Length];
                btn_Redirect = new Button[lbl_PackagesNameList.Length];
                pnl_Divider = new Panel[lbl_PackagesNameList.Length];
                // Row i takes 80 pixels: the name at i * 80 + 20, the info line at + 50, the
                // buttons at + 20 and the divider at + 75. For i = 2 that gives 180, 210, 180 and
                // 235.
                for (int i = 0; i < Packages.PackagesMetaFiles.Count; i++)
                {
                    lbl_PackagesNameList[i] = new Label() { Font = Font_11, Text = Packages.PackagesMetaFiles[i].Name, AutoSize = true, Parent = pnl_PackagesList, Location = new Point(20, i * 80 + 20) };
                    // Type is compared as text: 0 shows Function, 1 shows Character, and any other
                    // value, including empty, shows Animation.
                    string Type = Packages.PackagesMetaFiles[i].Type;
                    lbl_PackagesInfoList[i] = new Label()
                    {
                        Font = Font_8,
                        Text = "[V" + Packages.PackagesMetaFiles[i].Version + "] " + (Type == "0" ? "[Function]" : Type == "1" ? "[Character]" : "[Animation]") + " " + Packages.PackagesMetaFiles[i].Description,
                        AutoSize = true,
                        Parent = pnl_PackagesList,
                        Location = new Point(20, i * 80 + 50)
                    };
                    // Installed rows show Remove, and the button's Name carries the package path;
                    // btn_Install_Click tells the two row kinds apart by this text.
                    btn_Install[i] = new Button()
                    {
                        Font = Font_8,
                        Text = "Remove",
                        Name = Packages.PackagesMetaFiles[i].Path,
                        Size = new Size(80, 24),
                        Parent = pnl_PackagesList,
                        Location = new Point(190, i * 80 + 20)
                    };
                    btn_Install[i].Click += new EventHandler(btn_Install_Click);

                    // The help link travels in the button's Name and is checked by
                    // btn_Redirect_Click before it is opened.
                    btn_Redirect[i] = new Button()
                    {
                        Font = Font_8,
                        Text = "->", Name = Packages.PackagesMetaFiles[i].HelpLink,
                        Size = new Size(24, 24),
                        Parent = pnl_PackagesList,
                        Location = new Point(276, i * 80 + 20)
                    };
                    btn_Redirect[i].Click += new EventHandler(btn_Redirect_Click);

                    pnl_Divider[i] = new Panel()
                    {
                        BackColor = SecondaryColor,
                        Size = new Size(280, 2),
                        Parent = pnl_PackagesList,
                        Location = new Point(20, i * 80 + 75)
                    };
                }
                lbl_IsLoading.Text = "";
            }

            /// <summary>
            /// async void: a failed download shows a message in place of the list, and an
            /// exception from the parsing is not returned to any caller. The catalogue is fetched
            /// once and cached in browseList for later opens of the Browse tab.
            /// </summary>
            private async void RangeWorkshopList(CancellationToken cancellationToken)
            {
                // Browse rows replace whatever was cleared; the same loading label is reused.
                lbl_IsLoading.Text = "Loading";

                if (browseList == null)
                {
                    // Entries are separated by '<' and fields within an entry by '>'. Each entry
                    // needs at least seven fields (0 to 6), and field 3 must be an integer; a
                    // trailing '<' leaves no empty entry.
                    try
                    {
                        // The catalogue address can be replaced through the MASCOT_PACKAGES_URL
                        // environment variable. After the await, the code resumes on the form's
                        // thread through the WinForms synchronization context, so creating
                        // controls below is allowed.
                        using (WebClient wc = new WebClient())
                            browseList = (await wc.DownloadStringTaskAsync(new Uri(Environment.GetEnvironmentVariable("MASCOT_PACKAGES_URL") ?? "https://api.mascot-app.example/Packages"))).Split(new char[] { '<' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    catch (WebException)
                    {
                        // Offline or refused: the next open of the tab fetches the catalogue again.
                        if (!cancellationToken.IsCancellationRequested) lbl_IsLoading.Text = "Could not load";
                        return;
                    }
                }
                // Checked after any download so a Browse whose tab was left during the wait adds
                // no rows; when the cache is used there is no await, and this check runs at once.
                if (cancellationToken.IsCancellationRequested) return;

                lbl_PackagesNameList = new Label[browseList.Length];
                lbl_PackagesInfoList = new Label[browseList.Length];
                btn_Install = new Button[browseList.Length];
                btn_Redirect = new Button[browseList.Length];
                pnl_Divider = new Panel[browseList.Length];

                for (int i = 0; i < browseList.Length; i++)
                {
                    // For example, A>1.2>x>1>Fast>pkg>link splits into seven fields: name A,
                    // version 1.2, type 1, description Fast, install argument pkg and help link
                    // link, shown as [V1.2] [Character] Fast.
                    string[] Data = browseList[i].Split(new char[] { '>' });
                    // int.Parse throws on a non-integer type field, which ends this method partway
                    // through the rows.
                    int Type = int.Parse(Data[3]);

                    lbl_PackagesNameList[i] = new Label()
                    {
                        Font = Font_11,
                        Text = Data[0],
                        AutoSize = true,
                        Parent = pnl_PackagesList,
                        Location = new Point(20, i * 80 + 20)
                    };
                    lbl_PackagesInfoList[i] = new Label()
                    {
                        Font = Font_8,
                        Text = "[V" + Data[1] + "] " + (Type == 0 ? "[Function]" : Type == 1 ? "[Character]" : "[Animation]") + " " + Data[4],
                        AutoSize = true,
                        Parent = pnl_PackagesList,
                        Location = new Point(20, i * 80 + 50)
                    };
                    // Catalogue rows show Install, and the button's Name carries field 5, the
                    // argument passed to Packages.Install.
                    btn_Install[i] = new Button()
                    {
                        Font = Font_8,
                        Text = "Install",
                        Name = Data[5],
                        Size = new Size(80, 24),
                        Parent = pnl_PackagesList,
                        Location = new Point(190, i * 80 + 20)
                    };
                    btn_Install[i].Click += new EventHandler(btn_Install_Click);

                    btn_Redirect[i] = new Button()
                    {
                        Font = Font_8,
                        Text = "->", Name = Data[6],
                        Size = new Size(24, 24),
                        Parent = pnl_PackagesList,
                        Location = new Point(276, i * 80 + 20)
                    };
                    btn_Redirect[i].Click += new EventHandler(btn_Redirect_Click);

                    pnl_Divider[i] = new Panel()
                    {
                        BackColor = SecondaryColor,
                        Size = new Size(280, 2),
                        Parent = pnl_PackagesList,
                        Location = new Point(20, i * 80 + 75)
                    };
                }
                lbl_IsLoading.Text = "";
            }

            /// <summary>
            /// One handler for both row kinds, telling them apart by the button text set when the
            /// row was built.
            /// </summary>
            private void btn_Install_Click(object sender, EventArgs e)
            {
                Button btn = (Button)sender;

                if (btn.Text == "Install")
                {
                    // Installing leaves the Browse list as it is and returns without a refresh.
                    Packages.Install(btn.Name, false);
                    return;
                }
                // After a removal the installed list is rebuilt so the removed package's row
                // disappears.
                Packages.Remove(btn.Name);

                ClearPackagesList();
                ctSource?.Cancel();
                GetWorkshopList((ctSource = new CancellationTokenSource()).Token);
            }

            /// <summary>
            /// Opens a row's help link from the button's Name.
            /// </summary>
            private void btn_Redirect_Click(object sender, EventArgs e)
            {
                string link = ((Button)sender).Name;
                // Only absolute http or https addresses are started; anything else, such as a
                // relative path or another scheme, is ignored without a message.
                if (Uri.TryCreate(link, UriKind.Absolute, out var uri) &&
                    (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(uri.AbsoluteUri);
                }
            }

            /// <summary>
            /// Shared by every settings control. Whatever changed, it copies the state of all
            /// controls into Settings, so each control must already hold its loaded value, which
            /// the constructor guarantees by attaching this handler only after each value is set.
            /// </summary>
            private void Setting_Changed(object sender, EventArgs e)
            {
                // These comparisons must run before the assignments below overwrite Settings, or a
                // change could not be detected. Screen, size, pin, click-through and tick rate set
                // the flag; startup and GUI do not.
                if (
                    (Settings.General.WindowSize != cb_Size.SelectedIndex) ||
                    (Settings.General.WindowPinTo != cb_WindowPinTo.SelectedIndex) ||
                    (Settings.General.TargetMontior != cb_Monitor.SelectedIndex) ||
                    (Settings.General.ClickThrough != cb_WindowClickThrough.SelectedIndex) ||
                    (Settings.General.TickRate != cb_TickRate.SelectedIndex))
                {
                    Settings.ResetWindowSetting = true;
                }

                // A different character index raises a separate flag, checked the same way before
                // Settings.e.Character is overwritten.
                if (Settings.e.Character != cb_Character.SelectedIndex)
                {
                    Settings.CharacterChanged = true;
                }

                // Drop-down settings are stored as the selected index, so their meaning depends on
                // the item order set in the initialisers.
                Settings.General.WindowSize = cb_Size.SelectedIndex;
                Settings.General.WindowPinTo = cb_WindowPinTo.SelectedIndex;
                Settings.General.TargetMontior = cb_Monitor.SelectedIndex;
                Settings.General.ClickThrough = cb_WindowClickThrough.SelectedIndex;
                Settings.General.TickRate = cb_TickRate.SelectedIndex;
                Settings.General.RunOnStartUp = cb_StratUp.SelectedIndex;
                Settings.General.GUI = cb_GUI.SelectedIndex;

                Settings.Sound.Volume = tr_Volume.Value;
                Settings.Sound.Earrape = cb_SoundVolume.Checked;

                Settings.FX.Stars = cb_Stars.Checked;
                Settings.FX.Flowers = cb_Flowers.Checked;
                Settings.FX.Maples = cb_Maples.Checked;
                Settings.FX.AngerSigns = cb_AngerSigns.Checked;
                Settings.FX.Hearts = cb_Hearts.Checked;
                Settings.FX.Puffs = cb_Puffs.Checked;
                Settings.FX.Petting = cb_Petting.Checked;
                Settings.FX.Pats = cb_Pats.SelectedIndex;
                Settings.FX.Doze = cb_Doze.SelectedIndex;

                Settings.e.Eye_Heart = cb_Eye_Heart.Checked;
                Settings.e.Eye_Star = cb_Eye_Star.Checked;
                Settings.e.MagaHat = cb_MagaHat.Checked;
                Settings.e.Character = cb_Character.SelectedIndex;

                Settings.Gesture.HeadPat = cb_HeadPat.Checked;
                Settings.Gesture.Excited = cb_Excited.Checked;
                Settings.Gesture.Leaning = cb_Leaning.Checked;
                Settings.Gesture.BellyRub = cb_BellyRub.Checked;
                Settings.Gesture.Awoo = cb_Awoo.Checked;
                Settings.Gesture.Spammable = cb_Spammable.Checked;
                Settings.Gesture.EarWiggle = cb_EarWiggle.Checked;
                Settings.Gesture.DragHand = cb_DragHand.Checked;
                Settings.Gesture.Doze = cb_Doze_Gesture.SelectedIndex;
                Settings.Gesture.Dizzy = cb_Dizzy.Checked;

                // The decimal value from the numeric field is stored as a double.
                Settings.Physics.VelocityMultiplier = (double)v_VelocityMultiplier.Value;

                // The update flag is set and the file saved on every change, even when the new
                // value equals the old one.
                Settings.ValueUpdated = true;
                SettingsFile.Save();
            }

            /// <summary>
            /// Switches to the Installed tab: slides the underline to X 20, bolds this label,
            /// cancels any pending Browse load and rebuilds the installed list.
            /// </summary>
            private void lbl_PackagesInstalled_Click(object sender, EventArgs e)
            {
                AnimateRight(20);
                lbl_PackagesInstalled.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
                lbl_PackagesBrowser.Font = Font_12;

                ClearPackagesList();
                ctSource?.Cancel();
                GetWorkshopList((ctSource = new CancellationTokenSource()).Token);
            }

            /// <summary>
            /// Switches to the Browse tab; the list is filled by RangeWorkshopList, which may wait
            /// for a download before rows appear.
            /// </summary>
            private void lbl_PackagesBrowser_Click(object sender, EventArgs e)
            {
                AnimateRight(120);
                lbl_PackagesInstalled.Font = Font_12;
                lbl_PackagesBrowser.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);

                ClearPackagesList();
                ctSource?.Cancel();
                RangeWorkshopList((ctSource = new CancellationTokenSource()).Token);
            }

            #endregion

            #region < Close Button >

            private const int WM_NCHITTEST = 0x84;
            private const int HTCLIENT = 0x1;
            private const int HTCAPTION = 0x2;
            private const int CS_DROPSHADOW = 0x00020000;
            private const int WM_NCPAINT = 0x0085;
            private const int WM_ACTIVATEAPP = 0x001C;

            /// <summary>
            /// Runs when the window handle is created and records whether desktop composition is
            /// on; only when it is off does the window class get a drop shadow style.
            /// </summary>
            protected override CreateParams CreateParams { get { enableAlpha = AeroEnabled(); var cp = base.CreateParams; if (!enableAlpha) cp.ClassStyle |= CS_DROPSHADOW; return cp; } }
            bool enableAlpha;

            /// <summary>
            /// The DWM functions exist from Windows version 6 on, so older versions return false
            /// without calling them.
            /// </summary>
            bool AeroEnabled()
            {
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    int enabled = 0;
                    // The return code is ignored; enabled keeps its 0 start value if the call
                    // fills nothing, which counts as composition off.
                    DwmIsCompositionEnabled(ref enabled);
                    if (enabled != 1) return false;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Only non-client paint is intercepted; every message, including that one, still
            /// reaches base.WndProc.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                switch (m.Msg)
                {
                    // For Aero Themes
                    case WM_NCPAINT:
                        {
                            if (enableAlpha)
                            {
                                int attrValue = 2;
                                DwmSetWindowAttribute(Handle, 2, ref attrValue, 4);
                                // A one-pixel bottom margin extends the DWM frame into the client
                                // area while composition is on.
                                Margins mgn = new Margins { bottomHeight = 1, leftWidth = 0, rightWidth = 0, topHeight = 0 };
                                DwmExtendFrameIntoClientArea(Handle, ref mgn);
                            }
                            break;
                        }
                }
                base.WndProc(ref m);
            }

            /// <summary>
            /// The press position is recorded in the pressed control's own coordinates; that
            /// control then receives the following moves until the button is released.
            /// </summary>
            void Form_MouseDown(object sender, MouseEventArgs e) // Move Window
            {
                MoveTheForm = true;
                newPoint = e.Location;
            }

            void Form_MouseMove(object sender, MouseEventArgs e) // Move Window
            {
                if (MoveTheForm)
                {
                    // The new location moves the form by the pointer's shift from the press point.
                    // At Location (100, 100), pressed at (40, 10) and now at (45, 12), the form
                    // moves to (105, 102); because the control moves with the form, the pointer is
                    // again at (40, 10) in its coordinates afterward.
                    Location = new Point(Location.X - newPoint.X + e.X, Location.Y - newPoint.Y + e.Y);
                    // Keeps the overlay exactly under the form so its buttons stay aligned with
                    // the sidebar labels.
                    if (useBlur) Overlay.Location = Location;
                    // Repaints at once so the form does not lag behind the pointer during a drag.
                    Update();
                }
            }

            void Form_MouseUp(object sender, MouseEventArgs e) // Move Window
            {
                MoveTheForm = false;
            }

            /// <summary>
            /// Hides rather than closes, so the message loop and form survive and a later Prompt
            /// can show them again.
            /// </summary>
            void btn_Close_Click(object sender, EventArgs e) // Closing Form
            {
                HideForm();
            }

            /// <summary>
            /// Hover image; MouseUp and MouseLeave both restore the normal image, so leaving while
            /// pressed also resets it.
            /// </summary>
            void btn_Close_MouseEnter(object sender, EventArgs e)
            {
                btn_Close.BackgroundImage = ic_XHover;
            }

            void btn_Close_MouseDown(object sender, MouseEventArgs e)
            {
                btn_Close.BackgroundImage = ic_XDown;
            }

            void btn_Close_MouseUp(object sender, MouseEventArgs e)
            {
                btn_Close.BackgroundImage = ic_X;
            }

            void btn_Close_MouseLeave(object sender, EventArgs e)
            {
                btn_Close.BackgroundImage = ic_X;
            }

            #endregion

            #region < Animation >

            /// <summary>
            /// Each tab handler follows the same pattern: slide the left bar to its label's Y, make
            /// only its own label bold, and show only its own panel. Adding a section means
            /// updating every handler's font and Hide lists.
            /// </summary>
            void lbl_General_Click(object sender, EventArgs e)
            {
                AnimateLeft(50);

                lbl_General.Font = Font_14_Bold;
                lbl_Sound.Font = Font_14_SemiBold;
                lbl_FX.Font = Font_14_SemiBold;
                lbl_Visual.Font = Font_14_SemiBold;
                lbl_Gesture.Font = Font_14_SemiBold;
                lbl_Physics.Font = Font_14_SemiBold;
                lbl_Packages.Font = Font_14_SemiBold;

                pnl_WindowSetting.Show();
                pnl_SoundSetting.Hide();
                pnl_FX.Hide();
                pnl_Visual.Hide();
                pnl_Gesture.Hide();
                pnl_Physics.Hide();
                pnl_Packages.Hide();
            }

            void lbl_Sound_Click(object sender, EventArgs e)
            {
                AnimateLeft(110);

                lbl_General.Font = Font_14_SemiBold;
                lbl_Sound.Font = Font_14_Bold;
                lbl_FX.Font = Font_14_SemiBold;
                lbl_Visual.Font = Font_14_SemiBold;
                lbl_Gesture.Font = Font_14_SemiBold;
                lbl_Physics.Font = Font_14_SemiBold;
                lbl_Packages.Font = Font_14_SemiBold;

                pnl_WindowSetting.Hide();
                pnl_SoundSetting.Show();
                pnl_FX.Hide();
                pnl_Visual.Hide();
                pnl_Gesture.Hide();
                pnl_Physics.Hide();
                pnl_Packages.Hide();
            }

            void lbl_FX_Click(object sender, EventArgs e)
            {
                AnimateLeft(150);

                lbl_General.Font = Font_14_SemiBold;
                lbl_Sound.Font = Font_14_SemiBold;
                lbl_FX.Font = Font_14_Bold;
                lbl_Visual.Font = Font_14_SemiBold;
                lbl_Gesture.Font = Font_14_SemiBold;
                lbl_Physics.Font = Font_14_SemiBold;
                lbl_Packages.Font = Font_14_SemiBold;

                pnl_WindowSetting.Hide();
                pnl_SoundSetting.Hide();
                pnl_FX.Show();
                pnl_Visual.Hide();
                pnl_Gesture.Hide();
                pnl_Physics.Hide();
                pnl_Packages.Hide();
            }

            void lbl_Visual_Click(object sender, EventArgs e)
            {
                AnimateLeft(190);

                lbl_General.Font = Font_14_SemiBold;
                lbl_Sound.Font = Font_14_SemiBold;
                lbl_FX.Font = Font_14_SemiBold;
                lbl_Visual.Font = Font_14_Bold;
                lbl_Gesture.Font = Font_14_SemiBold;
                lbl_Physics.Font = Font_14_SemiBold;
                lbl_Packages.Font = Font_14_SemiBold;

                pnl_WindowSetting.Hide();
                pnl_SoundSetting.Hide();
                pnl_FX.Hide();
                pnl_Visual.Show();
                pnl_Gesture.Hide();
                pnl_Physics.Hide();
                pnl_Packages.Hide();
            }

            void lbl_Gesture_Click(object sender, EventArgs e)
            {
                AnimateLeft(230);

                lbl_General.Font = Font_14_SemiBold;
                lbl_Sound.Font = Font_14_SemiBold;
                lbl_FX.Font = Font_14_SemiBold;
                lbl_Visual.Font = Font_14_SemiBold;
                lbl_Gesture.Font = Font_14_Bold;
                lbl_Physics.Font = Font_14_SemiBold;
                lbl_Packages.Font = Font_14_SemiBold;

                pnl_WindowSetting.Hide();
                pnl_SoundSetting.Hide();
                pnl_FX.Hide();
                pnl_Visual.Hide();
                pnl_Gesture.Show();
                pnl_Physics.Hide();
                pnl_Packages.Hide();
            }

            void lbl_Physics_Click(object sender, EventArgs e)
            {
                AnimateLeft(270);

                lbl_General.Font = Font_14_SemiBold;
                lbl_Sound.Font = Font_14_SemiBold;
                lbl_FX.Font = Font_14_SemiBold;
                lbl_Visual.Font = Font_14_SemiBold;
                lbl_Gesture.Font = Font_14_SemiBold;
                lbl_Physics.Font = Font_14_Bold;
                lbl_Packages.Font = Font_14_SemiBold;

                pnl_WindowSetting.Hide();
                pnl_SoundSetting.Hide();
                pnl_FX.Hide();
                pnl_Visual.Hide();
                pnl_Gesture.Hide();
                pnl_Physics.Show();
                pnl_Packages.Hide();
            }

            void lbl_Packages_Click(object sender, EventArgs e)
            {
                AnimateLeft(310);

                lbl_General.Font = Font_14_SemiBold;
                lbl_Sound.Font = Font_14_SemiBold;
                lbl_FX.Font = Font_14_SemiBold;
                lbl_Visual.Font = Font_14_SemiBold;
                lbl_Gesture.Font = Font_14_SemiBold;
                lbl_Physics.Font = Font_14_SemiBold;
                lbl_Packages.Font = Font_14_Bold;

                pnl_WindowSetting.Hide();
                pnl_SoundSetting.Hide();
                pnl_FX.Hide();
                pnl_Visual.Hide();
                pnl_Gesture.Hide();
                pnl_Physics.Hide();
                pnl_Packages.Show();
            }

            /// <summary>
            /// Moves each bar by the current progress fraction of the distance still left. Sliding
            /// from 50 to 110: the first tick moves to 56, the second to 56 + (int)(54 * 0.2) = 66,
            /// the third to 66 + (int)(44 * 0.3) = 79, and as the fraction nears 1 the bar closes
            /// the remaining gap.
            /// </summary>
            private void animate_Tick(object sender, EventArgs e)
            {
                // Both counters advance on every tick until both reach 1, so a bar already at its
                // target gets a step of zero while the other one moves.
                if (i_LeftBar >= 1 && i_RightBar >= 1) return;

                i_LeftBar += 0.1f;
                i_RightBar += 0.1f;

                // The cast truncates each step toward zero, and only the Y of the left bar
                // changes; its X stays 0.
                pnl_LeftBar.Location = new Point(0, pnl_LeftBar.Location.Y + (int)((pos_leftbar - pnl_LeftBar.Location.Y) * i_LeftBar));
                // Only X changes for the underline; its Y stays fixed at 38, just below the tab
                // labels.
                pnl_PackageSelection.Location = new Point(pnl_PackageSelection.Location.X + (int)((pos_rightbar - pnl_PackageSelection.Location.X) * i_RightBar), 38);
            }
            #endregion
        }

        /// <summary>
        /// Item type for the drop-downs: it pairs display text with a value, and ComboBox shows its
        /// ToString. Settings are stored by SelectedIndex, not by Value.
        /// </summary>
        public class ListItem
        {
            private string text;
            private object itemValue;

            public string Text
            {
                get
                {
                    return this.text;
                }

                set
                {
                    this.text = value;
                }
            }

            public object Value
            {
                get
                {
                    return this.itemValue;
                }

                set
                {
                    this.itemValue = value;
                }
            }

            public ListItem(string Text, object Value)
            {
                this.Text = Text;
                this.Value = Value;
            }

            /// <summary>
            /// ComboBox displays items through ToString, so this is what appears in every drop-down
            /// built with ListItem.
            /// </summary>
            public override string ToString()
            {
                return this.Text;
            }
        }
    }
}
