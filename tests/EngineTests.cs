/*
 * Drives the whole program through the scene harness. One test starts it and checks the tray icon,
 * the mascot window and which look renderers are shown. The other moves the real cursor to either
 * side and checks that the model's parameters turn with it.
 */
using System.Windows.Forms;
using FentaVo;
using UnityEngine;
using Xunit;

public class EngineTests : SceneTest
{
    [Fact]
    public void ProgramComesUpAndShowsOneRendererPerLook()
    {
        var (brick, tray) = Start();
        Assert.True(Get<NotifyIcon>(tray.context, "notifyIcon").Visible);
        Assert.True(IsWindowVisible(WindowsSetting.MyIntPtr));

        var look = brick.cubicParameter;
        look.Breath = 0.5f;
        Frames(1);
        // Breath set on the look reaches parameter 17 of the model within one frame.
        Assert.Equal(0.5f, look.model.Parameters[17].Value);
        var eyes = new[] { look.r_NormalEyesLeft, look.r_HeartEyesLeft, look.r_SquishEyesLeft, look.r_StarEyesLeft, look.r_CalmEyesLeft };
        var hats = new[] { look.r_NormalHat, look.r_MagaHat };
        var mouths = new[] { look.r_MouthOWO, look.r_MouthAwoo, look.r_MouthPuff, look.r_MouthOpen, look.r_MouthOpenHalf };
        foreach (var group in new[] { eyes, hats, mouths })
            Assert.Single(group, r => r.Color == Color.white);
        Assert.Equal(Color.clear, look.r_Ribbon.Color);
        Assert.Equal(Color.clear, look.r_WingLeft.Color);
    }

    [Fact]
    public void CharacterLooksTowardTheCursor()
    {
        var parameters = Start().Brick.cubicParameter.model.Parameters;
        foreach (var side in new[] { -1, 1 })
        {
            Point(side * 0.9f, side * 0.5f);
            Frames(60);
            foreach (var index in new[] { 0, 2, 6, 7, 12 })
                Assert.Equal(side, System.Math.Sign(parameters[index].Value));
        }
    }
}
