/*
 * Recolors the Fencer character by writing each color of the row lib.fencergalPalettes[index] to
 * its pixel column on row 0 of the swap textures. It then uploads the textures and binds them
 * under _SwapTex. The rest of the flow matches the other palette-swap classes: SetIndex stores the
 * row, and LibrarySwap stages every color through SwapColor before one Apply per texture. With
 * endGameScreen set, only texture 0 is updated and it is bound to imageComp's material instead of
 * the sprite renderers.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PaletteSwapFencer : PaletteSwapBase
{
	// Enum corresponding to pixel locations in the color swap texture.
	private enum SwapIndex{
		/// <summary>
		/// Columns range from Outline at 10 up to Highlight at 0xFF = 255. A sum such as
		/// IntroAnimCurt1 = 0x0F + 9 gives 24.
		/// </summary>
		Outline 			= 0x0A + 0,
		EyePrim 			= 0x50 + 3,
		EyeSec 				= 0x8A + 5,
		SkinPrim 			= 0xE6 + 2,
		SkinSec				= 0x87 + 3,
		HairPrim			= 0x86 + 0,
		HairSec				= 0xBF + 1,
		ArmorPrim			= 0x02 + 0,
		Accent				= 0xCE + 3,
		BodyPrim			= 0x47 + 0,
		BodySec				= 0xE6 + 0,
		Highlight			= 0xFF,
		Shoes				= 0x37 + 0,
		Socks				= 0x3C + 0,
		Shorts				= 0x15 + 5,
		IntroAnimCurt1		= 0x0F + 9,
		IntroAnimCurt2		= 0x22 + 1,
		IntroAnimCurt3		= 0xBA + 4,
		UltAnimSword1		= 0x93 + 5,
		UltAnimSword2		= 0xC8 + 6,
		PortHair1			= 0xB3 + 3,
		PortHair2			= 0x60 + 0,
		PortAccent1			= 0xB3 + 6,
		PortAccent2			= 0x88 + 0,
		PortBody1			= 0x31 + 1,
		PortBody2			= 0x6A + 1,
		PortMouth1			= 0x4E + 6,
		PortMouth2			= 0x7D + 0
	};

	/// <summary>
	/// Keeps mSpriteColors and the swap textures in step. Every sprite slot gets the color in
	/// normal play, but only slot 0 does on the end-game screen.
	/// </summary>
	private void SwapColor(SwapIndex _index, Color color)
	{
		if(!endGameScreen)
		{
			for (int i = 0; i < characterSprites.Length; ++i )
			{
				mSpriteColors[i][(int) _index] = color;
				colorSwapTex[i].SetPixel((int) _index, 0, color);
			}
		}
		else
		{
			mSpriteColors[0][(int) _index] = color;
			colorSwapTex[0].SetPixel((int) _index, 0, color);
		}
	}
	
	/// <summary>
	/// Reads entries 0x00 through 0x1B, so each row of fencergalPalettes must hold at least 28
	/// colors. A missing Library leaves every texture unchanged.
	/// </summary>
	public override void LibrarySwap()
	{
		if(!lib)
			return;
			
		SwapColor(SwapIndex.Outline, 			lib.fencergalPalettes[index][0x00]);
		SwapColor(SwapIndex.EyePrim, 			lib.fencergalPalettes[index][0x01]);
		SwapColor(SwapIndex.EyeSec, 			lib.fencergalPalettes[index][0x02]);
		SwapColor(SwapIndex.SkinPrim, 			lib.fencergalPalettes[index][0x03]);
		SwapColor(SwapIndex.SkinSec, 			lib.fencergalPalettes[index][0x04]);
		SwapColor(SwapIndex.HairPrim, 			lib.fencergalPalettes[index][0x05]);
		SwapColor(SwapIndex.HairSec, 			lib.fencergalPalettes[index][0x06]);
		SwapColor(SwapIndex.ArmorPrim, 			lib.fencergalPalettes[index][0x07]);
		SwapColor(SwapIndex.Accent, 			lib.fencergalPalettes[index][0x08]);
		SwapColor(SwapIndex.BodyPrim, 			lib.fencergalPalettes[index][0x09]);
		SwapColor(SwapIndex.BodySec, 			lib.fencergalPalettes[index][0x0A]);
		SwapColor(SwapIndex.Highlight, 			lib.fencergalPalettes[index][0x0B]);
		SwapColor(SwapIndex.Shoes, 				lib.fencergalPalettes[index][0x0C]);
		SwapColor(SwapIndex.Socks, 				lib.fencergalPalettes[index][0x0D]);
		SwapColor(SwapIndex.Shorts, 			lib.fencergalPalettes[index][0x0E]);
		SwapColor(SwapIndex.IntroAnimCurt1, 	lib.fencergalPalettes[index][0x0F]);
		SwapColor(SwapIndex.IntroAnimCurt2, 	lib.fencergalPalettes[index][0x10]);
		SwapColor(SwapIndex.IntroAnimCurt3, 	lib.fencergalPalettes[index][0x11]);
		SwapColor(SwapIndex.UltAnimSword1, 		lib.fencergalPalettes[index][0x12]);
		SwapColor(SwapIndex.UltAnimSword2, 		lib.fencergalPalettes[index][0x13]);
		SwapColor(SwapIndex.PortHair1, 			lib.fencergalPalettes[index][0x14]);
		SwapColor(SwapIndex.PortHair2, 			lib.fencergalPalettes[index][0x15]);
		SwapColor(SwapIndex.PortAccent1, 		lib.fencergalPalettes[index][0x16]);
		SwapColor(SwapIndex.PortAccent2, 		lib.fencergalPalettes[index][0x17]);
		SwapColor(SwapIndex.PortBody1, 			lib.fencergalPalettes[index][0x18]);
		SwapColor(SwapIndex.PortBody2, 			lib.fencergalPalettes[index][0x19]);
		SwapColor(SwapIndex.PortMouth1, 		lib.fencergalPalettes[index][0x1A]);
		SwapColor(SwapIndex.PortMouth2, 		lib.fencergalPalettes[index][0x1B]);
		
		// SetPixel changes only the CPU copy of a texture, so Apply must run before binding or the
		// shader would still sample the old colors.
		if(endGameScreen)
		{
			colorSwapTex[0].Apply();
			imageComp.material.SetTexture("_SwapTex", colorSwapTex[0]);
		}
		else
		{
			for (int i = 0; i < characterSprites.Length; ++i )
			{
				// One texture per sprite renderer, matched by index i. The arrays must be at least
				// as long as characterSprites.
				colorSwapTex[i].Apply();
				_renderer[i].GetPropertyBlock(_propBlock[i]);
				_propBlock [i].SetTexture("_SwapTex", colorSwapTex[i]);
				_renderer [i].SetPropertyBlock(_propBlock[i]);
			}
		}
	}

	/// <summary>
	/// Only stores the row; callers must run LibrarySwap afterwards to see the new colors.
	/// </summary>
	public void SetIndex(int newIndex)
	{
		index = newIndex;
	}
}
