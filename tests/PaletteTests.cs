/*
 * Checks that a chosen palette index recolours a fighter's body and head, its HUD portrait and a
 * round-transition elimination sprite. The Library palettes are filled with colours that encode
 * their row and slot, so each expected pixel shows which palette and slot it came from. Fighters
 * get their swap component in the build callback, and the palette index is then sent through
 * SetIndex. A changed index shows in the swap textures only after the next Step.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 6: palettes.
public class PaletteTests : EngineTest
{
    /// <summary>
    /// Red encodes the row (row / 4) and green the slot (slot / 32). For example, Art(2, 4) is
    /// (0.5, 0.125, 0.5, 1).
    /// </summary>
    static Color Art(int row, int slot) => new Color(row / 4f, slot / 32f, .5f, 1f);

    /// <summary>
    /// Four palette rows with the given number of slots, in the shape of the Library's palette
    /// arrays.
    /// </summary>
    static Color[][] Rows(int slots) =>
        Enumerable.Range(0, 4).Select(r => Enumerable.Range(0, slots).Select(c => Art(r, c)).ToArray()).ToArray();

    static KOpController Fighter(PlayerCharacter pc, int pad, Type swap, int palette)
    {
        // The palette is set on the scene's player entry first. The setup callback then attaches
        // the swap component and gives it the body and head sprites.
        Fighters.Scene().Players[pad].Palette = palette;
        KOpController f = Fighters.Build(pc, pad, new Vector3(pad, Fighters.Stand), setup: p =>
        {
            var ps = (PaletteSwapBase)p.AddComponent(swap);
            CharacterAnimControllerV2 anim = p.GetComponent<KOpController>().PlayerAnimController;
            ps.characterSprites = new[] { anim.BodySprite, anim.HeadSprite };
        });
        // as Gamemode.SpawnAllPlayers hands each fighter its player's palette
        f.SendMessage("SetIndex", Fighters.Scene().Players[pad].Palette);
        return f;
    }

    static tk2dSprite Sprite(GameObject parent, string name, params Type[] more)
    {
        var go = new GameObject(name, more);
        go.transform.SetParent(parent.transform);
        // The extra component types may already include tk2dSprite, so it is added only when
        // missing.
        if (!go.GetComponent<tk2dSprite>())
            go.AddComponent<tk2dSprite>();
        return go.GetComponent<tk2dSprite>();
    }

    // A player's HUD panel as the scene holds it.
    static PlayerHUD Hud()
    {
        // Built inactive, so PlayerHUD's Awake and OnEnable run only after every field below is
        // wired, when the object is activated.
        var go = new GameObject("P1HUD");
        go.SetActive(false);
        var hud = go.AddComponent<PlayerHUD>();
        Fighters.Set(hud, "uiHeadSprite", Sprite(go, "Head", typeof(tk2dSpriteAnimator), typeof(PortraitScript)));
        Fighters.Set(hud, "uiGunSprite", Sprite(go, "Gun"));
        Fighters.Set(hud, "lightFill", Sprite(go, "Fill").transform);
        hud.specialBars = Enumerable.Range(0, 3).Select(i => Sprite(go, "Bar" + i, typeof(tk2dSpriteAnimator))).ToArray();
        (hud.bg, hud.stroke) = (Sprite(go, "BG"), Sprite(go, "Stroke"));
        (hud.v1, hud.v2, hud.v3) = (Pip(go), Pip(go), Pip(go));
        var pop = new GameObject("PopText", typeof(tk2dTextMesh), typeof(PopText));
        pop.SetActive(false);
        // The PopText object stays inactive and is registered as the UI/PopText resource.
        Resources.Register("UI/PopText", pop);
        Fighters.Set(hud, "PopTextObj", pop.GetComponent<PopText>());
        go.SetActive(true);
        return hud;
    }

    static tk2dSpriteAnimator Pip(GameObject hud) => Sprite(hud, "Pip", typeof(tk2dSpriteAnimator)).GetComponent<tk2dSpriteAnimator>();

    /// <summary>
    /// Reads row 0 of the first swap texture on the component's PaletteSwapBase.
    /// </summary>
    static Color Pixel(Component c, int x) => c.GetComponent<PaletteSwapBase>().colorSwapTex[0].GetPixel(x, 0);

    [Fact]
    public void ThePickedPaletteRecoloursTheFighterItsHudPortraitAndItsRoundTransitionSprite()
    {
        // Both characters get four 14-slot palettes. The athlete uses palette 2 and the card gamer
        // palette 1.
        var lib = new GameObject("Library").AddComponent<Library>();
        (lib.athletePalettes, lib.cardgamerPalettes) = (Rows(14), Rows(14));
        KOpController sports = Fighter(PlayerCharacter.Sports, 0, typeof(PaletteSwapAthlete), 2);
        Fighter(PlayerCharacter.Cardgames, 1, typeof(PaletteSwapCardGamer), 1);
        Step();
        var swap = sports.GetComponent<PaletteSwapBase>();
        // Two 256-wide textures. Outline 0x0A and skin 0xE6 + 2 take slots 0 and 4 of row 2, 0x64
        // in the second texture takes slot 13, and the unmapped 0x0B stays clear.
        Assert.Equal(2, swap.colorSwapTex.Length);
        Assert.Equal(256, swap.colorSwapTex[0].width);
        Assert.Equal(Art(2, 0), Pixel(sports, 0x0A));        // outline
        Assert.Equal(Art(2, 4), Pixel(sports, 0xE6 + 2));    // skin
        Assert.Equal(Art(2, 13), swap.colorSwapTex[1].GetPixel(0x64, 0));
        Assert.Equal(Color.clear, Pixel(sports, 0x0B));
        // The head renderer's property block must reference the second texture as _SwapTex.
        var block = new MaterialPropertyBlock();
        sports.PlayerAnimController.HeadSprite.GetComponent<Renderer>().GetPropertyBlock(block);
        Assert.Same(swap.colorSwapTex[1], block.GetTexture("_SwapTex"));

        // The HUD portrait takes the athlete's palette 2, and the elimination sprite takes the
        // card gamer's palette 1 at 0xC0. Both are checked after a Step.
        PlayerHUD hud = Hud();
        hud.AssignPlayer(sports);
        var elim = new GameObject("Elim", typeof(tk2dSprite), typeof(RoundTransitionElim));
        var stock = new GameObject("Stock").AddComponent<tk2dSpriteCollectionData>();
        stock.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "c_stock/0" } };
        elim.GetComponent<tk2dSprite>().Collection = stock;
        Fighters.Set(elim.GetComponent<RoundTransitionElim>(), "spriteComp", elim.GetComponent<tk2dSprite>());
        elim.GetComponent<RoundTransitionElim>().AssignElimPaletteSwap(Fighters.Scene().Players[1].Palette, PlayerCharacter.Cardgames);
        Step();
        Assert.Equal(Art(2, 12), Pixel(hud.transform.Find("Head"), 0x78));
        Assert.Equal(Art(1, 6), Pixel(elim.transform, 0xC0));

        // SetIndex 3 leaves the texture unchanged until the next Step, after which both textures
        // hold row 3.
        sports.SendMessage("SetIndex", 3);
        Assert.Equal(Art(2, 0), Pixel(sports, 0x0A));
        Step();
        Assert.Equal(Art(3, 0), Pixel(sports, 0x0A));
        Assert.Equal(Art(3, 13), swap.colorSwapTex[1].GetPixel(0x64, 0));
        Assert.Empty(Debug.Errors);
    }
}
