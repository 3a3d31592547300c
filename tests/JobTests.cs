/*
 * Checks the level's scripts by what they leave behind in positions, animator values, colliders,
 * sprites and the recorded scene. xUnit makes a new JobTests for each test, so the field
 * initializer builds a fresh Level, whose constructor resets the engine's static scene. Run plays
 * 0.02 s frames with the given keys held. Place moves an object between frames, straight to the
 * point and without any collision check.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each test builds the example's level and drives it frame by frame through the stand-in's loop.
public class JobTests
{
    private readonly Level level = new Level();

    /// <summary>
    /// A key held through several frames of one Run counts as newly pressed only in the first of
    /// them, because GetKeyDown compares against the frame before.
    /// </summary>
    private static void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(0.02f, keys);
    }

    private static void Place(GameObject o, float x, float y) => o.transform.position = new Vector3(x, y);
    private static float X(Component c) => c.transform.position.x;
    private static float Y(Component c) => c.transform.position.y;
    private static float X(GameObject o) => o.transform.position.x;
    private static float Y(GameObject o) => o.transform.position.y;

    [Fact]
    public void CameraFocusesTheChosenRobotAndEasesTowardIt()
    {
        Run(1, KeyCode.Alpha2);
        Assert.Same(level.bigBoye, level.view.player);
        Vector3 p = level.camera.transform.position;
        Assert.Equal(-0.08f, p.x, 3); // 4% of the way from 0 to -2
        // z stays at -25, where the level put it.
        Assert.Equal(-25, p.z, 3);
        Run(1, KeyCode.Alpha3);
        Assert.Same(level.zappyBoye, level.view.player);
        Run(1, KeyCode.Alpha1);
        Assert.Same(level.lilBoye, level.view.player);
    }

    [Fact]
    public void BackgroundCopiesTheCamerasXAndY()
    {
        Run(1, KeyCode.Alpha2);
        Vector3 camera = level.camera.transform.position, background = level.background.transform.position;
        // The background is expected at the camera's x and y, but at z 5, whatever the camera's z
        // of -25.
        Assert.Equal((camera.x, camera.y, 5f), (background.x, background.y, background.z));
    }

    [Fact]
    public void OnlyTheFocusedRobotWalksUpToItsSpeedAndSlowsToAStop()
    {
        Run(30, KeyCode.RightArrow);
        float x = X(level.lilBoye);
        Run(1, KeyCode.RightArrow);
        Assert.Equal(0.1f, X(level.lilBoye) - x, 3); // speed 5 a second
        // With no number key pressed yet, only LilBoye is expected to move; the others keep their
        // spawn x of -2 and -4.
        Assert.Equal((-2f, -4f), (X(level.bigBoye), X(level.zappyBoye)));
        x = X(level.lilBoye);
        Run(1);
        Assert.Equal(0.08f, X(level.lilBoye) - x, 3); // friction takes a fifth a frame
        // Forty more frames are expected to bring the speed to exactly zero, not merely close to
        // it.
        Run(40);
        x = X(level.lilBoye);
        Run(1);
        Assert.Equal(x, X(level.lilBoye));
    }

    [Fact]
    public void ASolidBoxWithinReachStopsThePush()
    {
        // The door's face is at 5.5 and the robot's right face at 5.46, a gap of 0.04. Yet x must
        // not change at all, so the push is stopped outright rather than cut down to the gap.
        Place(level.lilBoye, 4.96f, 0.5f); // 0.54 from the closed door
        Run(10, KeyCode.RightArrow);
        Assert.Equal(4.96f, X(level.lilBoye), 3);
        // The barrier's face is at 11.5 and the robot's left face at 11.54.
        Place(level.lilBoye, 12.04f, 0.5f); // 0.54 from the barrier
        Run(10, KeyCode.LeftArrow);
        Assert.Equal(12.04f, X(level.lilBoye), 3);
    }

    [Theory]
    [InlineData(0, "LilState")]
    [InlineData(1, "BigBoyeState")]
    [InlineData(2, "ZappyBoyeState")]
    public void WalkingSetsTheAnimatorStateAndFacing(int robot, string state)
    {
        GameObject bot = new[] { level.lilBoye, level.bigBoye, level.zappyBoye }[robot];
        Transform sprite = bot.transform.GetChild(0);
        Animator anim = sprite.GetComponent<Animator>();
        // Alpha1 + robot gives this robot's key, because Alpha1 to Alpha3 are consecutive in
        // KeyCode. The test expects 2 while walking, 1 a frame after release, and a facing of 180
        // to the left and 0 to the right.
        Run(1, KeyCode.Alpha1 + robot);
        Run(5, KeyCode.LeftArrow);
        Assert.Equal((2, 180f), (anim.GetInteger(state), sprite.eulerAngles.y));
        Run(1);
        Assert.Equal(1, anim.GetInteger(state));
        Run(5, KeyCode.RightArrow);
        Assert.Equal((2, 0f), (anim.GetInteger(state), sprite.eulerAngles.y));
    }

    [Fact]
    public void ARobotFallsNoFasterThanTerminalVelocityOntoTheFloor()
    {
        Place(level.bigBoye, -2, 10);
        Run(1);
        Assert.Equal(9.99f, Y(level.bigBoye), 3); // gravity 0.5 a frame
        Run(29);
        float y = Y(level.bigBoye);
        Run(1);
        // -0.2 is the terminal velocity of -10 times the 0.02 s frame.
        Assert.Equal(-0.2f, Y(level.bigBoye) - y, 3);
        Run(60);
        // The robot ends at rest with its bottom on the floor's top at y 0.
        Assert.Equal(0.5f, Y(level.bigBoye), 3);
    }

    [Fact]
    public void OnlyLilBoyeJumps()
    {
        Run(1);
        Run(10, KeyCode.UpArrow);
        Assert.True(Y(level.lilBoye) > 1.5f);
        Run(1, KeyCode.Alpha2);
        Run(10, KeyCode.UpArrow);
        Assert.Equal(0.5f, Y(level.bigBoye), 3);
        Place(level.lilBoye, 0, 0.5f);
        Run(1, KeyCode.Alpha1);
        // The door then spans y -3.99 to 0.01 and x 5.5 to 6.5. The robot, spanning x 6.1 to 7.1
        // with its bottom at 0.01, stands partly over each.
        Place(level.door.gameObject, 6, -1.99f); // its top just over the floor's
        Place(level.lilBoye, 6.6f, 0.51f); // the left ray finds the door, the right one the floor
        Run(1, KeyCode.UpArrow);
        Assert.True(Y(level.lilBoye) > 0.6f);
    }

    [Fact]
    public void LilBoyeAtTheButtonOpensAndClosesTheDoorAfterTheLockout()
    {
        Place(level.lilBoye, 3, 0.5f);
        // Contacts are sent at the end of a frame, after every Update, so the press comes one
        // frame after the robot is placed.
        Run(1);
        Run(1, KeyCode.E);
        Assert.True(level.button.transform.GetChild(0).GetComponent<Animator>().GetBool("ButtonFlip"));
        Run(10);
        Run(1, KeyCode.E); // within the 1.1 s lockout
        Run(70);
        // 70 frames are 1.4 s. The door is expected near 5, its y of 2 plus its distance of 3.
        Assert.InRange(Y(level.door), 5, 5.05f);
        Run(1, KeyCode.E);
        Run(80);
        Assert.InRange(Y(level.door), 1.95f, 2);
    }

    [Fact]
    public void TheButtonIgnoresOtherRobots()
    {
        Place(level.bigBoye, 3, 0.5f);
        Run(1, KeyCode.Alpha2);
        Run(1, KeyCode.E);
        Run(10);
        // The door is expected to stay at its starting y of 2.
        Assert.Equal(2, Y(level.door));
    }

    [Fact]
    public void AutoCloseClosesTheDoorAfterTheLockout()
    {
        level.button.autoClose = true;
        Place(level.lilBoye, 3, 0.5f);
        Run(1);
        Run(1, KeyCode.E);
        // 54 frames are 1.08 s, just inside the 1.1 s lockout. The door is expected between 4 and
        // 4.5 here and back near 2 once 80 more frames have run.
        Run(54);
        Assert.InRange(Y(level.door), 4, 4.5f);
        Run(80);
        Assert.InRange(Y(level.door), 1.95f, 2);
    }

    [Fact]
    public void BigBoyeOnThePlateRunsThePlatform()
    {
        Place(level.lilBoye, 13, 0.5f);
        // LilBoye on the plate is expected to leave the platform at -0.25. BigBoye is expected to
        // lift it, and once he leaves, it holds where it is.
        Run(20);
        Assert.Equal(-0.25f, Y(level.platform));
        Place(level.bigBoye, 13, 0.5f);
        Run(20);
        Assert.True(Y(level.platform) > 0.5f);
        Place(level.bigBoye, 10, 0.5f);
        Run(1);
        float y = Y(level.platform);
        Run(20);
        Assert.Equal(y, Y(level.platform));
    }

    [Fact]
    public void ZappyBoyeAtTheNodeSwitchesTheBarrier()
    {
        Place(level.zappyBoye, 9, 0.5f);
        Run(1, KeyCode.Alpha3);
        Run(1, KeyCode.E);
        Assert.False(level.lightning.GetComponent<BoxCollider>().enabled);
        Assert.False(level.lightning.gameObject.GetComponentInChildren<SpriteRenderer>().enabled);
        // The spark copy is expected at the node's x of 9. The second press below is expected to
        // bring the barrier back.
        Assert.Equal(9, X(Engine.objects.Single(o => o.name == "Spark(Clone)")));
        Run(1);
        Run(1, KeyCode.E);
        Assert.True(level.lightning.GetComponent<BoxCollider>().enabled);
        Assert.True(level.lightning.gameObject.GetComponentInChildren<SpriteRenderer>().enabled);
        // LilBoye pressing E at the node is expected to change nothing.
        Place(level.lilBoye, 9, 0.5f);
        Run(1, KeyCode.Alpha1);
        Run(1, KeyCode.E);
        Assert.True(level.lightning.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void ADoorStartingActiveIsOpenAndFallsBackWhenSwitchedOff()
    {
        level.door.initActive = true;
        Run(10);
        // Ten frames are expected to find the door at 5, open, which is 2 plus its distance of 3.
        Assert.Equal(5, Y(level.door));
        level.door.Activate();
        Run(80);
        Assert.InRange(Y(level.door), 1.95f, 2);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void APlatformGoesItsDistanceAndBack(bool vertical)
    {
        level.platform.platformVertical = vertical;
        // far tracks the largest coordinate reached over 200 frames, or 4 s.
        float start = vertical ? Y(level.platform) : X(level.platform), far = start;
        Run(1);
        level.platform.Activate();
        for (int i = 0; i < 200; i++)
        {
            Run(1);
            far = System.Math.Max(far, vertical ? Y(level.platform) : X(level.platform));
        }
        // The level set the platform's distance to 4, so the far end should be start + 4.
        Assert.InRange(far, start + 3.9f, start + 4.05f);
        Assert.InRange(vertical ? Y(level.platform) : X(level.platform), start - 0.05f, start + 0.05f);
    }

    [Fact]
    public void APlatformHoldsAtTheBottomTurnWhileBigBoyeStandsOnIt()
    {
        Place(level.bigBoye, 16, 0.5f);
        Run(1);
        level.platform.Activate();
        Run(300);
        float y = Y(level.platform);
        Run(50);
        Assert.Equal(y, Y(level.platform));
        Assert.InRange(y, -0.8f, -0.7f); // half a unit under where it started
        Run(1, KeyCode.Alpha2);
        Run(50, KeyCode.LeftArrow); // he walks off, and it goes on up
        Assert.True(Y(level.platform) > y + 1);
    }

    [Fact]
    public void ARobotOnThePlatformRidesUntilItLeaves()
    {
        level.platform.platformVertical = false;
        Place(level.lilBoye, 16, 0.5f);
        Run(1);
        level.platform.Activate();
        Run(50);
        Assert.Equal(X(level.platform), X(level.lilBoye), 3);
        Place(level.lilBoye, 10, 0.5f);
        Run(20);
        Assert.InRange(X(level.lilBoye), 10, 10.05f); // carried one more frame, until the contacts
    }

    [Fact]
    public void ThePlayerTaggedLilBoyeReachingTheEndLoadsWin()
    {
        // The end trigger at (16, 6) is expected to ignore ZappyBoye and to load Win for LilBoye.
        Place(level.zappyBoye, 16, 6);
        Run(1);
        Assert.Equal("MainLevel", Engine.sceneLoaded);
        Place(level.lilBoye, 16, 6);
        Run(1);
        Assert.Equal("Win", Engine.sceneLoaded);
    }

    [Fact]
    public void TheMenuStartsALevelAndQuits()
    {
        // These calls only set the engine's recorded scene and quit flag, which are what the test
        // checks.
        level.ui.StartLevel("MainLevel2");
        Assert.Equal("MainLevel2", Engine.sceneLoaded);
        level.ui.ExitGame();
        Assert.True(Engine.quitAsked);
    }
}
