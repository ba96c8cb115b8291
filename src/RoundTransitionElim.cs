/*
 * Shows an elimination sprite that stays hidden until it is dropped in or shown directly.
 * StartDropAnimation runs two coroutines at once: one shrinks the scale from four times down to
 * normal over half a second. The other waits that same half second, then spawns smoke and jitters
 * the local position for 0.3 seconds. EndPosition skips the animation and shows the end state at
 * once. AssignElimPaletteSwap adds a palette-swap component for the given character to the sprite
 * and sets that character's stock frame.
 */
using UnityEngine;
using System.Collections;
public class RoundTransitionElim : MonoBehaviour {
    [SerializeField]
    private tk2dSprite spriteComp;
    [SerializeField]
    private GameObject smoke1, smoke2;
    [SerializeField]
    private ParticleSpawner smokeParticleSpawner;
    private int palette;
    private PaletteSwapBase psComp;

    void Awake()
    {
        // Stays invisible until DropAnimation or EndPosition turns the renderer back on.
        this.GetComponent<Renderer>().enabled = false;
    }
    public void StartDropAnimation()
    {
        StartCoroutine(DropAnimation(.5f));
        StartCoroutine(ShakeAnimation(.5f, .3f));
    }
    public void EndPosition()
    {
        this.GetComponent<Renderer>().enabled = true;
        transform.localScale = new Vector3(1, 1, 1);
    }
    private IEnumerator DropAnimation(float _dropTime)
    {
        this.GetComponent<Renderer>().enabled = true;
        float elapsedTime = 0;
        while (elapsedTime < _dropTime)
        {
            elapsedTime += Time.fixedDeltaTime;
            // With a fixedDeltaTime of 0.02, the first step uses t = 0.04 and gives a scale of
            // 3.88. Lerp clamps t at 1, so the last step lands exactly on 1.
            transform.localScale = Vector3.Lerp(Vector3.one * 4, Vector3.one, elapsedTime / _dropTime);
            yield return new WaitForFixedUpdate();
        }
        elapsedTime = 0;
    }
    private IEnumerator ShakeAnimation(float _dropTime, float _shakeTime)
    {
        // Waits in unscaled real time for the drop length, so the shake and smoke begin around
        // when the drop lands.
        yield return new WaitForSecondsRealtime(_dropTime);
        float elapsedTime = 0;
        SpawnHurtSmoke(2);
        while (elapsedTime < _shakeTime)
        {
            elapsedTime += Time.fixedDeltaTime;
            // The offset is at most 0.03 units in any direction and is applied from zero each
            // step, so the jitter never drifts.
            Vector3 randomShake = Random.insideUnitSphere * .03f;
            transform.localPosition = (Vector3.zero + randomShake);
            yield return new WaitForFixedUpdate();
        }
        // Recentres the sprite once the shake ends.
        transform.localPosition = Vector3.zero;
        smokeParticleSpawner.Reset();
    }
    public void SpawnHurtSmoke(float SpawnRate)
    {
        // With integer arguments Random.Range excludes the maximum, so it returns 0, 1 or 2. A 0
        // or a 1 picks smoke2 (two chances in three) and a 2 picks smoke1.
        float _rand = Random.Range(0, 3);
        if (_rand >= 0 && _rand < 1.5f)
        {
            smokeParticleSpawner.Particle = smoke2;
        }
        else if (_rand >= 1.5f)
        {
            smokeParticleSpawner.Particle = smoke1;
        }
        smokeParticleSpawner.SetSpawnInfo(4, SpawnRate, 0, -.1f);
    }
    public void AssignElimPaletteSwap(int _palette, PlayerCharacter pc)
    {
        // Every branch adds its character's palette component to the sprite's object, gives it
        // that one sprite and the palette index, then sets the stock frame. A character not listed
        // here leaves the sprite unchanged.
        if (pc == PlayerCharacter.MagicalGirl)
        {
            PaletteSwapMagicalGirl psc = spriteComp.gameObject.AddComponent<PaletteSwapMagicalGirl>();
            psc.characterSprites = new tk2dSprite[1];
            psc.characterSprites[0] = spriteComp;
            psc.index = _palette;
            spriteComp.SetSprite("mg_stock/0");
        }
        else if (pc == PlayerCharacter.Ninja)
        {
            PaletteSwapNinja psc = spriteComp.gameObject.AddComponent<PaletteSwapNinja>();
            psc.characterSprites = new tk2dSprite[1];
            psc.characterSprites[0] = spriteComp;
            psc.index = _palette;
            spriteComp.SetSprite("n_stock/0");
        }
        else if (pc == PlayerCharacter.Mecha)
        {
            PaletteSwapMecha psc = spriteComp.gameObject.AddComponent<PaletteSwapMecha>();
            psc.characterSprites = new tk2dSprite[1];
            psc.characterSprites[0] = spriteComp;
            psc.index = _palette;
            spriteComp.SetSprite("g_stock/0");
        }
        else if(pc == PlayerCharacter.Sports)
        {
            PaletteSwapAthlete psc = spriteComp.gameObject.AddComponent<PaletteSwapAthlete>();
            psc.characterSprites = new tk2dSprite[1];
            psc.characterSprites[0] = spriteComp;
            psc.index = _palette;
            spriteComp.SetSprite("s_stock/0");
        }
        else if (pc == PlayerCharacter.Cardgames)
        {
            PaletteSwapCardGamer psc = spriteComp.gameObject.AddComponent<PaletteSwapCardGamer>();
            psc.characterSprites = new tk2dSprite[1];
            psc.characterSprites[0] = spriteComp;
            psc.index = _palette;
            spriteComp.SetSprite("c_stock/0");
        }
        else if (pc == PlayerCharacter.CosmicLad)
        {
            PaletteSwapCosmoKid psc = spriteComp.gameObject.AddComponent<PaletteSwapCosmoKid>();
            psc.characterSprites = new tk2dSprite[1];
            psc.characterSprites[0] = spriteComp;
            psc.index = _palette;
            spriteComp.SetSprite("ck_stock/0");
        }
        else if (pc == PlayerCharacter.Fencergal)
        {
            PaletteSwapFencer psc = spriteComp.gameObject.AddComponent<PaletteSwapFencer>();
            psc.characterSprites = new tk2dSprite[1];
            psc.characterSprites[0] = spriteComp;
            psc.index = _palette;
            spriteComp.SetSprite("f_stock/0");
        }
        else if (pc == PlayerCharacter.PsyFighter)
        {
            PaletteSwapPFighter psc = spriteComp.gameObject.AddComponent<PaletteSwapPFighter>();
            psc.characterSprites = new tk2dSprite[1];
            psc.characterSprites[0] = spriteComp;
            psc.index = _palette;
            spriteComp.SetSprite("p_stock/0");
        }
    }
}
