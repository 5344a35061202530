/*
 * A per-instance context that keeps an interpolated and a transformed Affine on top of the shared
 * IBaseContext state.
 */
namespace live2d
{
	internal class AffineDataContext : IBaseContext
	{
		internal Affine interpolatedAffine;

		internal Affine transformedAffine;

		internal int tmpBaseDataIndex = -2;

		internal AffineDataContext(IBaseData owner) : base(owner)
		{
		}
	}
}
