using System.Linq;
using FentaVo;
using UnityEngine;
using Xunit;

public class EngineTests : SceneTest
{
    [Fact]
    public void ProgramComesUpAndDrawsOneRendererPerLook()
    {
        var brick = Start();
        var look = brick.cubicParameter;
        look.Breath = 0.5f;
        Frames(1);
        Assert.Equal(0.5f, look.model.Parameters[17].Value);
        var eyesLeft = new[] { look.r_NormalEyesLeft, look.r_HeartEyesLeft, look.r_SquishEyesLeft, look.r_StarEyesLeft, look.r_CalmEyesLeft };
        var hats = new[] { look.r_NormalHat, look.r_MagaHat };
        var mouths = new[] { look.r_MouthOWO, look.r_MouthAwoo, look.r_MouthPuff, look.r_MouthOpen, look.r_MouthOpenHalf };
        foreach (var group in new[] { eyesLeft, hats, mouths })
            Assert.Single(group, r => r.Color == Color.white);
        Assert.Equal(Color.clear, look.r_Ribbon.Color);
    }
}
