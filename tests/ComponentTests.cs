/*
 * Unit checks for small behaviours, each on a hand-built object. They cover background drift,
 * rotation, debris animation on hit, particle pulse and lifetime, health damage, grounding, sprite
 * flip, action lines, a rect tween, lobby helpers and the network spaceship bullet. Objects are
 * built inactive and given their fields through Add before activation, so start-up code reads the
 * set values. Tests that depend on collisions or rigidbody motion step with Fixed.
 */
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : EngineTest
{
    /// <summary>
    /// Frame length in seconds used for physics-driven steps: 0.02.
    /// </summary>
    const float Fixed = 0.02f;

    static GameObject Inactive(string name, params System.Type[] types)
    {
        var go = new GameObject(name, types);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// fields is a flat list of name and value pairs, each set through Fighters.Set. An odd count
    /// makes fields[i + 1] go past the end on the last name.
    /// </summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Fighters.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    /// <summary>
    /// Blank frames at 10 fps, played once. A clip of n frames runs n / 10 s, so 6 frames last 0.6
    /// s.
    /// </summary>
    static tk2dSpriteAnimationClip Clip(int frames)
    {
        return new tk2dSpriteAnimationClip { fps = 10, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once,
            frames = System.Array.ConvertAll(new int[frames], i => new tk2dSpriteAnimationFrame()) };
    }

    /// <summary>
    /// Reads an existing tk2dSpriteAnimator and does not add one, so the object must already carry
    /// it. Each call makes its own one-clip library.
    /// </summary>
    static tk2dSpriteAnimator Animator(GameObject go, tk2dSpriteAnimationClip clip, bool auto)
    {
        var lib = new GameObject("lib").AddComponent<tk2dSpriteAnimation>();
        lib.clips = new[] { clip };
        var anim = go.GetComponent<tk2dSpriteAnimator>();
        anim.Library = lib;
        anim.playAutomatically = auto;
        return anim;
    }

    [Fact]
    public void BackgroundScrollDriftsThenSnapsBack()
    {
        var go = Inactive("Background");
        go.transform.position = new Vector3(5, 0, 0);
        // Drifting at 1 unit per second, three 0.25 s steps move the object from x 5 to 5.75. The
        // fourth step reaches the 1 s switch time and snaps it back to its start.
        Add<BackgroundScroll>(go, "scrollVec", new Vector2(1, 0), "switchTime", 1f);
        go.SetActive(true);
        Step(3, 0.25f);
        Assert.Equal(5.75f, go.transform.position.x, 4);
        Step(1, 0.25f);
        Assert.Equal(new Vector3(5, 0, 0), go.transform.position);
    }

    [Fact]
    public void RotateScriptSpinsAboutZAtItsSpeed()
    {
        var fixedSpeed = Inactive("Fixed");
        // 90°/s for 0.5 s gives 45°. A random speed between 10 and 20 gives between 5° and 10°.
        // Without RotateOnStart the object stays unrotated.
        Add<RotateScript>(fixedSpeed, "RotateSpeed", 90f, "RotateOnStart", true);
        var random = Inactive("Random");
        Add<RotateScript>(random, "RotateOnStart", true, "RandomizeRotateSpeed", true, "RanRotateSpeed_Min", 10f, "RanRotateSpeed_Max", 20f);
        var idle = Inactive("Idle");
        idle.AddComponent<RotateScript>();
        foreach (var go in new[] { fixedSpeed, random, idle }) go.SetActive(true);
        Step(1, 0.5f);
        Assert.Equal(45f, fixedSpeed.transform.eulerAngles.z, 3);
        Assert.InRange(random.transform.eulerAngles.z, 5f, 10f);
        Assert.True(idle.transform.rotation == Quaternion.identity);
    }

    [Fact]
    public void RandomFrameOnHitReplaysItsClipOnCollision()
    {
        var go = Inactive("Debris");
        go.AddComponent<RandomFrameOnHit>();
        // Gravity is off so the debris stays at the origin. With the wall at x 50 nothing touches
        // it and no clip plays.
        go.GetComponent<Rigidbody2D>().gravityScale = 0;
        var clip = Clip(3);
        var anim = Animator(go, clip, false);
        go.SetActive(true);
        var wall = new GameObject("Wall", typeof(BoxCollider2D));
        wall.transform.position = new Vector3(50, 0, 0);
        Step(2, Fixed);
        Assert.Null(anim.CurrentClip);

        // Moving the wall onto the debris starts the clip. Fifteen 0.02 s steps are 0.3 s, or
        // three frames at 10 fps, and a play-once clip stops on its last frame, index 2.
        wall.transform.position = Vector3.zero;
        Step(1, Fixed);
        Assert.Same(clip, anim.CurrentClip);
        Step(15, Fixed);
        Assert.Equal(2, anim.CurrentFrame);

        // Separating and touching again counts as a new collision and restarts the clip at frame
        // 0.
        wall.transform.position = new Vector3(50, 0, 0);
        Step(1, Fixed);
        wall.transform.position = Vector3.zero;
        Step(1, Fixed);
        Assert.Equal(0, anim.CurrentFrame);
    }

    [Fact]
    public void ParticleBehaviorPulsesRotatesAndDies()
    {
        var timed = Inactive("Timed");
        // PulseDirection (3, 4, 9) becomes a 2D velocity of (3, 4), with z dropped. The random
        // rotation is about z only, so x stays 0. DieAfterXSeconds is 1, and animation-driven
        // death is turned off for this one.
        Add<ParticleBehavior>(timed, "DeathCountdownOnStart", true, "DieAfterXSeconds", 1, "DestroyAfterAnimComplete", false, "RandomRotation", true, "PulseOnStart", true, "PulseDirection", new Vector3(3, 4, 9));
        timed.AddComponent<Rigidbody2D>().gravityScale = 0;

        var parent = new GameObject("Parent");
        var animated = Inactive("Animated");
        animated.transform.SetParent(parent.transform);
        Add<ParticleBehavior>(animated, "DestroyParentOnDeath", true);
        // The six-frame auto-playing clip lasts 0.6 s. DestroyParentOnDeath takes the parent with
        // it when it ends.
        Animator(animated, Clip(6), true);

        timed.SetActive(true);
        animated.SetActive(true);
        Step(1, Fixed);
        Assert.Equal(new Vector2(3, 4), timed.GetComponent<Rigidbody2D>().velocity);
        Assert.NotEqual(Quaternion.identity, timed.transform.rotation);
        Assert.Equal(0f, timed.transform.eulerAngles.x, 3);

        // After 0.52 s the animated particle is still alive. By 0.62 s it and its parent are gone.
        StepSeconds(0.5f, Fixed);
        Assert.True(animated);
        StepSeconds(0.1f, Fixed);
        Assert.False(animated);
        Assert.False(parent);

        // The timed particle is alive at 0.92 s and gone by 1.12 s, which brackets its 1 s
        // countdown.
        StepSeconds(0.3f, Fixed);
        Assert.True(timed);
        StepSeconds(0.2f, Fixed);
        Assert.False(timed);
    }

    [Fact]
    public void HealthTakesThePacketsDamageAndTurnsRed()
    {
        var go = Inactive("Target", typeof(SpriteRenderer));
        // MaxHP 10 minus a 3-damage packet leaves 7. The hit also turns the sprite red.
        var health = Add<Health>(go, "MaxHP", 10f);
        go.SetActive(true);
        Step();
        go.SendMessage("OnTakeDamage", new DamagePacket(null, null, 3f));
        Assert.Equal(7f, Fighters.Get<float>(health, "CurHP"));
        Assert.Equal(Color.red, go.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void GroundedChildTriggerStopsTheParentsBody()
    {
        // The trigger on the Feet child overlaps the ground at the origin, and AimScript on the
        // parent reports that as grounded.
        var body = new GameObject("Body", typeof(Rigidbody2D), typeof(AimScript));
        var rb = body.GetComponent<Rigidbody2D>();
        rb.gravityScale = 0;
        var feet = new GameObject("Feet", typeof(BoxCollider2D), typeof(GroundedScript));
        feet.transform.SetParent(body.transform);
        feet.GetComponent<BoxCollider2D>().isTrigger = true;
        var ground = new GameObject("Ground", typeof(BoxCollider2D));
        var aim = body.GetComponent<AimScript>();

        Step(1, Fixed);
        Assert.True(aim.isGrounded);
        // While grounded, any velocity and spin on the parent's body are zeroed each physics step.
        rb.velocity = new Vector2(3, 1);
        rb.angularVelocity = 5;
        Step(1, Fixed);
        Assert.Equal(Vector2.zero, rb.velocity);
        Assert.Equal(0f, rb.angularVelocity);

        // Moving the ground away ends the grounded state. A velocity set afterwards then survives
        // a step.
        ground.transform.position = new Vector3(0, -10, 0);
        Step(1, Fixed);
        Assert.False(aim.isGrounded);
        rb.velocity = new Vector2(3, 1);
        Step(1, Fixed);
        Assert.Equal(new Vector2(3, 1), rb.velocity);
    }

    [Fact]
    public void FlipSpriteTurnsAboutYAndBack()
    {
        var go = new GameObject("Character", typeof(CharacterAnimationController));
        var child = new GameObject("Head");
        child.transform.SetParent(go.transform);
        child.transform.localPosition = new Vector3(1, 0, 0);
        var anim = go.GetComponent<CharacterAnimationController>();
        // A flip rotates the object 180° about y, so a child at local x 1 ends up at world x -1. A
        // second flip restores the identity rotation.
        anim.FlipSprite();
        Assert.Equal(180f, go.transform.eulerAngles.y, 3);
        Assert.Equal(-1f, child.transform.position.x, 4);
        anim.FlipSprite();
        Assert.True(go.transform.rotation == Quaternion.identity);
    }

    [Fact]
    public void ActionLinesScaleInThenFadeAway()
    {
        var go = Inactive("ActionLines");
        var lines = new GameObject("Lines", typeof(RectTransform), typeof(Image));
        lines.transform.SetParent(go.transform);
        var image = lines.GetComponent<Image>();
        var al = Add<ActionLines>(go, "lines", image);
        go.SetActive(true);
        // The lines start at scale 2.8 as soon as the object activates and shrink to exactly 1
        // within ten frames.
        Assert.Equal(2.8f, lines.transform.localScale.x, 4);
        Step(10);
        Assert.Equal(new Vector3(1, 1, 1), lines.transform.localScale);

        // FadeOut(0.2) brings the alpha to half after four frames. After twelve frames in all the
        // colour is clear and the object has destroyed itself.
        al.FadeOut(0.2f);
        Step(4);
        Assert.Equal(0.5f, image.color.a, 4);
        Assert.True(go);
        Step(8);
        Assert.Equal(Color.clear, image.color);
        Assert.False(go);
    }

    [Fact]
    public void RectTweenMovesToItsTargetOverTheTime()
    {
        var go = new GameObject("Panel", typeof(RectTransform), typeof(UI_MitarixTweener));
        // Moving to x -6 over 0.6 s puts the panel between -3.3 and -2.9 at the midpoint and
        // exactly on target at the end.
        go.GetComponent<UI_MitarixTweener>().StartCoroutine(go.GetComponent<UI_MitarixTweener>().RectTween(new Vector3(-6, 0, 0), 0.6f));
        StepSeconds(0.3f, Fixed);
        Assert.InRange(go.transform.position.x, -3.3f, -2.9f);
        StepSeconds(0.3f, Fixed);
        Assert.Equal(new Vector3(-6, 0, 0), go.transform.position);
    }

    [Fact]
    public void LobbyLeftoversWork()
    {
        // The checker creates an EventSystem whose StandaloneInputModule has forceModuleActive
        // set. A second checker finds one already present and adds none.
        new GameObject("Checker", typeof(EventSystemChecker));
        var es = Object.FindObjectsOfType<EventSystem>();
        Assert.Single(es);
        Assert.True(es[0].GetComponent<StandaloneInputModule>().forceModuleActive);
        new GameObject("Checker2", typeof(EventSystemChecker));
        Assert.Single(Object.FindObjectsOfType<EventSystem>());

        var panel = new GameObject("Panel", typeof(DraggablePanel));
        panel.transform.position = new Vector3(1, 1, 0);
        ((IDragHandler)panel.GetComponent<DraggablePanel>()).OnDrag(new PointerEventData(null) { delta = new Vector2(3, -2) });
        Assert.Equal(new Vector3(4, -1, 0), panel.transform.position);

        var info = Inactive("Info").AddComponent<LobbyInfoPanel>();
        info.infoText = new GameObject("t", typeof(Text)).GetComponent<Text>();
        info.buttonText = new GameObject("b", typeof(Text)).GetComponent<Text>();
        info.singleButton = new GameObject("OK", typeof(Button)).GetComponent<Button>();
        int calls = 0;
        // Display shows the panel with both texts. The button runs the callback once and hides the
        // panel. With a null callback the button only hides it.
        info.Display("Disconnected", "OK", () => calls++);
        Assert.True(info.gameObject.activeSelf);
        Assert.Equal("Disconnected", info.infoText.text);
        Assert.Equal("OK", info.buttonText.text);
        info.singleButton.onClick.Invoke();
        Assert.Equal(1, calls);
        Assert.False(info.gameObject.activeSelf);
        info.Display("Again", "Close", null);
        info.singleButton.onClick.Invoke();
        Assert.Equal(1, calls);
        Assert.False(info.gameObject.activeSelf);

        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void SpaceshipBulletFliesAndDies()
    {
        // Each bullet starts inactive so originalDirection is set before its start-up code runs.
        GameObject Bullet(float y)
        {
            var go = Inactive("Bullet", typeof(Rigidbody), typeof(BoxCollider));
            go.transform.position = new Vector3(0, y, 0);
            go.AddComponent<NetworkSpaceshipBullet>().originalDirection = Vector3.right;
            go.SetActive(true);
            return go;
        }
        // Five 0.02 s steps carry a free bullet 20 units, which is 200 units per second, facing
        // along its direction.
        var free = Bullet(0);
        Step(5, Fixed);
        Assert.Equal(20f, free.transform.position.x, 3);
        Assert.Equal(1f, free.transform.forward.x, 4);

        // At 200 units per second, a bullet from x 0 reaches the wall at x 32 during the eighth
        // step. It survives seven steps and is destroyed on hitting the wall.
        var hit = Bullet(10);
        var wall = new GameObject("Wall", typeof(BoxCollider));
        wall.transform.position = new Vector3(32, 10, 0);
        Step(7, Fixed);
        Assert.True(hit);
        Step(1, Fixed);
        Assert.False(hit);

        // The free bullet has lived 2.86 s by the first check and 3.06 s by the second. It must
        // outlive the first and not the second.
        StepSeconds(2.6f, Fixed);
        Assert.True(free);
        StepSeconds(0.2f, Fixed);
        Assert.False(free);
    }
}
