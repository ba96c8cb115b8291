/*
 * Recolors the psyfighter character by copying the row lib.psyfighterPalettes[index] into fixed
 * columns of the swap textures, then applying and binding them under _SwapTex. SetIndex sets the
 * row, and LibrarySwap performs the recolor. With endGameScreen set, only texture 0 is updated and
 * bound to imageComp's material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PaletteSwapPFighter : PaletteSwapBase
{
	// Enum corresponding to pixel locations in the color swap texture.
	private enum SwapIndex{
		/// <summary>
		/// Every member uses + 0, so each column equals its hex value, e.g. Hair is 0xF5 = 245.
		/// BeltSec and GloveSec are both 0xBF and name the same pixel.
		/// </summary>
		Outline 			= 0x0A + 0,
		Hair	 			= 0xF5 + 0,
		ChestPrim 			= 0xBA + 0,
		ChestSec 			= 0x6B + 0,
		UnderPrim 			= 0x37 + 0,
		UnderSec 			= 0x27 + 0,
		BeltPrim			= 0xFE + 0,
		BeltSec				= 0xBF + 0,
		SkinPrim			= 0xD4 + 0,
		SkinSec				= 0x97 + 0,
		Glove				= 0xE6 + 0,
		GloveSec			= 0xBF + 0,
		PortHair1			= 0xBC + 0,
		PortHair2			= 0xD5 + 0,
		PortSkin			= 0x6C + 0,
		PortMouth1			= 0x54 + 0,
		PortMouth2			= 0x8A + 0
	};
	/// <summary>
	/// The cast enum value is used both as the mSpriteColors index and as the x coordinate on row
	/// 0.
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

	// Sets the psyfighters's sprite color palette to that of Library.psyfighterPalettes[index]
	// 17 Colors required
	public override void LibrarySwap()
	{
		// lib is used directly here, so a Library must be assigned before this runs; entries 0x00
		// to 0x10 require rows of at least 17 colors.
		SwapColor(SwapIndex.Outline, 		lib.psyfighterPalettes[index][0x00]);
		SwapColor(SwapIndex.Hair,		 	lib.psyfighterPalettes[index][0x01]);
		SwapColor(SwapIndex.ChestPrim, 		lib.psyfighterPalettes[index][0x02]);
		SwapColor(SwapIndex.ChestSec, 		lib.psyfighterPalettes[index][0x03]);
		SwapColor(SwapIndex.UnderPrim, 		lib.psyfighterPalettes[index][0x04]);
		SwapColor(SwapIndex.UnderSec, 		lib.psyfighterPalettes[index][0x05]);
		SwapColor(SwapIndex.BeltPrim, 		lib.psyfighterPalettes[index][0x06]);
		SwapColor(SwapIndex.BeltSec, 		lib.psyfighterPalettes[index][0x07]);
		SwapColor(SwapIndex.SkinPrim,		lib.psyfighterPalettes[index][0x08]);
		SwapColor(SwapIndex.SkinSec,		lib.psyfighterPalettes[index][0x09]);
		SwapColor(SwapIndex.Glove,			lib.psyfighterPalettes[index][0x0A]);
		// This targets column 0xBF, the same pixel that entry 0x07 set above, so this entry's
		// color is the one kept.
		SwapColor(SwapIndex.BeltSec,		lib.psyfighterPalettes[index][0x0B]);
		SwapColor(SwapIndex.PortHair1,		lib.psyfighterPalettes[index][0x0C]);
		SwapColor(SwapIndex.PortHair2,		lib.psyfighterPalettes[index][0x0D]);
		SwapColor(SwapIndex.PortSkin,		lib.psyfighterPalettes[index][0x0E]);
		SwapColor(SwapIndex.PortMouth1,		lib.psyfighterPalettes[index][0x0F]);
		SwapColor(SwapIndex.PortMouth2,		lib.psyfighterPalettes[index][0x10]);

		// Apply must run before binding so the new pixels are on the GPU.
		if(endGameScreen)
		{
			colorSwapTex[0].Apply();
			imageComp.material.SetTexture("_SwapTex", colorSwapTex[0]);
		}
		else
		{
			for (int i = 0; i < characterSprites.Length; ++i )
			{
				colorSwapTex[i].Apply();
				_renderer[i].GetPropertyBlock(_propBlock[i]);
				_propBlock [i].SetTexture("_SwapTex", colorSwapTex[i]);
				_renderer [i].SetPropertyBlock(_propBlock[i]);
			}
		}
	}

	/// <summary>
	/// Stores the row only; LibrarySwap shows it.
	/// </summary>
	public void SetIndex(int newIndex)
	{
		index = newIndex;
	}
}
