/*
 * Mutable per-instance state tied to one IBaseData source: an availability flag, an
 * outside-parameter flag, a total scale and two opacity values, each behind a plain getter and
 * setter.
 */
namespace live2d
{
	public class IBaseContext
	{
		private IBaseData srcPtr;

		private bool available = true;

		private bool outsideParam;

		private float totalScale = 1f;

		private float interpolatedOpacity = 1f;

		private float totalOpacity = 1f;

		public IBaseContext(IBaseData src)
		{
			srcPtr = src;
		}

		public IBaseData getSrcPtr()
		{
			return srcPtr;
		}

		/// <summary>
		/// Reports available only when the flag is set and outsideParam is false. For example,
		/// setAvailable(true) followed by setOutsideParam(true) still yields false.
		/// </summary>
		public bool isAvailable()
		{
			return available && !outsideParam;
		}

		public void setAvailable(bool v)
		{
			available = v;
		}

		public bool isOutsideParam()
		{
			return outsideParam;
		}

		public void setOutsideParam(bool v)
		{
			outsideParam = v;
		}

		public float getTotalScale()
		{
			return totalScale;
		}

		public void setTotalScale_notForClient(float v)
		{
			totalScale = v;
		}

		public float getInterpolatedOpacity()
		{
			return interpolatedOpacity;
		}

		public void setInterpolatedOpacity(float v)
		{
			interpolatedOpacity = v;
		}

		public float getTotalOpacity()
		{
			return totalOpacity;
		}

		public void setTotalOpacity(float v)
		{
			totalOpacity = v;
		}
	}
}
