/*
 * Two tweak levels, Basic and Complex, stored as zero and one.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum TweakMode34
	{
		Basic = 0,
		Complex = 1,
	}
}
