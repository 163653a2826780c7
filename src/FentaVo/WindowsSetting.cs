/*
 * Places, sizes and styles the player window through user32 calls, all aimed at the handle taken
 * when the class is first used, following Settings.General. InitBasic runs from Start and picks
 * the size and frame rate by combo index, so an index outside the arrays throws. WindowTracker
 * copies the window's top-left corner into static fields every frame, Minimizer moves the window
 * by pixel offsets with or without clamping, and MonitorMapper turns a world point into desktop
 * pixels. The ground used throughout is the bottom of the working area of the monitor that holds
 * the window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using UnityEngine;
using Application = UnityEngine.Application;

namespace FentaVo
{
    /// <summary>
    /// Places and styles the player window through Win32 from Settings.General.
    /// </summary>
    public class WindowsSetting : MonoBehaviour
    {
        public static WindowsSetting Instance;
        /// <summary>
        /// Set once, by the static initializer, to whatever window is active at that moment; every
        /// call below targets this handle.
        /// </summary>
        public static IntPtr MyIntPtr = GetActiveWindow();

        // Indexed by the settings window's combo boxes: Large, Normal, Small and 30 to 240 fps.
        static readonly int[] WindowSizes = { 400, 300, 200 };
        /// <summary>
        /// With the defaults, WindowSize 1 picks a 300-pixel square and TickRate 2 picks 60 fps.
        /// </summary>
        static readonly int[] TickRates = { 30, 45, 60, 120, 144, 240 };

        /// <summary>
        /// These are the Win32 values: GWL_EXSTYLE selects the extended style, and a window that is
        /// both layered and transparent lets mouse input through to the windows under it.
        /// </summary>
        const int GWL_EXSTYLE = -20, WS_EX_TRANSPARENT = 0x20, WS_EX_LAYERED = 0x80000, SW_HIDE = 0, SW_SHOW = 5;
        internal const uint SWP_NOSIZE = 0x1, SWP_NOZORDER = 0x4;
        /// <summary>
        /// HWND_TOPMOST keeps the window above all non-topmost windows, and HWND_BOTTOM sends it to
        /// the bottom of the z order.
        /// </summary>
        static readonly IntPtr HWND_TOPMOST = new IntPtr(-1), HWND_BOTTOM = new IntPtr(1);

        /// <summary>
        /// The field order matches Win32's RECT, so GetWindowRect can fill it directly; Bounds
        /// takes its width as Right - Left.
        /// </summary>
        public struct RECT
        {
            public int Left, Top, Right, Bottom;
            public int X => Left;
            public int Y => Top;
            public Rectangle Bounds => Rectangle.FromLTRB(Left, Top, Right, Bottom);
        }

        [DllImport("user32.dll")] static extern IntPtr GetActiveWindow();
        [DllImport("user32.dll")] public static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);
        [DllImport("user32.dll")] internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        [DllImport("user32.dll")] static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")] static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")] static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            InitBasic();
        }

        /// <summary>
        /// Size, monitor (the window stands on its ground), pin, click-through and tick rate.
        /// </summary>
        public void InitBasic()
        {
            // WindowSize indexes the array: 0 gives 400, 1 gives 300 and 2 gives 200 pixels.
            int size = WindowSizes[Settings.General.WindowSize];
            // The index follows the order of Screen.AllScreens, and an index past the last screen
            // throws.
            Rectangle area = GetDisplays()[Settings.General.TargetMontior].WorkingArea;
            GetWindowRect(MyIntPtr, out var rect);
            // Keeps the current x but holds the whole window on the monitor. With a working area
            // of 0 to 1920, size 300 and Left at 1800, Min gives 1620, so x is 1620.
            int x = Math.Max(area.Left, Math.Min(rect.Left, area.Right - size));
            // Flags 0 apply both the size and the z order; y = Bottom - size puts the window's
            // bottom edge on the ground.
            SetWindowPos(MyIntPtr, Settings.General.WindowPinTo == 0 ? HWND_TOPMOST : HWND_BOTTOM, x, area.Bottom - size, size, size, 0);

            int style = GetWindowLong(MyIntPtr, GWL_EXSTYLE);
            // Turning click-through on adds both layered and transparent; turning it off clears
            // only the transparent bit and leaves layered set.
            SetWindowLong(MyIntPtr, GWL_EXSTYLE, Settings.General.ClickThrough == 1 ? style | WS_EX_LAYERED | WS_EX_TRANSPARENT : style & ~WS_EX_TRANSPARENT);

            Application.targetFrameRate = TickRates[Settings.General.TickRate];
        }

        public static void ShowWindow() => ShowWindow(MyIntPtr, SW_SHOW);

        public static void HideWindow() => ShowWindow(MyIntPtr, SW_HIDE);

        public static void EndTask() => Application.Quit();

        /// <summary>
        /// The list order is the order that TargetMontior indexes.
        /// </summary>
        public static List<Screen> GetDisplays() => Screen.AllScreens.ToList();

        /// <summary>
        /// The ground is the bottom of the working area of the window's monitor.
        /// </summary>
        public static int Ground(RECT rect) => Screen.FromRectangle(rect.Bounds).WorkingArea.Bottom;

        public static bool AboveGround()
        {
            GetWindowRect(MyIntPtr, out var rect);
            // Desktop y grows downward, so true means the window's bottom edge is still above the
            // ground.
            return rect.Bottom < Ground(rect);
        }
    }

    /// <summary>
    /// Keeps the player window's position for the scripts, once a frame.
    /// </summary>
    public class WindowTracker : MonoBehaviour
    {
        /// <summary>
        /// The window's top-left in desktop pixels; it is only as fresh as the last Update.
        /// </summary>
        public static int WindPosX, WindPosY;

        void Update()
        {
            WindowsSetting.GetWindowRect(WindowsSetting.MyIntPtr, out var rect);
            WindPosX = rect.X;
            WindPosY = rect.Y;
        }
    }

    public static class Minimizer
    {
        /// <summary>
        /// Applies the offset as it is, with no clamping, so the window can leave the screen,
        /// unlike DragMove.
        /// </summary>
        public static void Move(int dx, int dy)
        {
            WindowsSetting.GetWindowRect(WindowsSetting.MyIntPtr, out var rect);
            SetPosition(rect.Left + dx, rect.Top + dy);
        }

        /// <summary>
        /// Moves the window but keeps it on its monitor, never below the ground.
        /// </summary>
        public static void DragMove(int dx, int dy)
        {
            WindowsSetting.GetWindowRect(WindowsSetting.MyIntPtr, out var rect);
            Rectangle monitor = Screen.FromRectangle(rect.Bounds).Bounds;
            // On a monitor from 0 to 1920 with a 300-wide window, Left 1700 and dx 100 give
            // Min(1800, 1620) = 1620.
            int x = Math.Max(monitor.Left, Math.Min(rect.Left + dx, monitor.Right - rect.Bounds.Width));
            // The top is held between the monitor's top and the ground minus the height: with the
            // ground at 1040 and a height of 300, y is at most 740.
            int y = Math.Max(monitor.Top, Math.Min(rect.Top + dy, WindowsSetting.Ground(rect) - rect.Bounds.Height));
            SetPosition(x, y);
        }

        /// <summary>
        /// SWP_NOSIZE makes the zero size ignored, and SWP_NOZORDER keeps the pin that InitBasic
        /// set.
        /// </summary>
        static void SetPosition(int x, int y) =>
            WindowsSetting.SetWindowPos(WindowsSetting.MyIntPtr, IntPtr.Zero, x, y, 0, 0, WindowsSetting.SWP_NOSIZE | WindowsSetting.SWP_NOZORDER);
    }

    public static class MonitorMapper
    {
        /// <summary>
        /// A world point in desktop pixels, through the camera and the window's position.
        /// </summary>
        public static Vector2 WorldToMonitorPosition(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            WindowsSetting.GetWindowRect(WindowsSetting.MyIntPtr, out var rect);
            // Screen y grows upward from the window's bottom, while desktop y grows downward, so
            // it is subtracted from Bottom: Bottom 1040 with screen y 150 gives 890.
            return new Vector2(rect.Left + screen.x, rect.Bottom - screen.y);
        }
    }

    /// <summary>
    /// Plain holders of transforms; Scene.Build places the ear points under the head and MaxY under
    /// the collider root.
    /// </summary>
    public class ReferencePoints : MonoBehaviour
    {
        public Transform rp_EarLeft;
        public Transform rp_EarRight;
        public Transform rp_MaxY;
    }
}
