/*
 * Tests that move the pointer with Point and Cursor, press with Press and advance frames, then
 * read the animator parameters, the cubicParameter values, the saved love and the window
 * rectangle. PullLeftHand is shared by the drag tests: it leaves the hand held past the arm's
 * limit and returns the window bottom at that moment. Settings such as Doze and VelocityMultiplier
 * are set before Start, so the scene starts with them.
 */
using FentaVo;
using UnityEngine;
using Xunit;

public class TouchTests : SceneTest
{
    /// <summary>
    /// This reads 0 until an "Awoo" entry exists, so it can be read before the first pat.
    /// </summary>
    static float Love => UserData.values.datas.TryGetValue("Awoo", out var data) ? data.Love : 0;

    [Fact]
    public void HeadPatExcitesPatsTiltsRaisesLoveAndSavesIt()
    {
        var brick = Start().Brick;
        var head = ColliderManager.Instance.HeadTop.transform;
        // Hovering over the head for one frame sets Excited before any press.
        Point(head);
        Frames(1);
        Assert.True(brick.anime.GetBool("Excited"));
        Press(true);
        Assert.True(brick.anime.GetBool("Patting"));
        // Moving 0.1 to the right while patting sets PatMoving and tilts AngleZSecondary to a
        // positive value.
        Point(head.position.x + 0.1f, head.position.y);
        Frames(1);
        Assert.True(brick.anime.GetBool("PatMoving"));
        Assert.True(brick.cubicParameter.AngleZSecondary > 0);
        Assert.NotEqual(1, brick.cubicParameter.EarLeftSecondary);
        Assert.True(Love > 0);

        Press(false);
        Assert.False(brick.anime.GetBool("Patting"));
        Assert.Equal(0, brick.cubicParameter.AngleZSecondary);
        float love = Love;
        // The in-memory data is cleared and then reloaded, so an equal love value proves it was
        // written out by the time of release.
        UserData.values.datas.Clear();
        SaveManager.Load();
        Assert.Equal(love, Love);
    }

    [Fact]
    public void BellyRubShowsStarsTurnsAndResets()
    {
        var brick = Start().Brick;
        var belly = ColliderManager.Instance.Belly.transform;
        Point(belly);
        Frames(1);
        // Hovering over the belly sets FXType to 1, and release puts it back to 0.
        Assert.Equal(1, brick.anime.GetInteger("FXType"));
        Press(true);
        Assert.True(brick.anime.GetBool("BellyRub"));
        // A drag 0.1 to the left turns both the head angle (AngleX) and the body angle
        // (BodyAngleX) negative.
        Point(belly.position.x - 0.1f, belly.position.y);
        Frames(1);
        Assert.True(brick.cubicParameter.AngleX < 0 && brick.cubicParameter.BodyAngleX < 0);
        Press(false);
        Assert.False(brick.anime.GetBool("BellyRub"));
        Assert.Equal(0, brick.anime.GetInteger("FXType"));
    }

    [Fact]
    public void MouthEyesAndEarsPlayTheirAnimations()
    {
        var brick = Start().Brick;
        var colliders = ColliderManager.Instance;
        Point(colliders.Mouth.transform);
        Press(true);
        // The state is checked right after the press with no frame run, so the press itself starts
        // the Awoo state.
        Assert.True(brick.anime.GetCurrentAnimatorStateInfo(0).IsName("Awoo"));
        Press(false);
        Point(colliders.EyeLeft.transform);
        Press(true);
        Assert.True(brick.anime.GetCurrentAnimatorStateInfo(0).IsName("EyeClick"));
        Press(false);
        Point(colliders.EarRight.transform);
        Frames(1);
        Assert.True(brick.anime.GetBool("FluffEarEnter"));
        Press(true);
        Assert.True(brick.anime.GetBool("FluffEar"));
        // The pointer leaves the ear before release, which must clear FluffEarEnter.
        Point(0, -0.9f);
        Press(false);
        Assert.False(brick.anime.GetBool("FluffEarEnter"));
    }

    [Fact]
    public void AnInteractionIsRefusedWhileAnotherRuns()
    {
        var brick = Start().Brick;
        Point(ColliderManager.Instance.Belly.transform);
        Press(true);
        // While the belly rub is held, AwooDown reports false and HeadPatDown changes nothing, so
        // Patting stays off.
        Assert.False(brick.AwooDown());
        brick.HeadPatDown();
        Frames(1);
        Assert.False(brick.anime.GetBool("Patting"));
        Assert.True(brick.anime.GetBool("BellyRub"));
    }

    /// <summary>Presses the left hand, pulls it sideways, then up past the arm's limit so that it lets go.</summary>
    static (BrickCodeAnimator, int) PullLeftHand()
    {
        var brick = Start().Brick;
        Minimizer.DragMove(400, 0);
        int left = Window().Left;
        var hand = brick.HandLeftCollider.transform;
        Point(hand);
        Press(true);
        Point(hand.position.x - 0.1f, hand.position.y);
        Frames(10);
        // Pulling the held hand 0.1 to the left drags the whole window left over ten frames.
        Assert.True(Window().Left < left);
        Assert.True(brick.cubicParameter.ArmUpperLeftSecondary != 0 && brick.cubicParameter.DragX != 0);
        // Up along the arm's arc, so that the hand follows the cursor, past its limit of -25 degrees.
        var shoulder = brick.ShoulderLeftCollider.position;
        // The angle runs 40, 32, …, -40, which gives 11 points on a circle of radius 0.38 left of
        // the shoulder. The points run from below the shoulder (40°) to above it (-40°).
        for (float angle = 40; angle >= -40; angle -= 8)
        {
            Point(shoulder.x - 0.38f * (float)System.Math.Cos(angle * Mathf.Deg2Rad), shoulder.y - 0.38f * (float)System.Math.Sin(angle * Mathf.Deg2Rad));
            Frames(1);
        }
        Assert.Equal(-15, ColliderManager.Instance.transform.eulerAngles.z, 3);
        return (brick, Window().Bottom);
    }

    [Fact]
    public void HandDragMovesTheWindowLetsGoFollowsTheCursorAndFallsToTheGround()
    {
        var (brick, bottom) = PullLeftHand();
        // After letting go, the window follows the cursor: 15 frames, each moving it 10 pixels up,
        // lift the bottom more than 100 pixels.
        for (int i = 0; i < 15; i++)
        {
            Cursor(0, -10);
            Frames(1);
        }
        Assert.True(Window().Bottom < bottom - 100);
        Press(false);
        int lowest = Window().Top;
        bool bounced = false;
        // The loop runs fixed-step frames until Maple (landed) is set, capped at 1000. Screen y
        // grows downward, so lowest keeps the largest Top, and any Top smaller than that marks a
        // bounce.
        for (int i = 0; i < 1000 && !brick.anime.GetBool("Maple"); i++)
        {
            Frames(1, Time.fixedDeltaTime);
            lowest = System.Math.Max(lowest, Window().Top);
            bounced |= Window().Top < lowest;
        }
        Assert.True(brick.anime.GetBool("Maple"));
        Assert.True(bounced);
        Assert.False(WindowsSetting.AboveGround());
    }

    [Fact]
    public void FallEndsAtOnceWithNoVelocity()
    {
        // With no velocity, one 0.05 s frame after release is enough to land, and the window
        // bottom does not move from where the hand let go.
        Settings.Physics.VelocityMultiplier = 0;
        var (brick, bottom) = PullLeftHand();
        Press(false);
        Frames(1, 0.05f);
        Assert.True(brick.anime.GetBool("Maple"));
        Assert.Equal(bottom, Window().Bottom);
    }

    static void Cursor(int dx, int dy)
    {
        // This moves the real system cursor relative to where it is.
        var at = System.Windows.Forms.Cursor.Position;
        System.Windows.Forms.Cursor.Position = new System.Drawing.Point(at.X + dx, at.Y + dy);
    }

    [Fact]
    public void StillCursorDozesAfterTheDozeTimeAndMovingWakes()
    {
        // With Doze 1 and one-second frames, there is no doze after 170 s and there is a doze by
        // 180 s.
        Settings.Gesture.Doze = 1;
        var brick = Start().Brick;
        Frames(170, 1);
        Assert.False(brick.anime.GetBool("Dozing"));
        Frames(10, 1);
        Assert.True(brick.anime.GetBool("Dozing"));
        Cursor(5, 0);
        Frames(1);
        Assert.False(brick.anime.GetBool("Dozing"));
    }

    [Fact]
    public void DozeZeroNeverDozes()
    {
        Settings.Gesture.Doze = 0;
        var brick = Start().Brick;
        // A Doze of 0 still gives no doze after 6000 one-second frames.
        Frames(6000, 1);
        Assert.False(brick.anime.GetBool("Dozing"));
    }

    [Fact]
    public void FiveQuickSwingsAcrossTheCentreMakeDizzy()
    {
        var brick = Start().Brick;
        for (int i = 0; i < 6; i++)
        {
            // Points alternate between (0.5, -0.5) and (-0.5, 0.5). Six positions give five
            // crossings of the centre, and these alone do not make the pet dizzy.
            int side = i % 2 == 0 ? 1 : -1;
            Point(side * 0.5f, -side * 0.5f);
            Frames(1);
        }
        Assert.False(brick.anime.GetCurrentAnimatorStateInfo(0).IsName("FX_Dizzy"));
        // The seventh position adds a sixth crossing, and FX_Dizzy is playing within two frames.
        Point(0.5f, -0.5f);
        Frames(2);
        Assert.True(brick.anime.GetCurrentAnimatorStateInfo(0).IsName("FX_Dizzy"));
    }
}
