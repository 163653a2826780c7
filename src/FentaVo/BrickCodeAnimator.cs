/*
 * Drives a desktop character's reactions to the mouse through one MoverState value. Public
 * handlers for pointer enter, down, up and exit switch the state, and Update (or FixedUpdate for
 * the fall) runs the matching per-frame routine. Each routine turns cursor positions into values
 * on cubicParameter, sets Animator parameters, resizes or rotates colliders and reports to the
 * love meter. Hand drags also move the window through Minimizer, and a drag that lifts the
 * character off ends in a fall that settles back to the idle look.
 */
using UnityEngine;
using System.Windows.Forms;

namespace FentaVo
{
    public class BrickCodeAnimator : MonoBehaviour
    {
        /// <summary>
        /// HandDragFreeFall is dispatched from FixedUpdate; None, HeadPat, BellyRub, Awoo and the
        /// two hand drags are dispatched from Update.
        /// </summary>
        public enum BrickAction { None, HeadPat, BellyRub, Awoo, HandDragLeft, HandDragRight, HandDragFreeFall, TailFluff };
        /// <summary>
        /// The press handlers for head pat, belly rub, awoo, eye click and the hand drags act only
        /// while this is None, so a second press during an interaction is ignored until its release
        /// sets None again.
        /// </summary>
        private BrickAction MoverState = BrickAction.None;
        public Animator anime;
        public CubicParameter cubicParameter;
        public ReferencePoints referencePoints;
        public DesktopAwoo.Canvas.LoveMeterUI loveMeter;
        /// <summary>
        /// When true, BrickLook stops tracking the cursor, AwooDown refuses to start, and AwooAnim
        /// keeps the Awoo state held.
        /// </summary>
        public bool OverrideBrick = false;
        public Transform Center;
        /// <summary>
        /// Scratch angle pair that the look, pat and rub routines assign before reading it in the
        /// same call.
        /// </summary>
        Vector2 HeadAngle;
        /// <summary>
        /// Cursor world position from the previous HeadPat frame, compared with the current one to
        /// set PatMoving.
        /// </summary>
        Vector2 PatPos;
        public Transform HeadCollider;
        /// <summary>
        /// World-space anchor captured when a head pat or belly rub is pressed; the hand-drag
        /// routines declare a local of the same name and leave this field alone.
        /// </summary>
        Vector2 mousePos;
        public float HandDragLast = 0;
        /// <summary>
        /// Added to the shoulder angle before the upper-arm value is computed in both drag
        /// routines, and zeroed on each drag release.
        /// </summary>
        public Vector2 DragAdditive;
        public Transform ShoulderLeftCollider;
        public CircleCollider2D HandLeftCollider;
        /// <summary>
        /// Z rotation given to the ColliderManager root at let-go: negated for the left hand, as is
        /// for the right, and reset to zero on release and when a fall ends.
        /// </summary>
        public float BodyAngle;
        /// <summary>
        /// Degree limits (min, max) for the left shoulder during a drag; the left let-go test
        /// compares against the minimum, while the right side uses its maximum.
        /// </summary>
        public Vector2 ArmClamp_Left = new Vector2(-25, 60);
        public Vector2 ArmClamp_Right = new Vector2(-60, 25);
        /// <summary>
        /// Set at let-go and kept through the fall; while set, a hand drag moves the window after
        /// the cursor instead of bending the arm.
        /// </summary>
        bool StopDrag;
        Vector2 LastVelocityPos;
        Vector2 LastMousePos;
        Vector2 LastMouseScreenPos;
        /// <summary>
        /// Window position from the previous frame; subtracting the current one gives this frame's
        /// window movement in pixels.
        /// </summary>
        Vector2Int LastMinimizerPos;
        /// <summary>
        /// Smoothed sideways bend taken from window movement; it leans the head and body during a
        /// drag and is zeroed at let-go.
        /// </summary>
        float InertiaFloat = 0;
        public Transform ShoulderRightCollider;
        public CircleCollider2D HandRightCollider;
        /// <summary>
        /// Fall phase: -1 not started, 0 falling, 1 after the rebound; HandDragFreeFall advances it
        /// and sets -1 again when the fall ends.
        /// </summary>
        int FreeFalling = -1;
        /// <summary>
        /// Vertical speed passed to Minimizer.Move on each physics step; it eases toward 60, is set
        /// to -30 at the rebound and to 0 when the fall ends.
        /// </summary>
        float FreeFallVelocity;

        // Animation bits, called every frame depending on the state of MoverState
        private void Update()
        {
            // Only the routine for the current state runs; a state with no case here does nothing
            // in Update.
            switch (MoverState)
            {
                case BrickAction.None: // Look behavior
                    BrickLook();
                    break;
                case BrickAction.HeadPat: // Head Pat
                    HeadPat();
                    break;
                case BrickAction.BellyRub: // Belly Rub
                    BellyRub();
                    break;
                case BrickAction.Awoo: // Awoo
                    AwooAnim();
                    break;
                case BrickAction.HandDragLeft: // Left Hand
                    HandDragLeft();
                    break;
                case BrickAction.HandDragRight: // Right Hand
                    HandDragRight();
                    break;
            }
        }

        private void FixedUpdate()
        {
            // The fall moves the window in fixed physics steps, so its distance per step uses
            // Time.fixedDeltaTime rather than the frame rate.
            switch (MoverState)
            {
                case BrickAction.HandDragFreeFall: // Free Fall
                    HandDragFreeFall();
                    break;
            }
        }

        /// <summary>
        /// Runs up to four fall steps at once. If AboveGround returns false each time, the first
        /// call starts the fall and sets the rebound (phase -1 to 0 to 1, speed -30). The second
        /// call ends the fall and returns to None, and the last two return at once. If AboveGround
        /// stays true, the window just moves four more steps.
        /// </summary>
        public void SetDefualts()
        {
            if (MoverState == BrickAction.HandDragFreeFall)
            {
                HandDragFreeFall();
                HandDragFreeFall();
                HandDragFreeFall();
                HandDragFreeFall();
            }
        }

        #region Idle
        // Looking
        private void BrickLook()
        {
            if (!OverrideBrick)
            {
                // The direction from the centre to the cursor is normalised to length 30, so the
                // look angle depends only on direction and never exceeds 30; a cursor far away
                // gives the same angle as one just off to the side.
                HeadAngle = ((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - (Vector2)Center.transform.position).normalized * 30;
            }
            else
            {
                // With the override on, the centre's world position is used directly as the angle
                // pair, so the values below follow where Center sits.
                HeadAngle = Center.transform.position;
            }
            // The eyes move a tenth of the head angle, and the body follows at 0.23 of it within
            // ±6; a look angle of x = 30 gives eyes at 3 and body at 6.9, clamped to 6.
            cubicParameter.AngleXSecondary = HeadAngle.x;
            cubicParameter.AngleYSecondary = HeadAngle.y;
            cubicParameter.EyeX = HeadAngle.x * 0.1f;
            cubicParameter.EyeY = HeadAngle.y * 0.1f;
            cubicParameter.BodyAngleX = Mathf.Clamp(HeadAngle.x * 0.23f, -6, 6);
        }

        // Ear Fluff
        public void EarFluffEnter()
        {
            // The ear-fluff handlers write Animator parameters without checking MoverState, so
            // they can fire during any interaction.
            anime.SetBool("FluffEarEnter", true);
        }
        public void EarFluff()
        {
            anime.SetTrigger("FluffEar");
        }
        public void EarFluffExit()
        {
            anime.SetBool("FluffEarEnter", false);
        }
        #endregion

        #region HeadPat
        // Head Pat Enter to indicate he's excited
        public void HeadPatEnter()
        {
            // Hover excitement is shown only while idle; hovering in mid-drag or mid-rub changes
            // nothing.
            if (MoverState == BrickAction.None)
            {
                anime.SetBool("Excited", true);
                anime.SetInteger("FXType", 1);
            }
        }
        public void HeadPatExit()
        {
            // Leaving the head mid-pat ends the pat as a release would; the Excited flag and
            // effect type are cleared in every case.
            if (MoverState == BrickAction.HeadPat)
            {
                HeadPatUp();
            }

            anime.SetBool("Excited", false);
            anime.SetInteger("FXType", 0);
        }

        // Head pat down, satisfied
        public void HeadPatDown()
        {
            // Only an idle character can start a pat, and HeadPatUp is the only way from HeadPat
            // back to None.
            if (MoverState != BrickAction.None)
                return;

            MoverState = BrickAction.HeadPat;

            anime.SetBool("Excited", false);
            anime.SetBool("Patting", true);
            anime.SetInteger("FXType", 2);

            // The press point is kept in mousePos as the fixed anchor that every later pat frame
            // measures the cursor offset from.
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            cubicParameter.AngleZSecondary = 0;
            PatPos = mousePos;
            // During the pat, the head-top collider grows to 1.2 by 1.3 and both ear colliders
            // shrink to a tenth; HeadPatUp sets all three back to scale one.
            ColliderManager.Instance.HeadTop.transform.localScale = new Vector3(1.2f, 1.3f, 1);
            ColliderManager.Instance.EarLeft.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            ColliderManager.Instance.EarRight.transform.localScale = new Vector3(0.1f, 0.1f, 1);

            // PatPos starts out equal to mousePos, so the first HeadPat frame sees no movement and
            // the pat offset begins at (0,-5)*20.
            loveMeter.StartPat(mousePos.x);
        }

        // And the animation bit that plays while head pat is still down.
        private void HeadPat()
        {
            if (MoverState != BrickAction.HeadPat)
            {
                return;
            }

            // Only horizontal movement counts as moving; PatPos still holds last frame's point
            // here and is refreshed on the next line.
            if (PatPos.x != Camera.main.ScreenToWorldPoint(Input.mousePosition).x)
            {
                anime.SetBool("PatMoving", true);
            }
            else
            {
                anime.SetBool("PatMoving", false);
            }

            PatPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The head angle is twenty times the cursor's offset from the anchor, shifted down 5
            // units. A cursor 0.1 right of the anchor gives (0.1, -5) * 20 = (2, -100), so
            // AngleZSecondary and BodyAngleX are both 8. The roll reaches its limit of 40 at an
            // offset of 0.5.
            HeadAngle = (PatPos - mousePos + new Vector2(0, -5)) * 20;
            cubicParameter.AngleX = HeadAngle.x;
            cubicParameter.AngleY = HeadAngle.y;
            cubicParameter.AngleZSecondary = Mathf.Clamp(HeadAngle.x, -10, 10) * 4f;
            cubicParameter.BodyAngleX = HeadAngle.x * 4;
            // Each ear reacts to how far the cursor is right of the left ear, or left of the right
            // ear, clamped to 0..0.4 units and mapped to -0.8..7.2; a cursor 0.1 right of the left
            // ear gives 0.1 * 20 - 0.8 = 1.2.
            cubicParameter.EarLeftSecondary = Mathf.Clamp(Mathf.Clamp(PatPos.x - referencePoints.rp_EarLeft.transform.position.x, 0, 0.4f), 0, 2) * 20f - 0.8f;
            cubicParameter.EarRightSecondary = Mathf.Clamp(Mathf.Clamp(referencePoints.rp_EarRight.transform.position.x - PatPos.x, 0, 0.4f), 0, 2) * 20f - 0.8f;

            // The head collider is rotated by the negated roll on every pat frame, and HeadPatUp
            // sets it back to zero.
            ColliderManager.Instance.Head.transform.localEulerAngles = new Vector3(0, 0, -cubicParameter.AngleZSecondary);

            loveMeter.Patting(HeadAngle.x);
        }

        // Head pat up, no longer patting
        public void HeadPatUp()
        {
            // Restores everything HeadPatDown changed, plus the head rotation and ear values the
            // pat frames wrote; both ears go back to 1.
            if (MoverState != BrickAction.HeadPat)
                return;

            MoverState = BrickAction.None;

            anime.SetBool("Patting", false);
            anime.SetInteger("FXType", 0);

            ColliderManager.Instance.HeadTop.transform.localScale = Vector3.one;
            ColliderManager.Instance.EarLeft.transform.localScale = Vector3.one;
            ColliderManager.Instance.EarRight.transform.localScale = Vector3.one;
            ColliderManager.Instance.Head.transform.localEulerAngles = Vector3.zero;
            cubicParameter.AngleZSecondary = 0;
            cubicParameter.EarLeftSecondary = 1f;
            cubicParameter.EarRightSecondary = 1f;

            loveMeter.EndPat();
        }
        #endregion

        #region BellyRub
        // Mouse Down on Brick's Belly
        public void BellyRubDown()
        {
            // Only an idle character can start a rub; BellyRubUp is the only way back to None,
            // reached directly or through BellyRubExit.
            if (MoverState != BrickAction.None)
                return;

            MoverState = BrickAction.BellyRub;

            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            anime.SetBool("BellyRub", true);
            anime.SetInteger("FXType", 2);
        }

        // Animation bit while playing with Brick's belly
        private void BellyRub()
        {
            if (MoverState != BrickAction.BellyRub)
                return;

            // Uses the same offset formula as the pat: a cursor 0.2 left of the press point gives
            // (-4, -100), so the roll and BodyAngleX are both -16. Here the vertical part goes to
            // the secondary Y angle, and no colliders move.
            HeadAngle = (((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition)) - mousePos + new Vector2(0, -5)) * 20;
            cubicParameter.AngleX = HeadAngle.x;
            cubicParameter.AngleYSecondary = HeadAngle.y;
            cubicParameter.AngleZSecondary = Mathf.Clamp(HeadAngle.x, -10, 10) * 4;
            cubicParameter.BodyAngleX = HeadAngle.x * 4;
        }

        // Mouse Up on Brick's Belly
        public void BellyRubUp()
        {
            if (MoverState != BrickAction.BellyRub)
                return;

            // Only the secondary Y and Z angles are zeroed; BodyAngleX is written again by
            // BrickLook on the next idle frame.
            MoverState = BrickAction.None;
            anime.SetBool("BellyRub", false);
            anime.SetInteger("FXType", 0);
            cubicParameter.AngleYSecondary = 0;
            cubicParameter.AngleZSecondary = 0;
        }

        // Mouse Enter on Brick's Belly to indicate playing with him
        public void BellyRubEnter()
        {
            if (MoverState != BrickAction.None)
                return;

            // Stars appear on hover only while idle and only when the stars effect is on in
            // settings.
            if (Settings.FX.Stars)
                anime.SetInteger("FXType", 1);
        }
        public void BellyRubExit()
        {
            // Leaving the belly mid-rub ends the rub; otherwise it just clears the hover effect.
            if (MoverState == BrickAction.BellyRub)
            {
                BellyRubUp();
            }
            else
            {
                anime.SetInteger("FXType", 0);
            }
        }
        #endregion

        #region Awoo
        // Awoo
        public bool AwooDown()
        {
            // The return value tells the caller whether the awoo started or was refused because
            // the override was on or another interaction was running.
            if (!OverrideBrick && MoverState == BrickAction.None)
            {
                MoverState = BrickAction.Awoo;
                anime.Play("Awoo");

                cubicParameter.AngleX = 0;
                cubicParameter.AngleY = 30;

                return true;
            }
            return false;
        }

        // Animation Bit
        private void AwooAnim()
        {
            // The Awoo state lasts a single frame, unless OverrideBrick has been turned on since;
            // in that case it stays until the override is cleared.
            if (!OverrideBrick)
            {
                MoverState = BrickAction.None;
            }
        }
        #endregion

        #region Eye Click
        // Mouse Down on Brick's Eyes
        public void EyeClickDown()
        {
            if (MoverState != BrickAction.None)
                return;

            // Plays the animation without changing MoverState, so the eye click does not block
            // other interactions.
            anime.Play("EyeClick");
        }
        #endregion

        #region Hand Drag
        // Mouse Down on Brick's Left Hand
        public void LeftHandDragDown()
        {
            if (MoverState != BrickAction.None)
                return;

            // The maple effect is off for the drag and is set again from settings when the drag
            // ends without a fall, or when a fall ends.
            anime.SetBool("Maple", false);
            MoverState = BrickAction.HandDragLeft;
            StopDrag = false;
            // The hand collider grows to 0.2 while held and goes back to 0.05 on release, and the
            // arm lerp rises from 3 to 6 for the drag.
            HandLeftCollider.radius = 0.2f;
            cubicParameter.ArmLerp = 6f;

            // All four reference positions are sampled on press, so the first drag frame measures
            // movement from this moment and not from an older drag.
            LastMousePos = new Vector2(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            LastMouseScreenPos = Input.mousePosition;
            LastVelocityPos = Camera.main.ScreenToWorldPoint(LastMouseScreenPos);
            LastMinimizerPos = new Vector2Int(WindowTracker.WindPosX, WindowTracker.WindPosY);
        }
        private void HandDragLeft()
        {
            if (MoverState != BrickAction.HandDragLeft)
            {
                return;
            }
            // Velocity
            Vector2 mousePos = new Vector2(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            // Three views of the cursor are used: desktop pixels for the window follow, Unity
            // screen pixels for the window drag and the roll, and world units for the angles.
            Vector2 mouseScreenPos = Input.mousePosition;
            Vector2 velPos = Camera.main.ScreenToWorldPoint(mouseScreenPos);
            Vector2Int minimizerPos = new Vector2Int(WindowTracker.WindPosX, WindowTracker.WindPosY);
            // Previous minus current window position: a window that moved 10 pixels right since
            // the last frame gives x = -10.
            Vector2Int MinimizerV = LastMinimizerPos - minimizerPos;

            // Baselines are stored before anything below can return early, so the let-go frame
            // still updates them.
            LastMousePos = mousePos;
            LastMouseScreenPos = mouseScreenPos;
            LastVelocityPos = velPos;
            LastMinimizerPos = new Vector2Int(WindowTracker.WindPosX, WindowTracker.WindPosY);

            // Velocity Bend
            InertiaFloat = Mathf.Lerp(InertiaFloat, -Mathf.Clamp(MinimizerV.x, -30, 30), Time.deltaTime * 30);
            // InertiaFloat has just eased toward the negated, ±30-clamped window movement at
            // deltaTime * 30. At 60 fps that closes half the gap each frame, so a window moving 10
            // px right every frame takes it 0, 5, 7.5 toward 10.
            if (StopDrag)
            {
                // Window drag while not touching the ground
                Vector2 MonitorMinimizerPos = (mousePos - MonitorMapper.WorldToMonitorPosition(HandLeftCollider.transform.position)) * 0.8f;
                // Once lifted, the window is moved by 80% of the desktop-pixel gap between cursor
                // and hand; a cursor 50 px right of the hand passes 40.
                Minimizer.DragMove((int)MonitorMinimizerPos.x, (int)MonitorMinimizerPos.y);
            }
            else
            {
                // Get angle from hand bone to mouse world point. If it's above ArmClamp_Left.y overriding then override direction.
                Vector2 dragvec = ((Vector2)(ShoulderLeftCollider.position) - velPos);
                // dragvec points from the cursor to the shoulder. Clamp returns the bound itself
                // when the angle is beyond it, which lets the let-go test below compare with ==.
                float dragangle = Mathf.Atan2(dragvec.y, dragvec.x) * Mathf.Rad2Deg;
                dragangle = Mathf.Clamp(dragangle, ArmClamp_Left.x, ArmClamp_Left.y);
                ShoulderLeftCollider.eulerAngles = new Vector3(0, 0, dragangle);
                // Horizontal screen gap between cursor and hand, with the hand point moved at most
                // 0.02 world units toward the cursor. It is truncated and clamped to -100..0, so
                // only pulls to the left move the window; a cursor 150 px left of the hand passes
                // -100.
                float drag = Mathf.Clamp((int)(Input.mousePosition - Camera.main.WorldToScreenPoint(HandLeftCollider.transform.position + new Vector3(Mathf.Clamp(velPos.x - HandLeftCollider.transform.position.x, -0.02f, 0.02f), 0))).x, -100, 0);
                Minimizer.DragMove((int)drag, 0);

                // Brick roll
                cubicParameter.BodyRotation = Mathf.Sqrt(Mathf.Clamp(mouseScreenPos.y - Camera.main.WorldToScreenPoint(new Vector2(0, referencePoints.rp_MaxY.transform.position.y)).y, 0, 5) * 5);
                // BodyRotation, just set, is sqrt(offset * 5) for the cursor's height above
                // rp_MaxY, capped at 5 px: 3 px gives about 3.87, 5 px or more gives 5, and at or
                // below it gives 0. The head roll here is kept within 0..25.
                cubicParameter.AngleZSecondary = Mathf.Clamp(-InertiaFloat * 4, 0, 25);
                cubicParameter.BodyAngleZSecondary = InertiaFloat * 0.7f;

                // Make the brick let go
                if (dragangle == ArmClamp_Left.x && Camera.main.WorldToScreenPoint(new Vector2(0, HandLeftCollider.transform.position.y + 0.08f)).y <= mouseScreenPos.y)
                {
                    // Let-go happens when the arm is pinned at ArmClamp_Left.x (-25 by default)
                    // and the cursor is at or above 0.08 units over the hand. The arm locks there,
                    // BodyRotation becomes 25, and the return skips this frame's arm, love-meter
                    // and look updates.
                    StopDrag = true;
                    ColliderManager.Instance.transform.eulerAngles = new Vector3(0, 0, -BodyAngle);
                    ShoulderLeftCollider.localEulerAngles = new Vector3(0, 0, ArmClamp_Left.x);
                    cubicParameter.BodyRotation = -ArmClamp_Left.x;
                    InertiaFloat = 0;
                    return;
                }
            }

            // Angle from the cursor to the shoulder in degrees; the upper-arm value is 7 minus
            // 0.13 of it, kept within -3.25..10, so 0 degrees gives 7 and 60 gives -0.8.
            float BrickSholderAngle = Mathf.Atan2(ShoulderLeftCollider.position.y - velPos.y, ShoulderLeftCollider.position.x - velPos.x) * Mathf.Rad2Deg;

            cubicParameter.ArmUpperLeftSecondary = Mathf.Clamp(7 - (BrickSholderAngle + DragAdditive.x) * 0.13f, -3.25f, 10);
            cubicParameter.DragX = InertiaFloat * 2;
            cubicParameter.BodyAngleX = InertiaFloat * 2;

            // The love meter receives this frame's window movement in pixels.
            loveMeter.SetVelocity(MinimizerV.x, MinimizerV.y);
            // BrickLook runs last, so the head and eyes keep following the cursor during the drag.
            BrickLook();
        }

        // Mouse Up on Brick's Left Hand
        public void LeftHandDragUp()
        {
            if (MoverState != BrickAction.HandDragLeft)
                return;

            // After a let-go, release hands over to the fall in FixedUpdate with StopDrag still
            // set; otherwise the character returns straight to idle.
            if (StopDrag)
            {
                MoverState = BrickAction.HandDragFreeFall;
            }
            else
            {
                MoverState = BrickAction.None;
                StopDrag = false;
                cubicParameter.BodyRotation = 0;
                anime.SetBool("Maple", Settings.FX.Maples);
            }
            // Both paths undo the drag's collider size, arm lerp, bend values and collider-root
            // rotation; the shoulder returns to its rest angle of 60.
            HandLeftCollider.radius = 0.05f;
            DragAdditive = Vector2.zero;

            cubicParameter.AngleZSecondary = 0;
            cubicParameter.BodyAngleX = 0;
            cubicParameter.BodyAngleZSecondary = 0;
            cubicParameter.ArmUpperLeftSecondary = 0;
            cubicParameter.ArmLerp = 3;

            ColliderManager.Instance.transform.eulerAngles = Vector3.zero;
            ShoulderLeftCollider.localEulerAngles = new Vector3(0, 0, 60);
        }
        public void LeftHandDragExit()
        {
            // Dragging off the hand ends the drag as a release would.
            if (MoverState == BrickAction.HandDragLeft)
                LeftHandDragUp();
        }

        // Mouse Down on Brick's Right Hand
        public void RightHandDragDown()
        {
            if (MoverState != BrickAction.None)
                return;

            // Same setup as the left-hand press, using the right collider and shoulder.
            MoverState = BrickAction.HandDragRight;
            StopDrag = false;
            HandRightCollider.radius = 0.2f;
            cubicParameter.ArmLerp = 6f;

            LastMousePos = new Vector2(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            LastMouseScreenPos = Input.mousePosition;
            LastVelocityPos = Camera.main.ScreenToWorldPoint(LastMouseScreenPos);
            LastMinimizerPos = new Vector2Int(WindowTracker.WindPosX, WindowTracker.WindPosY);
            anime.SetBool("Maple", false);
        }
        private void HandDragRight()
        {
            if (MoverState != BrickAction.HandDragRight)
            {
                return;
            }
            // Velocity
            Vector2 mousePos = new Vector2(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            Vector2 mouseScreenPos = Input.mousePosition;
            Vector2 velPos = Camera.main.ScreenToWorldPoint(mouseScreenPos);
            Vector2Int minimizerPos = new Vector2Int(WindowTracker.WindPosX, WindowTracker.WindPosY);
            // World-space cursor movement since the last frame, which this side passes to the love
            // meter.
            Vector2 ScreenV = LastVelocityPos - velPos;
            Vector2Int MinimizerV = LastMinimizerPos - minimizerPos;

            LastMousePos = mousePos;
            LastMouseScreenPos = mouseScreenPos;
            LastVelocityPos = velPos;
            LastMinimizerPos = new Vector2Int(WindowTracker.WindPosX, WindowTracker.WindPosY);

            // Velocity Bend
            InertiaFloat = Mathf.Lerp(InertiaFloat, -Mathf.Clamp(MinimizerV.x, -30, 30), Time.deltaTime * 30);
            if (StopDrag)
            {
                // Window drag while not touching the ground
                Vector2 MonitorMinimizerPos = (mousePos - MonitorMapper.WorldToMonitorPosition(HandRightCollider.transform.position)) * 0.8f;
                // Same follow rule as the left side, but the window is moved with Minimizer.Move.
                Minimizer.Move((int)MonitorMinimizerPos.x, (int)MonitorMinimizerPos.y);
            }
            else
            {
                // Get angle from hand bone to mouse world point. If it's above ArmClamp_Right.y overriding then override direction.
                Vector2 dragvec = (velPos - ((Vector2)ShoulderRightCollider.position));
                // Mirror of the left side: dragvec points from the shoulder to the cursor, so the
                // let-go test below compares against the maximum of ArmClamp_Right.
                float dragangle = Mathf.Atan2(dragvec.y, dragvec.x) * Mathf.Rad2Deg;
                dragangle = Mathf.Clamp(dragangle, ArmClamp_Right.x, ArmClamp_Right.y);
                ShoulderRightCollider.eulerAngles = new Vector3(0, 0, dragangle);
                // Clamped to 0..100, so only pulls to the right move the window.
                float drag = Mathf.Clamp((int)(Input.mousePosition - Camera.main.WorldToScreenPoint(HandRightCollider.transform.position + new Vector3(Mathf.Clamp(velPos.x - HandRightCollider.transform.position.x, -0.02f, 0.02f), 0))).x, 0, 100);
                Minimizer.DragMove((int)drag, 0);

                // Brick roll
                cubicParameter.BodyRotation = -Mathf.Sqrt(Mathf.Clamp(mouseScreenPos.y - Camera.main.WorldToScreenPoint(new Vector2(0, referencePoints.rp_MaxY.transform.position.y)).y, 0, 5) * 5);
                // The roll is the negated left formula, and the head roll may go either way within
                // ±25.
                cubicParameter.AngleZSecondary = Mathf.Clamp(-InertiaFloat * 4, -25, 25);
                cubicParameter.BodyAngleZSecondary = InertiaFloat * 0.7f;

                // Make the brick let go
                if (dragangle == ArmClamp_Right.y && Camera.main.WorldToScreenPoint(new Vector2(0, HandRightCollider.transform.position.y + 0.08f)).y <= mouseScreenPos.y)
                {
                    // Let-go at ArmClamp_Right.y (25 by default) with the cursor above the hand;
                    // BodyRotation becomes -25 and the collider root turns by +BodyAngle.
                    StopDrag = true;
                    ColliderManager.Instance.transform.eulerAngles = new Vector3(0, 0, BodyAngle);
                    ShoulderRightCollider.localEulerAngles = new Vector3(0, 0, ArmClamp_Right.y);
                    cubicParameter.BodyRotation = -ArmClamp_Right.y;
                    InertiaFloat = 0;
                    return;
                }
            }
            float BrickSholderAngle = Mathf.Atan2(ShoulderRightCollider.position.y - velPos.y, ShoulderRightCollider.position.x - velPos.x) * Mathf.Rad2Deg;
            // Raw angles are shifted by -125, with negative ones first wrapped through 360: -90
            // becomes 145, and 150 becomes 25. The arm value is 0.13 of that within -3.25..10, so
            // 25 gives 3.25 and 145 gives 18.85, clamped to 10.
            BrickSholderAngle = BrickSholderAngle < 0 ? BrickSholderAngle + 360 - 125 : BrickSholderAngle - 125;

            cubicParameter.ArmUpperRightSecondary = Mathf.Clamp((BrickSholderAngle + DragAdditive.x) * 0.13f, -3.25f, 10);
            cubicParameter.DragX = InertiaFloat * 2;
            cubicParameter.BodyAngleX = InertiaFloat * 3;

            loveMeter.SetVelocity(ScreenV.x, ScreenV.y);
            BrickLook();
        }
        public void RightHandDragUp()
        {
            if (MoverState != BrickAction.HandDragRight)
                return;

            if (StopDrag)
            {
                MoverState = BrickAction.HandDragFreeFall;
            }
            else
            {
                MoverState = BrickAction.None;
                StopDrag = false;
                cubicParameter.BodyRotation = 0;
                anime.SetBool("Maple", Settings.FX.Maples);
            }
            HandRightCollider.radius = 0.05f;
            DragAdditive = Vector2.zero;

            cubicParameter.AngleZSecondary = 0;
            cubicParameter.BodyAngleX = 0;
            cubicParameter.BodyAngleZSecondary = 0;
            cubicParameter.ArmUpperRightSecondary = 0;
            cubicParameter.ArmLerp = 3;

            ColliderManager.Instance.transform.eulerAngles = Vector3.zero;
            // The right shoulder rests at -60, mirroring the left's 60.
            ShoulderRightCollider.localEulerAngles = new Vector3(0, 0, -60);
        }
        public void RightHandDragExit()
        {
            if (MoverState == BrickAction.HandDragRight)
                RightHandDragUp();
        }

        // Brick Free Fall
        private void HandDragFreeFall()
        {
            if (MoverState != BrickAction.HandDragFreeFall)
            {
                return;
            }

            // On the first step of a fall, BodyRotation moves 7 toward zero (25 becomes 18, -25
            // becomes -18, and exactly 0 becomes 7) and the phase becomes falling.
            if (FreeFalling == -1)
            {
                MoverState = BrickAction.HandDragFreeFall;
                cubicParameter.BodyRotation = cubicParameter.BodyRotation + (cubicParameter.BodyRotation > 0 ? -7 : 7);
                FreeFalling = 0;
            }

            // Each step the window moves vertically by speed * VelocityMultiplier * fixedDeltaTime
            // * 9.81, truncated: speed 60, multiplier 1 and a 0.02 s step give 11.77, so 11
            // pixels.
            ShoulderLeftCollider.eulerAngles = Vector3.zero;
            Minimizer.Move(0, (int)(FreeFallVelocity * Settings.Physics.VelocityMultiplier * Time.fixedDeltaTime * 9.81f));
            // Inside FixedUpdate, Time.deltaTime equals the fixed step, so a 0.02 s step closes 4%
            // of the gap to 60; from -30 after the rebound the speed goes to -26.4.
            FreeFallVelocity = Mathf.Lerp(FreeFallVelocity, 60f, Time.deltaTime * 2);
            BrickLook();

            bool isGrounded = WindowsSetting.AboveGround();
            
            // The fall advances only on steps where AboveGround returns false or the multiplier is
            // zero: the first such step sets the speed to -30 and levels the body, and the next
            // one ends the fall. With a zero multiplier the window never moves, and the fall ends
            // on its second step.
            if (!isGrounded || Settings.Physics.VelocityMultiplier == 0)
            {
                if (FreeFalling <= 0)
                {
                    FreeFallVelocity = -30;
                    FreeFalling = 1;
                    cubicParameter.BodyRotation = 0;
                }
                else if (FreeFalling == 1)
                {
                    // Ending the fall clears the phase, speed and StopDrag, puts the collider root
                    // and left shoulder back to rest, and restores the maple effect from settings.
                    FreeFalling = -1;
                    FreeFallVelocity = 0;
                    MoverState = BrickAction.None;
                    StopDrag = false;
                    ColliderManager.Instance.transform.eulerAngles = Vector3.zero;
                    ShoulderLeftCollider.localEulerAngles = new Vector3(0, 0, 60);
                    anime.SetBool("Maple", Settings.FX.Maples);
                    cubicParameter.BodyRotation = 0;
                }
            }
        }
        #endregion

        #region Facepoke
        public void FacePokeLeftDown()
        {
            if (MoverState != BrickAction.None)
                return;
        }
        #endregion

        #region Doze & Sleepy

        /// <summary>
        /// The doze and dizzy handlers write the Animator directly and ignore MoverState, so they
        /// can overlap any interaction.
        /// </summary>
        public void DozeDown()
        {
            anime.SetBool("Dozing", true);
        }

        public void DozeUp()
        {
            anime.SetBool("Dozing", false);
        }

        #endregion

        #region Dizzy

        public void DizzyDown()
        {
            anime.Play("FX_Dizzy");
        }

        #endregion
    }
}
