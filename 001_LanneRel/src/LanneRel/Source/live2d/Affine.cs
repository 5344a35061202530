/*
 * Holds a 2D transform made of an origin, x/y scale, rotation in degrees and two reflection flags.
 * copyFrom duplicates another instance field by field.
 */
namespace live2d
{
	public class Affine
	{
		public float originX;

		public float originY;

		public float scaleX = 1f;

		public float scaleY = 1f;

		public float rotateDeg;

		public bool reflectX;

		public bool reflectY;

		// 复制
		public void copyFrom(Affine src)
		{
			originX = src.originX;
			originY = src.originY;
			scaleX = src.scaleX;
			scaleY = src.scaleY;
			rotateDeg = src.rotateDeg;
			reflectX = src.reflectX;
			reflectY = src.reflectY;
		}

		/// <summary>
		/// Reads five floats, then two booleans, so this order must match the serialized layout.
		/// </summary>
		public void readV2(BReader br)
		{
			originX = br.readFloat();
			originY = br.readFloat();
			scaleX = br.readFloat();
			scaleY = br.readFloat();
			rotateDeg = br.readFloat();
			reflectX = br.readBoolean();
			reflectY = br.readBoolean();
		}
	}
}
