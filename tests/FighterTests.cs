using UnityEngine;
using Xunit;

// Issue 4: the fighter's movement, aim, attack input, getting hit, status.
public class FighterTests : EngineTest
{
    static KOpController Fighter(Vector3? at = null)
    {
        Fighters.Floor();
        KOpController f = Fighters.Build(at: at);
        Pad.Release(0);
        Step(3);
        return f;
    }

    [Fact]
    public void RunMovesAndTurnsOnTheGround()
    {
        KOpController f = Fighter();
        CharacterController2D1 cc = f.GetComponent<CharacterController2D1>();
        Assert.True(cc.isGrounded);
        Assert.Empty(Debug.Errors);
        float x0 = f.transform.position.x;
        Pad.Set(0, Pad.State(lx: -1));
        Step(30);
        Assert.Equal(x0 - 1.1f * f.moveForce * 0.5f, f.transform.position.x, 2);
        Assert.Equal(Facing.Left, f.curFacing);
        Assert.Equal(Fighters.Stand, f.transform.position.y, 3);
        Assert.Empty(Debug.Errors);
    }
}
