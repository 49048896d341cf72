/*
 * Two ways to blend bloom with the screen: Screen or Add.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum BloomScreenBlendMode
	{
		Screen = 0,
		Add = 1,
	}
}
