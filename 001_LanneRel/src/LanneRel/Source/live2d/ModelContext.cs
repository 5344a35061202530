/*
 * Holds a model's parameter values and its parts together with their runtime contexts, and drives
 * the per-frame update. Parameters are addressed by index, and an unknown ID is registered on
 * first lookup with the value 0. update runs setupInterpolate on every part before any
 * setupTransform, so all interpolated state exists before the transforms read it.
 */
using System.Collections.Generic;

namespace live2d
{
	public class ModelContext
	{
		private List<string> paramIDList = new List<string>();

		private List<float> paramValues = new List<float>();

		private List<IBaseData> baseDataList = new List<IBaseData>();

		private List<IBaseContext> baseContextList = new List<IBaseContext>();

		/// <summary>
		/// Scratch buffers shared by every interpolation call; tmpT holds 8 weights, so a cell has
		/// at most 2^8 = 256 corners.
		/// </summary>
		private short[] tmpPivotTableIndices = new short[256];

		private float[] tmpT = new float[8];

		private bool drawMethod_2_0;

		public int getParamIndex(string paramID)
		{
			// IndexOf scans linearly, so lookup cost grows with the number of parameters.
			int index = paramIDList.IndexOf(paramID);
			if (index < 0)
			{
				paramIDList.Add(paramID);
				paramValues.Add(0f);
				index = paramIDList.Count - 1;
			}
			return index;
		}

		public float getParamFloat(int index)
		{
			return paramValues[index];
		}

		public void setParamFloat(string paramID, float value)
		{
			paramValues[getParamIndex(paramID)] = value;
		}

		public void addBaseData(IBaseData data)
		{
			baseDataList.Add(data);
			// The context list stays index-aligned with the data list, so getBaseContext(i)
			// belongs to getBaseData(i).
			baseContextList.Add(data.init(this));
		}

		public int getBaseDataIndex(BaseDataID id)
		{
			for (int i = 0; i < baseDataList.Count; i++)
			{
				// The first match wins; -1 means no part has this ID.
				if (baseDataList[i].getBaseDataID() == id)
				{
					return i;
				}
			}
			return -1;
		}

		public IBaseData getBaseData(int index)
		{
			return baseDataList[index];
		}

		public IBaseContext getBaseContext(int index)
		{
			return baseContextList[index];
		}

		// 插值用的顶点索引表
		public short[] getTempPivotTableIndices()
		{
			return tmpPivotTableIndices;
		}

		// 插值用的权重表
		public float[] getTempT()
		{
			return tmpT;
		}

		public bool isDrawMethodVersion_2_0()
		{
			return drawMethod_2_0;
		}

		public void setDrawMethodVersion_2_0(bool v)
		{
			drawMethod_2_0 = v;
		}

		public void update()
		{
			for (int i = 0; i < baseDataList.Count; i++)
			{
				baseDataList[i].setupInterpolate(this, baseContextList[i]);
			}
			for (int i = 0; i < baseDataList.Count; i++)
			{
				baseDataList[i].setupTransform(this, baseContextList[i]);
			}
		}
	}
}
