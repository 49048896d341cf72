/*
 * Three HDR choices for bloom: Auto, On or Off, numbered 0 to 2.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum HDRBloomMode
	{
		Auto = 0,
		On = 1,
		Off = 2,
	}
}
