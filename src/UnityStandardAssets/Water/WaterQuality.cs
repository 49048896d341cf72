/*
 * Water quality levels, with Low, Medium and High mapped to 0, 1 and 2.
 */
namespace UnityStandardAssets.Water
{
	public enum WaterQuality
	{
		High = 2,
		Medium = 1,
		Low = 0,
	}
}
