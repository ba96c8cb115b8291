/*
 * Drives blocks, the reflector and auras through simulated frames and checks what they leave
 * behind. For blocks it checks which ones break after a hit, how many debris and drop objects
 * appear, which sound events start and get released, how a collapse block toggles, and how card
 * blocks, reflectors and auras remove themselves on a timer. Block builds each block inactive,
 * fills in its components, then activates it. Hit sends damage through the same OnTakeDamage
 * message the game uses. Spawned objects are counted by name with FighterTests.Count.
 */
using UnityEngine;
using Xunit;

// Issue 4: blocks, the reflector and auras.
public class BlockTests : EngineTest
{
    /// <summary>
    /// The object stays inactive until the type and MaxHP are set, so BlockBehavior's start-up code
    /// reads the final values and not the defaults. Only Brick gets a different sprite id from
    /// every other type. Each block carries a ParticleSpawner loaded with Effects/BlockBits, which
    /// is the debris that later assertions count.
    /// </summary>
    internal static BlockBehavior Block(BlockType type, Vector3 at, float w = .16f, float h = .16f, float hp = 1f)
    {
        var go = new GameObject(type + "Block");
        go.SetActive(false);
        go.transform.position = at;
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        go.AddComponent<tk2dTiledSprite>().spriteId = type == BlockType.Brick ? 8 : 4;
        go.AddComponent<ParticleSpawner>().Particle = (GameObject)Resources.Load("Effects/BlockBits");
        var b = go.AddComponent<BlockBehavior>();
        b.chosenBlockType = type;
        Fighters.Set(b, "MaxHP", hp);
        go.SetActive(true);
        return b;
    }

    /// <summary>
    /// The packet has no source objects, only the damage amount. SendMessage reaches every
    /// component on the block that has an OnTakeDamage method.
    /// </summary>
    static void Hit(BlockBehavior b, float damage) => b.SendMessage("OnTakeDamage", new DamagePacket(null, null, damage));

    [Fact]
    public void EachBlockTypeBreaksItsOwnWayWithItsSound()
    {
        // The sound manager and the Items/Item and Explosion resources have to exist before any
        // block breaks, because breaking looks them up. The registered prefabs are left inactive.
        var sound = new GameObject("BlockAudio").AddComponent<audio_blockDestructionManager>();
        sound.event_ground = "event:/sfx/blocks/ground";
        sound.event_crate = "event:/sfx/blocks/crate";
        sound.event_bomb = "event:/sfx/blocks/bomb";
        var item = new GameObject("Item");
        item.SetActive(false);
        Resources.Register("Items/Item", item);
        var explosion = new GameObject("Explosion");
        explosion.SetActive(false);
        Resources.Register("Explosion", explosion);

        // The brick gets 2 HP while the others keep 1. The first hit of 1 then leaves only the
        // brick standing, and the second round breaks it.
        BlockBehavior brick = Block(BlockType.Brick, Vector3.zero, hp: 2), card = Block(BlockType.Card, Vector3.right),
            collapse = Block(BlockType.Collapse, Vector3.left), bomb = Block(BlockType.Bomb, Vector3.up),
            crate = Block(BlockType.Crate, Vector3.down), stone = Block(BlockType.Permanent, Vector3.one);
        // With CollapseRate at 0.1, the collapse block goes solid-less about 0.1 s after being
        // hit. CollapseRefeshRate of 1 sets how long it stays that way.
        collapse.CollapseRate = 0.1f;
        collapse.CollapseRefeshRate = 1f;
        // The crate's Drop points at the registered Item prefab, so breaking the crate should
        // spawn exactly one Item clone.
        Fighters.Set(crate, "Drop", item);
        Step();

        Hit(brick, 1);
        Step();
        Assert.True(brick);
        foreach (BlockBehavior b in new[] { brick, card, collapse, bomb, crate, stone })
            Hit(b, 1);
        Step();
        Assert.False(brick);
        Assert.False(card);
        Assert.False(bomb);
        Assert.False(crate);
        Assert.True(stone);
        // Of the broken blocks, only the bomb spawns an Explosion and only the crate spawns an
        // Item.
        Assert.Equal(1, FighterTests.Count("Explosion(Clone)"));
        Assert.Equal(1, FighterTests.Count("Item(Clone)"));
        // Both hit rounds together should leave 17 debris pieces: 3 × 3 + 4 × 2.
        Assert.Equal(3 * 3 + 4 * 2, FighterTests.Count("BlockBits(Clone)"));
        // Substring(18) removes the 18-character "event:/sfx/blocks/" prefix. That leaves just the
        // last path part of each event, checked in the order the events were created.
        Assert.Equal(new[] { "ground", "ground", "ground", "bomb", "crate" },
            FMODUnity.RuntimeManager.Instances.ConvertAll(i => i.Path.Substring(18)).ToArray());
        Assert.All(FMODUnity.RuntimeManager.Instances, i => Assert.True(i.Started && i.Released));

        // The collapse block is never destroyed. After its hit and 0.15 s, its collider and
        // renderer are off. After the 1 s refresh both are back on, and another hit collapses it
        // again.
        Assert.True(collapse);
        StepSeconds(0.15f);
        Assert.False(collapse.GetComponent<BoxCollider2D>().enabled);
        Assert.False(collapse.GetComponent<MeshRenderer>().enabled);
        Hit(collapse, 1);
        StepSeconds(1f);
        Assert.True(collapse.GetComponent<BoxCollider2D>().enabled);
        Assert.True(collapse.GetComponent<MeshRenderer>().enabled);
        Hit(collapse, 1);
        StepSeconds(0.15f);
        Assert.False(collapse.GetComponent<BoxCollider2D>().enabled);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ACardBlockBlinksThenBreaksByItself()
    {
        // A card breaks without any hit. At 6.5 s it still exists but its sprite colour is clear.
        // By 8.1 s it is gone, having spawned its 3 debris pieces.
        BlockBehavior card = Block(BlockType.Card, Vector3.zero);
        tk2dTiledSprite sprite = card.GetComponent<tk2dTiledSprite>();
        StepSeconds(6.5f);
        Assert.True(card);
        Assert.Equal(Color.clear, sprite.color);
        StepSeconds(1.6f);
        Assert.False(card);
        Assert.Equal(3, FighterTests.Count("BlockBits(Clone)"));
    }

    [Fact]
    public void AReflectorLivesForItsSetTime()
    {
        // Destroy() starts the timed end instead of removing the reflector at once. With TimedLife
        // at 0.5, it still exists at 0.45 s and is gone by 0.55 s.
        var reflector = new GameObject("Reflector").AddComponent<ReflectorScript>();
        reflector.TimedLife = 0.5f;
        reflector.Destroy();
        StepSeconds(0.45f);
        Assert.True(reflector);
        StepSeconds(0.1f);
        Assert.False(reflector);
    }

    [Fact]
    public void AnAuraPlaysStartThenItsLoopNTimesThenEndsAndGoes()
    {
        var go = new GameObject("Aura");
        go.SetActive(false);
        go.AddComponent<tk2dSprite>();
        var animator = go.AddComponent<tk2dSpriteAnimator>();
        // The animator's library gets the start, loop and end clips. The aura's name fields point
        // at them without the trailing "!", and it is told to loop 3 times.
        animator.Library = Weapons.Clips("Aura_Start!", "Aura_Loop!", "Aura_End!");
        var aura = go.AddComponent<AuraScript>();
        Fighters.Set(aura, "StartAnimName", "Aura_Start");
        Fighters.Set(aura, "LoopAnimName", "Aura_Loop");
        Fighters.Set(aura, "EndAnimName", "Aura_End");
        Fighters.Set(aura, "LoopAnimXTimes", 3);
        aura.PlayOnStart = true;
        go.SetActive(true);

        var done = new System.Collections.Generic.List<string>();
        // The handler records each finished clip with its first five characters ("Aura_") removed,
        // so the list reads as phases.
        animator.AnimationCompleted += (a, c) => done.Add(c.name.Substring(5));
        // 0.2 × 5 + 0.1 = 1.1 s covers five completed clips (start, three loops, end) plus a
        // margin. After that the aura object should have destroyed itself.
        StepSeconds(0.2f * 5 + 0.1f);
        Assert.Equal(new[] { "Start", "Loop", "Loop", "Loop", "End" }, done);
        Assert.False(go);
        Assert.Empty(Debug.Errors);
    }
}
