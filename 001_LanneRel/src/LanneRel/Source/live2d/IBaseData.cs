/*
 * Abstract base for a model part that carries its own ID, the ID of the target it is transformed
 * against, and optional opacity values keyed to parameter pivots. Subclasses build a per-instance
 * context in init, then fill that context in setupInterpolate and setupTransform.
 * interpolateOpacity writes the blended opacity into the same context.
 */
namespace live2d
{
	public abstract class IBaseData
	{
		private BaseDataID baseDataID;

		private BaseDataID targetBaseDataID;

		private float[] pivotOpacity;

		public virtual void readV2(BReader br)
		{
			baseDataID = (BaseDataID)br.readObject();
			targetBaseDataID = (BaseDataID)br.readObject();
		}

		protected void readV2_opacity(BReader br)
		{
			pivotOpacity = br.readObject() as float[];
		}

		public BaseDataID getBaseDataID()
		{
			return baseDataID;
		}

		public void setBaseDataID(BaseDataID id)
		{
			baseDataID = id;
		}

		public BaseDataID getTargetBaseDataID()
		{
			return targetBaseDataID;
		}

		public void setTargetBaseDataID(BaseDataID id)
		{
			targetBaseDataID = id;
		}

		public void setPivotOpacity(float[] opacities)
		{
			pivotOpacity = opacities;
		}

		public bool needTransform()
		{
			// False when there is no target, or when the target is DST_BASE_ID(); in both cases
			// points need no parent transform.
			return targetBaseDataID != null && targetBaseDataID != BaseDataID.DST_BASE_ID();
		}

		protected void interpolateOpacity(ModelContext mdc, PivotManager pivotMgr, IBaseContext _data, bool[] ret)
		{
			// Without pivot opacities the part stays fully opaque, so the pivot lookup is skipped.
			if (pivotOpacity == null)
			{
				_data.setInterpolatedOpacity(1f);
				return;
			}
			_data.setInterpolatedOpacity(UtInterpolate.interpolateFloat(mdc, pivotMgr, ret, pivotOpacity));
		}

		public abstract int getType();

		public abstract IBaseContext init(ModelContext mdc);

		public abstract void setupInterpolate(ModelContext mdc, IBaseContext _data);

		public abstract void setupTransform(ModelContext mdc, IBaseContext _data);

		public abstract void transformPoints(ModelContext mdc, IBaseContext _data, float[] src, float[] dst, int numPoint, int pt_offset, int pt_step);
	}
}
