/*
 * Enumerates three colour conversion modes, with NONE as the first and default value.
 */
namespace live2d
{
	public enum ColorConvertMethod
	{
		NONE,
		LINE_HIGH_LOW,
		MATRIX,
	}
}
