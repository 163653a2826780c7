/*
 * Plays the player's startup in code: Main loads the settings, the save data and the packages,
 * builds the scene, and then gives control to Player.Run. Build calls Player.Clear first, then
 * creates the camera, the default character and its model, the BrickCodeAnimator with its
 * colliders and reference points, and the system, canvas, request and tray objects. Touch pairs a
 * collider with an EventTrigger whose pointer events go to the animator's handlers, while Part
 * makes a plain positioned transform. The tuple that Build returns gives its caller the animator
 * and the tray.
 */
using System;
using System.Linq;
using System.Reflection;
using DesktopAwoo.Canvas;
using DesktopAwoo.Utils;
using Live2D.Cubism.Core;
using Live2D.Cubism.Framework.Json;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FentaVo
{
    /// <summary>
    /// The host's part: loads what the player loads at start and builds the scene a Unity scene
    /// would hold, then runs the player loop. Tests build the scene through the same code.
    /// </summary>
    public static class Scene
    {
        public static void Main()
        {
            // Load comes first, so the settings, the love data and CharacterHandler.Externals are
            // already in their static holders when the built components run.
            Load();
            Build();
            Player.Run();
        }

        public static void Load()
        {
            SettingsFile.Load();
            SaveManager.Load();
            Packages.Load();
        }

        /// <summary>
        /// The character stands at the world origin; all positions are in world units, the view
        /// spanning -1 to 1.
        /// </summary>
        public static (BrickCodeAnimator Brick, SysTray Tray) Build()
        {
            Player.Clear();
            // Created before anything else, so its Awake makes it Camera.main, which MonitorMapper
            // and the colliders' screen mapping rely on.
            new GameObject("Main Camera").AddComponent<Camera>();

            // The default model, its renderers bound to CubicParameter by the meta's drawable
            // names, as the inspector binds them.
            var character = new GameObject("Character").AddComponent<CharacterHandler>();
            // The same CubicParameter is kept in the character and, further down, handed to the
            // animator, so both of them drive one model.
            var parameters = character.cubicParameter = character.gameObject.AddComponent<CubicParameter>();
            var meta = character.DefualtMeta;
            var model = new ChibiModel3
            {
                ParameterIds = Enumerable.Range(0, 30).Select(i => "Param" + i).ToArray(),
                DrawableNames = meta.Where(m => m.Key.StartsWith("R_") && m.Value != "").Select(m => m.Value).ToArray()
            }.ToModel(false);
            model.transform.SetParent(character.transform);
            character.DefualtModel = model.transform;
            parameters.model = model.GetComponent<CubismModel>();
            // LoadCharacter is not public, so it is called through reflection with the model and
            // the meta; renaming it or changing its parameters fails only at run time, here.
            typeof(CharacterHandler).GetMethod("LoadCharacter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(character, new object[] { model.transform, meta });

            var brick = new GameObject("Brick").AddComponent<BrickCodeAnimator>();
            // The animator's Animator sits on its own GameObject, and nothing here gives it states
            // beyond Play.
            brick.anime = brick.gameObject.AddComponent<Animator>();
            brick.cubicParameter = parameters;
            brick.BodyAngle = 15;

            // The touch colliders, each wired to its handlers.
            var colliders = new GameObject("Colliders").AddComponent<ColliderManager>();
            // Positions are relative to the parent: Head is at (0, 0.35) under the root, so
            // HeadTop's local (0, 0.35) puts it at (0, 0.7) in the world.
            var head = colliders.Head = Part("Head", colliders.transform, 0, 0.35f);
            var body = colliders.Body = Part("Body", colliders.transform, 0, -0.3f);
            brick.Center = Part("Center", colliders.transform, 0, 0);
            // HeadTop is a 0.5 by 0.2 box with all four pointer events; the ears below get no
            // PointerUp handler.
            colliders.HeadTop = Touch("HeadTop", head, 0, 0.35f, new Vector2(0.5f, 0.2f), brick.HeadPatEnter, brick.HeadPatDown, brick.HeadPatUp, brick.HeadPatExit);
            brick.HeadCollider = colliders.HeadTop.transform;
            // A height of 0 makes a circle, so each ear is a circle of radius 0.12.
            colliders.EarLeft = Touch("EarLeft", head, -0.4f, 0.3f, new Vector2(0.24f, 0), brick.EarFluffEnter, brick.EarFluff, null, brick.EarFluffExit);
            colliders.EarRight = Touch("EarRight", head, 0.4f, 0.3f, new Vector2(0.24f, 0), brick.EarFluffEnter, brick.EarFluff, null, brick.EarFluffExit);
            // The eyes and the mouth react only to pointer down.
            colliders.EyeLeft = Touch("EyeLeft", head, -0.12f, 0, new Vector2(0.12f, 0), null, brick.EyeClickDown, null, null);
            colliders.EyeRight = Touch("EyeRight", head, 0.12f, 0, new Vector2(0.12f, 0), null, brick.EyeClickDown, null, null);
            colliders.Mouth = Touch("Mouth", head, 0, -0.15f, new Vector2(0.12f, 0), null, () => brick.AwooDown(), null, null);
            // Cheek and Tail get no collider and no trigger; only their GameObjects are stored.
            colliders.Cheek = Part("Cheek", head, -0.25f, -0.1f).gameObject;
            colliders.Tail = Part("Tail", body, 0.3f, -0.4f).gameObject;
            colliders.Belly = Touch("Belly", body, 0, -0.1f, new Vector2(0.4f, 0.3f), brick.BellyRubEnter, brick.BellyRubDown, brick.BellyRubUp, brick.BellyRubExit);
            // The arms hang from the shoulders at their rest angles, 60 and -60.
            brick.ShoulderLeftCollider = Part("ShoulderLeft", body, -0.22f, 0.2f);
            brick.ShoulderLeftCollider.localEulerAngles = new Vector3(0, 0, 60);
            // The hand follows the shoulder's rotation: the shoulder sits at (-0.22, -0.1) in the
            // world, and (-0.35, 0) turned by 60 degrees adds about (-0.175, -0.303), which puts
            // the hand near (-0.395, -0.403).
            colliders.HandLeft = Touch("HandLeft", brick.ShoulderLeftCollider, -0.35f, 0, new Vector2(0.1f, 0), null, brick.LeftHandDragDown, brick.LeftHandDragUp, brick.LeftHandDragExit);
            // This lookup finds a circle only because the hand's height is 0; giving it a height
            // would make Touch add a box, and this would then be null.
            brick.HandLeftCollider = colliders.HandLeft.GetComponent<CircleCollider2D>();
            // The cape is a second grip on the same arm, stored as HandLeft1 with the hand's
            // handlers; SettingsApplier ties the CapeSide colliders to the same DragHand setting
            // as the hands.
            colliders.HandLeft1 = Touch("CapeLeft", body, -0.3f, -0.3f, new Vector2(0.1f, 0.2f), null, brick.LeftHandDragDown, brick.LeftHandDragUp, brick.LeftHandDragExit);
            brick.ShoulderRightCollider = Part("ShoulderRight", body, 0.22f, 0.2f);
            brick.ShoulderRightCollider.localEulerAngles = new Vector3(0, 0, -60);
            // The mirror of the left hand: the shoulder is turned -60 degrees and the hand sits at
            // +0.35.
            colliders.HandRight = Touch("HandRight", brick.ShoulderRightCollider, 0.35f, 0, new Vector2(0.1f, 0), null, brick.RightHandDragDown, brick.RightHandDragUp, brick.RightHandDragExit);
            brick.HandRightCollider = colliders.HandRight.GetComponent<CircleCollider2D>();
            colliders.HandRight1 = Touch("CapeRight", body, 0.3f, -0.3f, new Vector2(0.1f, 0.2f), null, brick.RightHandDragDown, brick.RightHandDragUp, brick.RightHandDragExit);

            var points = brick.referencePoints = brick.gameObject.AddComponent<ReferencePoints>();
            points.rp_EarLeft = Part("EarLeftPoint", head, -0.3f, 0.3f);
            points.rp_EarRight = Part("EarRightPoint", head, 0.3f, 0.3f);
            // MaxY hangs under the collider root, not under the head, so it does not move with the
            // head.
            points.rp_MaxY = Part("MaxY", colliders.transform, 0, -0.2f);

            // The IdleTimer sits on the animator's GameObject and gets the animator as its target.
            brick.gameObject.AddComponent<IdleTimer>().brickCodeAnimator = brick;
            var system = new GameObject("System");
            // These components' Awake runs as each is added; WindowsSetting's Start, which runs
            // InitBasic, waits for the player loop.
            system.AddComponent<LoadPreferences>();
            system.AddComponent<WindowsSetting>();
            system.AddComponent<WindowTracker>();
            var canvas = new GameObject("Canvas");
            // The CanvasManager gets the EventSystem as a GameObject of its own.
            canvas.AddComponent<CanvasManager>().EventSystem = new GameObject("EventSystem");
            // The meter lives on the canvas, but the animator holds it, so pats and drags reach it
            // from there.
            brick.loveMeter = canvas.AddComponent<LoveMeterUI>();
            new GameObject("Request").AddComponent<ValvanixRequest>();
            // The tray is created last and handed back rather than kept in any field here.
            return (brick, new GameObject("Tray").AddComponent<SysTray>());
        }

        static Transform Part(string name, Transform parent, float x, float y)
        {
            var part = new GameObject(name).transform;
            // SetParent keeps the new object's world position at the origin; the localPosition set
            // after it is then taken relative to the parent.
            part.SetParent(parent);
            part.localPosition = new Vector3(x, y);
            return part;
        }

        /// <summary>
        /// A box collider of the size given, or a circle of its width when the height is 0.
        /// </summary>
        static GameObject Touch(string name, Transform parent, float x, float y, Vector2 size, Action enter, Action down, Action up, Action exit)
        {
            var part = Part(name, parent, x, y).gameObject;
            // The height is compared exactly with 0; a width of 0.24 gives a radius of 0.12.
            if (size.y == 0)
                part.AddComponent<CircleCollider2D>().radius = size.x / 2;
            else
                part.AddComponent<BoxCollider2D>().size = size;
            // Only the events with a handler get an entry, so a part with a null handler ignores
            // that event.
            var trigger = part.AddComponent<EventTrigger>();
            foreach (var (type, call) in new[] { (EventTriggerType.PointerEnter, enter), (EventTriggerType.PointerDown, down), (EventTriggerType.PointerUp, up), (EventTriggerType.PointerExit, exit) })
                if (call != null)
                    trigger.Add(type, call);
            return part;
        }
    }
}
