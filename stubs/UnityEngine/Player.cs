// Stand-in for the Unity engine's player (can't be had here): the player loop and the game view.
// There is no renderer: the game view is a blank borderless window whose bounds and visibility
// follow the player window of the Win32 stand-in; it feeds the real cursor and its left-button
// clicks to the scene and ticks frames at Application.targetFrameRate.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine.EventSystems;
using Forms = System.Windows.Forms;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly object Sync = new object();
        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static float fixedTime;
        static GameObject hovered, pressed;
        static bool wasPressed;
        static Forms.Form gameView;

        /// <summary>The left button on the game view.</summary>
        public static bool MouseButton;
        internal static Vector3 mousePosition;
        internal static System.Drawing.Rectangle WindowRect;
        public static readonly IntPtr Window = GetActiveWindow();

        [DllImport("user32.dll")] static extern IntPtr GetActiveWindow();
        [DllImport("user32.dll")] static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);
        [DllImport("user32.dll")] static extern bool IsWindowVisible(IntPtr hWnd);
        [DllImport("user32.dll")] static extern int GetWindowLong(IntPtr hWnd, int index);
        struct RECT { public int Left, Top, Right, Bottom; }

        internal static void Add(GameObject o) { lock (Sync) objects.Add(o); }
        internal static void Remove(GameObject o) { lock (Sync) objects.Remove(o); }
        internal static bool Contains(GameObject o) { lock (Sync) return objects.Contains(o); }

        internal static void Call(Component c, string message)
        {
            var method = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            method?.Invoke(c, null);
        }

        /// <summary>Unloads the scene: every object and coroutine goes.</summary>
        public static void Clear()
        {
            // Objects are dropped without any OnDisable or OnDestroy call, unlike a Unity scene
            // unload, which sends both.
            lock (Sync) { objects.Clear(); coroutines.Clear(); hovered = pressed = null; wasPressed = MouseButton = false; }
        }

        /// <summary>One frame: input, Start, FixedUpdate steps, pointer events, Update, coroutines, animators.</summary>
        public static void Frame(float deltaTime)
        {
            lock (Sync)
            {
                GetWindowRect(Window, out var r);
                WindowRect = System.Drawing.Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom);
                var cursor = Forms.Cursor.Position;
                mousePosition = new Vector3(cursor.X - r.Left, r.Bottom - cursor.Y, 0);

                Time.deltaTime = deltaTime = Math.Min(deltaTime, 0.3333f);
                foreach (var b in Behaviours<MonoBehaviour>().Where(b => !b.started))
                {
                    b.started = true;
                    Call(b, "Start");
                }
                var stepped = Behaviours<MonoBehaviour>();
                for (fixedTime += deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
                {
                    Time.deltaTime = Time.fixedDeltaTime;
                    foreach (var b in stepped) Call(b, "FixedUpdate");
                }
                Time.deltaTime = deltaTime;
                SendPointerEvents();
                foreach (var b in Behaviours<MonoBehaviour>()) Call(b, "Update");
                // Only an owner object that was removed ends a coroutine here. Unity also stops a
                // behaviour's coroutines when its GameObject is deactivated, and this stub does
                // not.
                foreach (var c in coroutines.ToList())
                    if (!Contains(c.owner.gameObject) || (!(c.routine.Current is AsyncOperation op && !op.isDone) && !c.routine.MoveNext()))
                        coroutines.Remove(c);
                foreach (var a in Behaviours<Animator>()) a.Advance(deltaTime);
            }
        }

        static List<T> Behaviours<T>() where T : Behaviour =>
            objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(b => b.enabled).ToList();

        /// <summary>Enter, down, up and exit go to the EventTrigger of the collider under the cursor; up goes to the one pressed.</summary>
        static void SendPointerEvents()
        {
            var world = (Vector2)Camera.main.ScreenToWorldPoint(mousePosition);
            // The hit is the last enabled collider, in scene order, that has an EventTrigger on
            // its own object and contains the point. Unity's raycasters instead order hits by
            // depth and sorting, and pass events up to handlers on parent objects.
            var hit = Behaviours<Collider2D>().LastOrDefault(c => c.GetComponent<EventTrigger>() != null && c.OverlapPoint(world))?.gameObject;
            if (hit != hovered)
            {
                Send(hovered, EventTriggerType.PointerExit);
                hovered = hit;
                Send(hovered, EventTriggerType.PointerEnter);
            }
            if (MouseButton && !wasPressed) Send(pressed = hovered, EventTriggerType.PointerDown);
            if (!MouseButton && wasPressed) { Send(pressed, EventTriggerType.PointerUp); pressed = null; }
            wasPressed = MouseButton;
        }

        static void Send(GameObject target, EventTriggerType type) => target?.GetComponent<EventTrigger>()?.Invoke(type);

        /// <summary>Runs the player loop with the game view until Application.Quit.</summary>
        public static void Run()
        {
            gameView = new Forms.Form { FormBorderStyle = Forms.FormBorderStyle.None, ShowInTaskbar = false, StartPosition = Forms.FormStartPosition.Manual, BackColor = System.Drawing.Color.White, Text = "Mascot" };
            gameView.MouseDown += (s, e) => { if (e.Button == Forms.MouseButtons.Left) MouseButton = true; };
            gameView.MouseUp += (s, e) => { if (e.Button == Forms.MouseButtons.Left) MouseButton = false; };
            var clock = Stopwatch.StartNew();
            var timer = new Forms.Timer { Interval = 16 };
            timer.Tick += (s, e) =>
            {
                Frame((float)clock.Elapsed.TotalSeconds);
                clock.Restart();
                timer.Interval = 1000 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
                gameView.Bounds = WindowRect;
                gameView.TopMost = (GetWindowLong(Window, -20) & 0x8) != 0;
                if (gameView.Visible != IsWindowVisible(Window)) gameView.Visible = !gameView.Visible;
            };
            timer.Start();
            Forms.Application.Run(gameView);
        }

        internal static void Stop()
        {
            if (gameView == null) return;
            gameView.BeginInvoke(new Action(gameView.Close));
        }
    }
}
