/*
 * Watches the mouse each frame to drive two reactions on the referenced BrickCodeAnimator. After a
 * settings-chosen stretch with no cursor movement it calls DozeDown, and any movement calls
 * DozeUp. Quick side-to-side swings of the cursor across the world's y = 0 line build up a
 * decaying counter, which calls DizzyDown once it reaches 5. The animator must be assigned, and
 * the main camera maps the cursor into world space.
 */
using UnityEngine;

namespace FentaVo
{
    public class IdleTimer : MonoBehaviour
    {
        public BrickCodeAnimator brickCodeAnimator;
        private bool isDozing;
        private float idleTime;
        private Vector3 lastMousePosition;
        private bool swungLeft;
        private float dizzyCount;
        private Vector2 lastWorldPoint;

        void Update()
        {
            UpdateDoze();
            UpdateDizzy();
        }

        private void UpdateDoze()
        {
            if (lastMousePosition != Input.mousePosition)
            {
                idleTime = 0;
                if (isDozing)
                {
                    brickCodeAnimator.DozeUp();
                    isDozing = false;
                }

                lastMousePosition = Input.mousePosition;
            }
            else
            {
                idleTime += Time.deltaTime;
                lastMousePosition = Input.mousePosition;
                float dozeThreshold = 0;
                // Settings.Gesture.Doze picks the idle time in seconds: 1 maps to 60, 2 to 120, 3
                // to 300, 4 to 600, and 5 or any other value to 1800. A value of 0 returns before
                // the check, so nothing starts dozing, and a model that is already dozing stays so
                // until the mouse moves.
                switch (Settings.Gesture.Doze)
                {
                    case 0:
                        return;
                    case 1:
                        dozeThreshold = 60;
                        break;
                    case 2:
                        dozeThreshold = 120;
                        break;
                    case 3:
                        dozeThreshold = 300;
                        break;
                    case 4:
                        dozeThreshold = 600;
                        break;
                    case 5:
                        dozeThreshold = 1800;
                        break;
                    default:
                        dozeThreshold = 1800;
                        break;
                }
                if(idleTime >= dozeThreshold)
                {
                    brickCodeAnimator.DozeDown();
                    isDozing = true;
                }
                else if (isDozing)
                {
                    brickCodeAnimator.DozeUp();
                    isDozing = false;
                }
            }
        }

        private void UpdateDizzy()
        {
            // Swings are not counted while the FX_Dizzy state plays on layer 0, and lastWorldPoint
            // is not updated during that time.
            if (!brickCodeAnimator.anime.GetCurrentAnimatorStateInfo(0).IsName("FX_Dizzy"))
            {
                if(dizzyCount >= 5)
                {
                    dizzyCount = 0;
                    brickCodeAnimator.DizzyDown();
                }
                else
                {
                    // The counter decays by 3 per second and is clamped to between 0 and 5 before
                    // a swing adds 1. With crossings every 0.1 s, each crossing nets 0.7, so about
                    // seven alternating crossings reach 5.
                    dizzyCount -= Time.deltaTime * 3;
                    dizzyCount = Mathf.Clamp(dizzyCount, 0, 5);
                    var worldPoint = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // Counted swings must alternate sides, starting on the left. A y sign change
                    // counts only for x < 0 after a right-side swing, or for x > 0 after a
                    // left-side swing.
                    if (!swungLeft)
                    {
                        if (worldPoint.x < 0)
                        {
                            if (!IsSameSign(worldPoint.y, lastWorldPoint.y))
                            {
                                dizzyCount += 1;
                                swungLeft = true;
                            }
                        }
                    }
                    else
                    {
                        if (worldPoint.x > 0)
                        {
                            if (!IsSameSign(worldPoint.y, lastWorldPoint.y))
                            {
                                dizzyCount += 1;
                                swungLeft = false;
                            }
                        }
                    }
                    lastWorldPoint = worldPoint;
                }
            }
        }

        /// <summary>
        /// Zero counts as the same sign as anything, so only a strict change from positive to
        /// negative, or back, registers. For example, 0.4 then -0.1 is a crossing, but 0 then -0.1
        /// is not.
        /// </summary>
        internal static bool IsSameSign(float first, float second)
        {
            if (first > 0 && second < 0)
                return false;
            if (first < 0 && second > 0)
                return false;
            return true;
        }
    }
}
