/*
 * Recolors the mecha character by copying the row lib.mechaPalettes[index] into fixed columns of
 * the swap textures and binding them under _SwapTex. SetIndex picks the row, and LibrarySwap
 * stages each color via SwapColor, then uploads and binds once. On the end-game screen only
 * texture 0 is updated, and it is set on imageComp's material rather than through renderer
 * property blocks.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PaletteSwapMecha : PaletteSwapBase
{
	// Enum corresponding to pixel locations in the color swap texture.
	private enum SwapIndex{
		Outline 			= 0x0A + 0,
		HeadGem		 		= 0xE9 + 0,
		BodyPrim	 		= 0xF5 + 0,
		BodySec 			= 0xA4 + 0,
		HighlightPrim		= 0x45 + 0,
		HighlightSec		= 0x2A + 0,
		HandPrim			= 0x4D + 0,
		HandSec				= 0x28 + 0,
		EyePrim				= 0xE1 + 0,
		EyeSec				= 0x95 + 0,
		Waist				= 0xBE + 0,
		/// <summary>
		/// IntroAnimEffect1 is 0x14 + 4 = 24 and IntroAnimEffect2 is 0xE4 + 5 = 233; the other
		/// members use + 0.
		/// </summary>
		IntroAnimEffect1	= 0x14 + 4,
		IntroAnimEffect2	= 0xE4 + 5,
		PortShade1			= 0xC5 + 3,
		PortShade2			= 0x87 + 0,
		PortShade3			= 0x4A + 3,
		PortHeadHighlight	= 0xFB + 0
	};
	/// <summary>
	/// Skipping Apply here lets many writes share one upload in LibrarySwap.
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

	// Sets the mechas's sprite color palette to that of Library.mechaPalettes[index]
	// 17 Colors required
	public override void LibrarySwap()
	{
		// Returns before any write, so textures and mSpriteColors stay unchanged when no Library
		// is set.
		if(!lib)
			return;
		
		// Entries 0x00 to 0x10 are read, so each mechaPalettes row needs at least 17 colors, or
		// indexing throws.
		SwapColor(SwapIndex.Outline, 			lib.mechaPalettes[index][0x00]);
		SwapColor(SwapIndex.HeadGem, 			lib.mechaPalettes[index][0x01]);
		SwapColor(SwapIndex.BodyPrim,	 		lib.mechaPalettes[index][0x02]);
		SwapColor(SwapIndex.BodySec, 			lib.mechaPalettes[index][0x03]);
		SwapColor(SwapIndex.HighlightPrim,		lib.mechaPalettes[index][0x04]);
		SwapColor(SwapIndex.HighlightSec,		lib.mechaPalettes[index][0x05]);
		SwapColor(SwapIndex.HandPrim,			lib.mechaPalettes[index][0x06]);
		SwapColor(SwapIndex.HandSec,			lib.mechaPalettes[index][0x07]);
		SwapColor(SwapIndex.EyePrim,			lib.mechaPalettes[index][0x08]);
		SwapColor(SwapIndex.EyeSec,				lib.mechaPalettes[index][0x09]);
		SwapColor(SwapIndex.Waist,				lib.mechaPalettes[index][0x0A]);
		SwapColor(SwapIndex.IntroAnimEffect1,	lib.mechaPalettes[index][0x0B]);
		SwapColor(SwapIndex.IntroAnimEffect2,	lib.mechaPalettes[index][0x0C]);
		SwapColor(SwapIndex.PortShade1,			lib.mechaPalettes[index][0x0D]);
		SwapColor(SwapIndex.PortShade2,			lib.mechaPalettes[index][0x0E]);
		SwapColor(SwapIndex.PortShade3,			lib.mechaPalettes[index][0x0F]);
		SwapColor(SwapIndex.PortHeadHighlight,	lib.mechaPalettes[index][0x10]);
		
		// The end-game path binds through the material, while the normal path uses property
		// blocks, so renderers sharing a material can still show different swap textures.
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
	/// Only stores the row; call LibrarySwap to apply it.
	/// </summary>
	public void SetIndex(int newIndex)
	{
		index = newIndex;
	}
}
