/*
 * Recolours the athlete from row index of Library.athletePalettes: each colour goes to the
 * swap-texture pixel that SwapIndex names, then the textures are uploaded and set as _SwapTex.
 * PaletteSwapBase.Update runs LibrarySwap once the textures exist and again whenever index
 * changes, so SetIndex takes effect on the next Update.
 */
using UnityEngine;

/// <summary>
/// Update runs in edit mode too, so palettes show in the editor.
/// </summary>
[ExecuteInEditMode]
public class PaletteSwapAthlete : PaletteSwapBase
{
	// Enum corresponding to pixel locations in the color swap texture.
	private enum SwapIndex{
		/// <summary>
		/// Pixel x coordinates in row 0 of the swap texture; each must be the grey level of that
		/// part in the athlete's sprites.
		/// </summary>
		Outline 			= 0x0A + 0,
		HairPrim			= 0x2C + 0,
		HairSec				= 0x1B + 0,
		EyePrim				= 0x5A + 0,
		/// <summary>
		/// These are pixels 232 and 153; all values must stay distinct, or one part overwrites
		/// another.
		/// </summary>
		SkinPrim			= 0xE6 + 2,
		SkinSec				= 0x96 + 3,
		ShirtPrim			= 0xC8 + 0,
		ShirtSec			= 0x8C + 0,
		Shorts				= 0x46 + 0,
		Socks				= 0xF0 + 0,
		Shoes				= 0x32 + 0,
		Headband			= 0xB4 + 0,
		PortHair			= 0x78 + 0,
		PortMouth			= 0x64 + 0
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

	// Sets the athlete's sprite color palette to that of Library.athletePalettes[index]
	// 14 Colors required
	public override void LibrarySwap()
	{
		if(!lib)
			return;

		SwapColor(SwapIndex.Outline,		lib.athletePalettes[index][0x00]);
		SwapColor(SwapIndex.HairPrim,		lib.athletePalettes[index][0x01]);
		SwapColor(SwapIndex.HairSec,		lib.athletePalettes[index][0x02]);
		SwapColor(SwapIndex.EyePrim,		lib.athletePalettes[index][0x03]);
		SwapColor(SwapIndex.SkinPrim,		lib.athletePalettes[index][0x04]);
		SwapColor(SwapIndex.SkinSec,		lib.athletePalettes[index][0x05]);
		SwapColor(SwapIndex.ShirtPrim,		lib.athletePalettes[index][0x06]);
		SwapColor(SwapIndex.ShirtSec,		lib.athletePalettes[index][0x07]);
		SwapColor(SwapIndex.Shorts,			lib.athletePalettes[index][0x08]);
		SwapColor(SwapIndex.Socks,			lib.athletePalettes[index][0x09]);
		SwapColor(SwapIndex.Shoes,			lib.athletePalettes[index][0x0A]);
		SwapColor(SwapIndex.Headband,		lib.athletePalettes[index][0x0B]);
		SwapColor(SwapIndex.PortHair,		lib.athletePalettes[index][0x0C]);
		SwapColor(SwapIndex.PortMouth,		lib.athletePalettes[index][0x0D]);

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
