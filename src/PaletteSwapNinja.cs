/*
 * Recolors the ninja character by writing the row lib.ninjaPalettes[index] into pixel columns of
 * each swap texture. It then uploads the textures and binds them to the renderers under _SwapTex.
 * SetIndex selects the row, and LibrarySwap does the work. The end-game screen uses texture 0
 * only, bound to imageComp's material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PaletteSwapNinja : PaletteSwapBase
{
	// Enum corresponding to pixel locations in the color swap texture.
	private enum SwapIndex{
		/// <summary>
		/// HairSec is 0xE0 + 1 = 225 and EyePrim is 0xFE + 1 = 255, the highest column here;
		/// SkinSec is 0x96 + 3 = 153.
		/// </summary>
		Outline 			= 0x0A + 0,
		HairPrim	 		= 0xF9 + 0,
		HairSec	 			= 0xE0 + 1,
		EyePrim	 			= 0xFE + 1,
		BodyPrim 			= 0xF6 + 0,
		BodySec 			= 0xD7 + 0,
		AccentPrim			= 0x45 + 0,
		AccentSec			= 0x39 + 1,
		HeadbandPantsbuckle	= 0xA1 + 0,
		Pants				= 0x7D + 0,
		Shoes				= 0x55 + 0,
		SkinPrim			= 0xE8 + 2,
		SkinSec				= 0x96 + 3,
		UltAnimKunai		= 0x7A + 0,
		PortEyebrow			= 0xA4 + 0,
		PortHair			= 0xBD + 0,
		PortHeadband		= 0xCD + 0,
		PortShade1			= 0x19 + 0,
		PortShade2			= 0x49 + 0
	};
	/// <summary>
	/// Each call costs one write per sprite slot. Nothing is uploaded until LibrarySwap calls
	/// Apply.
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

	// Sets the ninjas's sprite color palette to that of Library.ninjaPalettes[index]
	// 19 Colors required
	public override void LibrarySwap()
	{
		// With no Library set the method exits before reading any palette.
		if(!lib)
			return;
		
		// Entries 0x00 to 0x12 map one-to-one onto the 19 enum members, so each row needs at least
		// 19 colors.
		SwapColor(SwapIndex.Outline, 				lib.ninjaPalettes[index][0x00]);
		SwapColor(SwapIndex.HairPrim,				lib.ninjaPalettes[index][0x01]);
		SwapColor(SwapIndex.HairSec,				lib.ninjaPalettes[index][0x02]);
		SwapColor(SwapIndex.EyePrim,				lib.ninjaPalettes[index][0x03]);
		SwapColor(SwapIndex.BodyPrim,				lib.ninjaPalettes[index][0x04]);
		SwapColor(SwapIndex.BodySec,				lib.ninjaPalettes[index][0x05]);
		SwapColor(SwapIndex.AccentPrim,				lib.ninjaPalettes[index][0x06]);
		SwapColor(SwapIndex.AccentSec,				lib.ninjaPalettes[index][0x07]);
		SwapColor(SwapIndex.HeadbandPantsbuckle,	lib.ninjaPalettes[index][0x08]);
		SwapColor(SwapIndex.Pants,					lib.ninjaPalettes[index][0x09]);
		SwapColor(SwapIndex.Shoes,					lib.ninjaPalettes[index][0x0A]);
		SwapColor(SwapIndex.SkinPrim,				lib.ninjaPalettes[index][0x0B]);
		SwapColor(SwapIndex.SkinSec,				lib.ninjaPalettes[index][0x0C]);
		SwapColor(SwapIndex.UltAnimKunai,			lib.ninjaPalettes[index][0x0D]);
		SwapColor(SwapIndex.PortEyebrow,			lib.ninjaPalettes[index][0x0E]);
		SwapColor(SwapIndex.PortHair,				lib.ninjaPalettes[index][0x0F]);
		SwapColor(SwapIndex.PortHeadband,			lib.ninjaPalettes[index][0x10]);
		SwapColor(SwapIndex.PortShade1,				lib.ninjaPalettes[index][0x11]);
		SwapColor(SwapIndex.PortShade2,				lib.ninjaPalettes[index][0x12]);
		
		// Apply precedes binding in both branches, so the shader samples the just-written colors.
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
				// The block is read back before setting _SwapTex so that other values already on
				// this renderer are kept.
				_renderer[i].GetPropertyBlock(_propBlock[i]);
				_propBlock [i].SetTexture("_SwapTex", colorSwapTex[i]);
				_renderer [i].SetPropertyBlock(_propBlock[i]);
			}
		}
	}

	/// <summary>
	/// Takes effect on the next LibrarySwap call.
	/// </summary>
	public void SetIndex(int newIndex)
	{
		index = newIndex;
	}
}
