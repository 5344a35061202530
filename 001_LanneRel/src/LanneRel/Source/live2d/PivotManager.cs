/*
 * Maps current parameter values to a cell in a multi-dimensional grid of pivot samples.
 * calcPivotValue finds, for each parameter, the pivot interval that holds the value and a fraction
 * t within it. calcPivotIndices then turns those positions into flat table indices for every
 * corner of the cell. checkParamUpdated caches each parameter's last value so callers can tell
 * when anything changed.
 */
using System.Collections.Generic;

namespace live2d
{
	public class PivotManager
	{
		public class ParamPivots
		{
			public string paramID;

			public float[] pivotValues;

			/// <summary>
			/// NaN never equals any value, so the first checkParamUpdated always reports a change.
			/// </summary>
			internal float lastValue = float.NaN;

			internal int tmpPivotIndex;

			internal float tmpT;
		}

		private List<ParamPivots> paramPivotTable;

		// 初始化
		public void initDirect()
		{
			paramPivotTable = new List<ParamPivots>();
		}

		public void addParamPivots(string paramID, float[] pivotValues)
		{
			ParamPivots pp = new ParamPivots();
			pp.paramID = paramID;
			pp.pivotValues = pivotValues;
			paramPivotTable.Add(pp);
		}

		public void readV2(BReader br)
		{
			initDirect();
			int count = br.readInt();
			for (int i = 0; i < count; i++)
			{
				string paramID = br.readObject() as string;
				float[] pivots = br.readObject() as float[];
				addParamPivots(paramID, pivots);
			}
		}

		// 参数是否有变化
		public bool checkParamUpdated(ModelContext mdc)
		{
			bool changed = false;
			for (int i = 0; i < paramPivotTable.Count; i++)
			{
				ParamPivots pp = paramPivotTable[i];
				float value = mdc.getParamFloat(mdc.getParamIndex(pp.paramID));
				if (value != pp.lastValue)
				{
					pp.lastValue = value;
					changed = true;
				}
			}
			// With no pivot parameters there is nothing to compare, so it reports a change on
			// every call.
			return changed || paramPivotTable.Count == 0;
		}

		// 计算各参数所在区间，返回需要插值的参数个数
		public int calcPivotValue(ModelContext mdc, bool[] outside)
		{
			int interpolateCount = 0;
			for (int i = 0; i < paramPivotTable.Count; i++)
			{
				ParamPivots pp = paramPivotTable[i];
				float value = mdc.getParamFloat(mdc.getParamIndex(pp.paramID));
				float[] pivots = pp.pivotValues;
				int last = pivots.Length - 1;
				pp.tmpT = 0f;
				if (value < pivots[0])
				{
					pp.tmpPivotIndex = 0;
					// An out-of-range value is clamped to the end pivot with t = 0 and flags the
					// caller's outside[0].
					outside[0] = true;
				}
				else if (value > pivots[last])
				{
					pp.tmpPivotIndex = last;
					outside[0] = true;
				}
				else
				{
					int k = 0;
					// Example: with pivots {-1,0,1}, value 0.5 gives k = 1 and t = (0.5-0)/(1-0) =
					// 0.5. Value 1 gives k = 2 and t = 0.
					while (k < last && pivots[k + 1] <= value)
					{
						k++;
					}
					pp.tmpPivotIndex = k;
					if (k < last && value > pivots[k])
					{
						pp.tmpT = (value - pivots[k]) / (pivots[k + 1] - pivots[k]);
					}
				}
				if (pp.tmpT != 0f)
				{
					interpolateCount++;
				}
			}
			return interpolateCount;
		}

		// 展开插值用的顶点索引与权重
		public void calcPivotIndices(short[] indices, float[] weights, int len)
		{
			int baseIndex = 0;
			int stride = 1;
			int j = 0;
			int[] strides = new int[len];
			for (int i = 0; i < paramPivotTable.Count; i++)
			{
				ParamPivots pp = paramPivotTable[i];
				// Flat index in row-major order: each stride is the product of the pivot counts
				// before it. Example: with 3 and 2 pivots and positions 1 and 1, the base is 1 +
				// 1*3 = 4.
				baseIndex += pp.tmpPivotIndex * stride;
				if (pp.tmpT != 0f)
				{
					weights[j] = pp.tmpT;
					strides[j] = stride;
					j++;
				}
				stride *= pp.pivotValues.Length;
			}
			// Bit b of c picks the upper pivot of the b-th interpolated parameter. With strides 1
			// and 3, the corners are base, base+1, base+3 and base+4. len must equal
			// calcPivotValue's count.
			int total = 1 << len;
			for (int c = 0; c < total; c++)
			{
				int index = baseIndex;
				for (int b = 0; b < len; b++)
				{
					if ((c & (1 << b)) != 0)
					{
						index += strides[b];
					}
				}
				indices[c] = (short)index;
			}
		}
	}
}
