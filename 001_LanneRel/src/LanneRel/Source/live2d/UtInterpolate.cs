/*
 * Blends values sampled at pivot grid corners by multilinear weighting. Both entry points ask
 * PivotManager for the current cell and its corner indices, weigh each corner with CornerWeights,
 * and sum the result. interpolatePoints does this per x/y pair, interpolateFloat for one value.
 */
using System.Collections.Generic;

namespace live2d
{
	// 按参数插值的计算
	internal class UtInterpolate
	{
		private static float[] CornerWeights(int len, float[] weights)
		{
			int total = 1 << len;
			float[] ret = new float[total];
			for (int c = 0; c < total; c++)
			{
				float w = 1f;
				for (int b = 0; b < len; b++)
				{
					// The weight is the product of t or 1-t per axis. Example: t = 0.25 on one
					// axis gives 0.75 to the lower corner and 0.25 to the upper one.
					w *= (c & (1 << b)) != 0 ? weights[b] : 1f - weights[b];
				}
				ret[c] = w;
			}
			return ret;
		}

		// 顶点插值
		internal static void interpolatePoints(ModelContext mdc, PivotManager pivotMgr, bool[] ret, int numPts, List<float[]> pivotPoints, float[] dst, int offset, int step)
		{
			int len = pivotMgr.calcPivotValue(mdc, ret);
			short[] indices = mdc.getTempPivotTableIndices();
			float[] weights = mdc.getTempT();
			pivotMgr.calcPivotIndices(indices, weights, len);
			float[] cw = CornerWeights(len, weights);
			for (int p = 0; p < numPts; p++)
			{
				float x = 0f;
				float y = 0f;
				for (int c = 0; c < cw.Length; c++)
				{
					float[] pts = pivotPoints[indices[c]];
					x += cw[c] * pts[p * 2];
					y += cw[c] * pts[p * 2 + 1];
				}
				// Output pairs start at offset and sit step floats apart.
				dst[offset + p * step] = x;
				dst[offset + p * step + 1] = y;
			}
		}

		internal static float interpolateFloat(ModelContext mdc, PivotManager pivotMgr, bool[] ret, float[] pivotValues)
		{
			int len = pivotMgr.calcPivotValue(mdc, ret);
			short[] indices = mdc.getTempPivotTableIndices();
			float[] weights = mdc.getTempT();
			pivotMgr.calcPivotIndices(indices, weights, len);
			float[] cw = CornerWeights(len, weights);
			float v = 0f;
			for (int c = 0; c < cw.Length; c++)
			{
				v += cw[c] * pivotValues[indices[c]];
			}
			return v;
		}
	}
}
