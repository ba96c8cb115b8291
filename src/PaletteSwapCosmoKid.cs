/*
 * Recolors the CosmoKid character. It copies one palette row from lib.cosmokidPalettes into fixed
 * pixel columns of the per-sprite swap textures, then binds those textures to the renderers under
 * the _SwapTex shader property. SetIndex only chooses the row, so LibrarySwap must run afterwards
 * for the change to show. SwapColor stages each color, and LibrarySwap uploads and binds them all
 * once at the end. With endGameScreen set, only slot 0 is touched and the texture goes to
 * imageComp's material instead of the renderers.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PaletteSwapCosmoKid : PaletteSwapBase
{
	// Enum corresponding to pixel locations in the color swap texture.
	private enum SwapIndex{
		/// <summary>
		/// Each value is an x coordinate on row 0 of the swap texture; for example Outline is 0x0A
		/// + 0 = 10 and Body is 0x01 + 1 = 2. Members with equal values, such as Body and Glove,
		/// address the same pixel.
		/// </summary>
		Outline 		= 0x0A + 0,
		Hair 			= 0x2A + 1,
		EyePrim 		= 0x36 + 1,
		EyeSec 			= 0x11 + 2,
		SkinPrim 		= 0xE6 + 2,
		SkinSec	 		= 0x5B + 2,
		Cloak			= 0x36 + 2,
		Body			= 0x01 + 1,
		Boots			= 0x31 + 3,
		MetalPrim		= 0xD1 + 4,
		MetalSec		= 0x7F + 4,
		WirePrim		= 0x2F + 3,
		WireSec			= 0x69 + 5,
		Rust			= 0x64,
		Glove			= 0x01 + 1,
		IntroAnimPort	= 0x0A + 0,
		PortEye1		= 0x2A + 3,
		PortEye2		= 0x26,
		PortMouth		= 0x3A + 4,
		Body2			= 0x1E + 3
	};

	/// <summary>
	/// Writes one color into every sprite's cached color table and swap texture, or only into slot
	/// 0 on the end-game screen. Nothing reaches the GPU until LibrarySwap calls Apply.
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

	// Sets the cosmokid's sprite color palette to that of Library.cosmokidPalettes[index]
	// 20 Colors required
	public override void LibrarySwap()
	{
		// Unity's bool conversion also treats a destroyed Library as missing, so no palette is
		// read without a live one.
		if(!lib)
			return;
			
		SwapColor(SwapIndex.Outline, 	lib.cosmokidPalettes[index][0x00]);
		SwapColor(SwapIndex.Hair,		lib.cosmokidPalettes[index][0x01]);
		SwapColor(SwapIndex.SkinPrim,	lib.cosmokidPalettes[index][0x02]);
		SwapColor(SwapIndex.SkinSec,	lib.cosmokidPalettes[index][0x03]);
		SwapColor(SwapIndex.Cloak,		lib.cosmokidPalettes[index][0x04]);
		SwapColor(SwapIndex.MetalPrim,	lib.cosmokidPalettes[index][0x05]);
		SwapColor(SwapIndex.MetalSec,	lib.cosmokidPalettes[index][0x06]);
		SwapColor(SwapIndex.WirePrim,	lib.cosmokidPalettes[index][0x07]);
		SwapColor(SwapIndex.WireSec,	lib.cosmokidPalettes[index][0x08]);
		SwapColor(SwapIndex.Rust,		lib.cosmokidPalettes[index][0x09]);
		SwapColor(SwapIndex.Boots,		lib.cosmokidPalettes[index][0x0A]);
		SwapColor(SwapIndex.EyePrim,	lib.cosmokidPalettes[index][0x0B]);
		SwapColor(SwapIndex.EyeSec,		lib.cosmokidPalettes[index][0x0C]);
		SwapColor(SwapIndex.Body,		lib.cosmokidPalettes[index][0x0D]);
		// When two calls target the same pixel, the later call's color is the one kept.
		SwapColor(SwapIndex.Body,		lib.cosmokidPalettes[index][0x0E]);
		SwapColor(SwapIndex.Outline,	lib.cosmokidPalettes[index][0x0F]);

		SwapColor(SwapIndex.PortEye1,	lib.cosmokidPalettes[index][0x10]);
		SwapColor(SwapIndex.PortEye2,	lib.cosmokidPalettes[index][0x11]);
		SwapColor(SwapIndex.PortMouth,	lib.cosmokidPalettes[index][0x12]);
		SwapColor(SwapIndex.Body2,		lib.cosmokidPalettes[index][0x13]);
		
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
				// Fetching the renderer's current block first keeps any other per-renderer
				// overrides while _SwapTex is replaced.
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
