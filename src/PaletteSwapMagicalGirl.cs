/*
 * Recolors the magical girl character. Each color in the row lib.magicalgirlPalettes[index] is
 * written to a pixel column of the swap textures, and the textures are then applied and bound to
 * the renderers under _SwapTex. SetIndex selects the row, and LibrarySwap performs the whole
 * recolor. On the end-game screen only texture 0 is used, and it goes to imageComp's material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PaletteSwapMagicalGirl : PaletteSwapBase
{
	// Enum corresponding to pixel locations in the color swap texture.
	private enum SwapIndex{
		/// <summary>
		/// Every offset here is + 0, so each column is just the hex value, e.g. HairPrim is 0xB4 =
		/// 180. BeltPrim and BeltSec share 0x99, Glove and Ribbon share 0x6D, and DressSec and
		/// DressTopSec share 0xDA, so each pair names one pixel.
		/// </summary>
		Outline				= 0x0A + 0,
		// Hair
		HairPrim 			= 0xB4 + 0,
		HairSec 			= 0xDF + 0,
		// Dress
		DressSec 			= 0xDA + 0,
		// Skin
		SkinPrim 			= 0xEA + 0,
		SkinSec 			= 0xA6 + 0,
		// Belt
		BeltPrim 			= 0x99 + 0,
		BeltSec 			= 0x99 + 0,
		// Dress
		DressTopPrim	 	= 0x5F + 0,
		DressTopSec 		= 0xDA + 0,
		// Jabot
		Frills 				= 0xF5 + 0,
		// Gloves
		Glove 				= 0x6D + 0,
		Ribbon				= 0x6D + 0,
		// Eyes
		EyePrim 			= 0x54 + 0,
		EyeSec 				= 0xAF + 0,
		IntroAnimSocks		= 0x51 + 0,
		IntroAnimTransform1	= 0xEC + 0,
		IntroAnimTransform2	= 0xF8 + 0,
		//	Port
		PortEyebrow			= 0x63 + 0,
		PortHair			= 0x89 + 0,
		PortMouth			= 0x3C + 0
	};

	/// <summary>
	/// Casting the enum gives the pixel column; that same number also indexes each sprite's
	/// mSpriteColors entry.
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

	// Sets the magicalgirls's sprite color palette to that of Library.magicalgirlPalettes[index]
	// 21 Colors required
	public override void LibrarySwap()
	{
		// Without a Library nothing is written or applied, so the sprites keep whatever colors
		// they last had.
		if(!lib)
			return;
		
		SwapColor(SwapIndex.Outline,				lib.magicalgirlPalettes[index][0x00]);
		SwapColor(SwapIndex.HairPrim,				lib.magicalgirlPalettes[index][0x01]);
		SwapColor(SwapIndex.HairSec,				lib.magicalgirlPalettes[index][0x02]);
		SwapColor(SwapIndex.DressSec,				lib.magicalgirlPalettes[index][0x03]);
		SwapColor(SwapIndex.SkinPrim,				lib.magicalgirlPalettes[index][0x04]);
		SwapColor(SwapIndex.SkinSec,				lib.magicalgirlPalettes[index][0x05]);
		SwapColor(SwapIndex.BeltPrim,				lib.magicalgirlPalettes[index][0x06]);
		// BeltSec equals BeltPrim, so this overwrites the pixel set one line earlier with entry
		// 0x07.
		SwapColor(SwapIndex.BeltSec,				lib.magicalgirlPalettes[index][0x07]);
		SwapColor(SwapIndex.DressTopPrim,			lib.magicalgirlPalettes[index][0x08]);
		// DressSec was already written from entry 0x03; this later write from entry 0x09 is the
		// color that stays.
		SwapColor(SwapIndex.DressSec,				lib.magicalgirlPalettes[index][0x09]);
		SwapColor(SwapIndex.Frills,					lib.magicalgirlPalettes[index][0x0A]);
		SwapColor(SwapIndex.Glove,					lib.magicalgirlPalettes[index][0x0B]);
		SwapColor(SwapIndex.Ribbon,					lib.magicalgirlPalettes[index][0x0C]);
		SwapColor(SwapIndex.EyePrim,				lib.magicalgirlPalettes[index][0x0D]);
		SwapColor(SwapIndex.EyeSec,					lib.magicalgirlPalettes[index][0x0E]);
		SwapColor(SwapIndex.IntroAnimSocks,			lib.magicalgirlPalettes[index][0x0F]);
		SwapColor(SwapIndex.IntroAnimTransform1,	lib.magicalgirlPalettes[index][0x10]);
		SwapColor(SwapIndex.IntroAnimTransform2,	lib.magicalgirlPalettes[index][0x11]);
		SwapColor(SwapIndex.PortEyebrow,			lib.magicalgirlPalettes[index][0x12]);
		SwapColor(SwapIndex.PortHair,				lib.magicalgirlPalettes[index][0x13]);
		SwapColor(SwapIndex.PortMouth,				lib.magicalgirlPalettes[index][0x14]);
		
		// Both branches call Apply before binding, so all 21 SetPixel writes upload together.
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
	/// Changing index has no visible effect until LibrarySwap runs.
	/// </summary>
	public void SetIndex(int newIndex)
	{
		index = newIndex;
	}
}
