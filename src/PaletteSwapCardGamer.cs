/*
 * Recolours the cardgamer from row index of Library.cardgamerPalettes: each colour is written to
 * the swap-texture pixel that SwapIndex names, then the textures are uploaded and set as _SwapTex.
 * PaletteSwapBase.Update runs LibrarySwap once the textures exist and again whenever index
 * changes, so SetIndex takes effect on the next Update.
 */
using UnityEngine;

/// <summary>
/// Update runs in edit mode too, so palettes show in the editor.
/// </summary>
[ExecuteInEditMode]
public class PaletteSwapCardGamer : PaletteSwapBase
{
	// Enum corresponding to pixel locations in the color swap texture.
	private enum SwapIndex{
		/// <summary>
		/// Pixel x coordinates in row 0 of the swap texture; each must be the grey level of that
		/// part in the cardgamer's sprites.
		/// </summary>
		Outline 			= 0x0A + 0,
		HairPrim			= 0x3C + 0,
		HairSec				= 0x22 + 0,
		EyePrim				= 0x50 + 0,
		/// <summary>
		/// These are pixels 232 and 153; all values must stay distinct, or one part overwrites
		/// another.
		/// </summary>
		SkinPrim			= 0xE6 + 2,
		SkinSec				= 0x96 + 3,
		CoatPrim			= 0xC0 + 0,
		CoatSec				= 0x84 + 0,
		Shirt				= 0xF4 + 0,
		Pants				= 0x48 + 0,
		Shoes				= 0x30 + 0,
		Belt				= 0xA8 + 0,
		PortHair			= 0x70 + 0,
		PortMouth			= 0x60 + 0
	};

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
			// The end-game screen gets one texture for its one UI image, so only slot 0 exists.
			mSpriteColors[0][(int) _index] = color;
			colorSwapTex[0].SetPixel((int) _index, 0, color);
		}
	}

	// Sets the cardgamer's sprite color palette to that of Library.cardgamerPalettes[index]
	// 14 Colors required
	public override void LibrarySwap()
	{
		if(!lib)
			return;

		SwapColor(SwapIndex.Outline,		lib.cardgamerPalettes[index][0x00]);
		SwapColor(SwapIndex.HairPrim,		lib.cardgamerPalettes[index][0x01]);
		SwapColor(SwapIndex.HairSec,		lib.cardgamerPalettes[index][0x02]);
		SwapColor(SwapIndex.EyePrim,		lib.cardgamerPalettes[index][0x03]);
		SwapColor(SwapIndex.SkinPrim,		lib.cardgamerPalettes[index][0x04]);
		SwapColor(SwapIndex.SkinSec,		lib.cardgamerPalettes[index][0x05]);
		SwapColor(SwapIndex.CoatPrim,		lib.cardgamerPalettes[index][0x06]);
		SwapColor(SwapIndex.CoatSec,		lib.cardgamerPalettes[index][0x07]);
		SwapColor(SwapIndex.Shirt,			lib.cardgamerPalettes[index][0x08]);
		SwapColor(SwapIndex.Pants,			lib.cardgamerPalettes[index][0x09]);
		SwapColor(SwapIndex.Shoes,			lib.cardgamerPalettes[index][0x0A]);
		SwapColor(SwapIndex.Belt,			lib.cardgamerPalettes[index][0x0B]);
		SwapColor(SwapIndex.PortHair,		lib.cardgamerPalettes[index][0x0C]);
		SwapColor(SwapIndex.PortMouth,		lib.cardgamerPalettes[index][0x0D]);

		if(endGameScreen)
		{
			// Apply uploads the SetPixel writes; without it the shader keeps the old colours.
			colorSwapTex[0].Apply();
			imageComp.material.SetTexture("_SwapTex", colorSwapTex[0]);
		}
		else
		{
			for (int i = 0; i < characterSprites.Length; ++i )
			{
				colorSwapTex[i].Apply();
				// Reading the block first keeps its other properties while _SwapTex is replaced.
				_renderer[i].GetPropertyBlock(_propBlock[i]);
				_propBlock [i].SetTexture("_SwapTex", colorSwapTex[i]);
				_renderer [i].SetPropertyBlock(_propBlock[i]);
			}
		}
	}

	public void SetIndex(int newIndex)
	{
		index = newIndex;
	}
}
