/*
 * Deforms points with a grid of (col+1)*(row+1) control points stored row by row, with point (cx,
 * cy) at index 2*(cx + cy*(col+1)). readV2 loads one such point set per pivot, and init gives each
 * model instance a BoxGridContext. setupInterpolate blends the pivot sets into interpolatedPoints
 * when parameters change. setupTransform can then pass them through a target base data into
 * transformedPoints. transformPoints maps other data's normalized coordinates through whichever
 * array is filled: it interpolates on triangles inside the unit square and extrapolates outside
 * it.
 */
using System.Collections.Generic;

namespace live2d
{
	internal class BoxGrid : IBaseData
	{
		private int col;

		private int row;

		private PivotManager pivotManager;

		private List<float[]> pivotPoints;

		/// <summary>
		/// One array shared by every instance, used as the out flag for
		/// UtInterpolate.interpolatePoints; setupInterpolate resets it before each use.
		/// </summary>
		private static bool[] tmp_ba_1 = new bool[1];

		internal void InitPivotManager()
		{
			pivotManager = new PivotManager();
			pivotManager.initDirect();
		}

		/// <summary>
		/// The read order must match the stream: base fields, row before col, the pivot manager, a
		/// list with one float[] of grid points per pivot, then opacity.
		/// </summary>
		public override void readV2(BReader br)
		{
			base.readV2(br);
			row = br.readInt();
			col = br.readInt();
			pivotManager = (PivotManager)br.readObject();
			List<object> list = br.readObject() as List<object>;
			pivotPoints = new List<float[]>(list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				pivotPoints.Add((float[])list[i]);
			}
			readV2_opacity(br);
		}

		/// <summary>
		/// Each context gets its own buffers of two floats per grid point, and transformedPoints is
		/// created only when needTransform() is true. Example: col=2 and row=3 give 12 points and
		/// 24 floats.
		/// </summary>
		public override IBaseContext init(ModelContext mdc)
		{
			BoxGridContext context = new BoxGridContext(this);
			int pointCount = (col + 1) * (row + 1);
			if (context.interpolatedPoints != null)
			{
				context.interpolatedPoints = null;
			}
			context.interpolatedPoints = new float[pointCount * 2];
			if (context.transformedPoints != null)
			{
				context.transformedPoints = null;
			}
			if (needTransform())
			{
				context.transformedPoints = new float[pointCount * 2];
			}
			else
			{
				context.transformedPoints = null;
			}
			return context;
		}

		public override void setupInterpolate(ModelContext mdc, IBaseContext _data)
		{
			BoxGridContext context = (BoxGridContext)_data;
			// When no relevant parameter changed, the previous interpolatedPoints and opacity are
			// kept.
			if (!pivotManager.checkParamUpdated(mdc))
			{
				return;
			}
			int pointCount = GetPointCount();
			bool[] outsideFlags = tmp_ba_1;
			outsideFlags[0] = false;
			UtInterpolate.interpolatePoints(mdc, pivotManager, outsideFlags, pointCount, pivotPoints, context.interpolatedPoints, 0, 2);
			_data.setOutsideParam(outsideFlags[0]);
			interpolateOpacity(mdc, pivotManager, _data, outsideFlags);
		}

		public override void setupTransform(ModelContext mdc, IBaseContext _data)
		{
			BoxGridContext context = (BoxGridContext)_data;
			context.setAvailable(true);
			// With no target, the interpolated points are already final and only the local opacity
			// applies.
			if (!needTransform())
			{
				context.setTotalOpacity(context.getInterpolatedOpacity());
				return;
			}
			BaseDataID targetBaseDataID = getTargetBaseDataID();
			// -2 means the lookup has not run yet, so it runs once per context. A negative result
			// keeps this context unavailable on later frames.
			if (context.tmpBaseDataIndex == -2)
			{
				context.tmpBaseDataIndex = mdc.getBaseDataIndex(targetBaseDataID);
			}
			if (context.tmpBaseDataIndex < 0)
			{
				context.setAvailable(false);
				return;
			}
			IBaseData baseData = mdc.getBaseData(context.tmpBaseDataIndex);
			IBaseContext baseContext = mdc.getBaseContext(context.tmpBaseDataIndex);
			// Scale is taken from the target and opacity is multiplied by the target's. The target
			// maps interpolatedPoints into transformedPoints using the state its context holds at
			// this moment.
			if (baseData != null && baseContext.isAvailable())
			{
				float totalScale = baseContext.getTotalScale();
				context.setTotalScale_notForClient(totalScale);
				float totalOpacity = baseContext.getTotalOpacity();
				context.setTotalOpacity(totalOpacity * context.getInterpolatedOpacity());
				baseData.transformPoints(mdc, baseContext, context.interpolatedPoints, context.transformedPoints, GetPointCount(), 0, 2);
				context.setAvailable(true);
			}
			else
			{
				context.setAvailable(false);
			}
		}

		public override void transformPoints(ModelContext mdc, IBaseContext _data, float[] src, float[] dst, int numPoint, int pt_offset, int pt_step)
		{
			BoxGridContext context = (BoxGridContext)_data;
			// transformedPoints is null when no target transform is needed, so the interpolated
			// grid is already in final coordinates.
			float[] ptSrc = context.transformedPoints != null ? context.transformedPoints : context.interpolatedPoints;
			TransformGridPoints(src, dst, numPoint, pt_offset, pt_step, ptSrc, col, row);
		}

		/// <summary>
		/// In src, 0..1 on each axis spans the grid. Each result is written to dst at the same
		/// index as its source, starting at ptOffset and stepping by step.
		/// </summary>
		public static void TransformGridPoints(float[] src, float[] dst, int numPt, int ptOffset, int step, float[] ptSrc, int col, int row)
		{
			float gridX;
			float gridY;
			float baseX = 0f;
			float baseY = 0f;
			float axisUX = 0f;
			float axisUY = 0f;
			float axisVX = 0f;
			float axisVY = 0f;
			int end = numPt * step;
			bool extrapolationReady = false;
			for (int i = ptOffset; i < end; i += step)
			{
				float srcX = src[i];
				float srcY = src[i + 1];
				gridX = srcX * col;
				gridY = srcY * row;
				// gridX equal to col, that is srcX = 1, also goes down the outside path; there the
				// border bands reproduce the grid edge.
				if (gridX < 0f || gridY < 0f || col <= gridX || row <= gridY)
				{
					int stride = col + 1;
					// The extrapolation frame is built at most once per call, and only if some
					// point lies outside.
					if (!extrapolationReady)
					{
						extrapolationReady = true;
						// Fits a parallelogram to P(0,0), P(col,0), P(0,row) and P(col,row). U
						// averages the two diagonals, V is half their difference, and base is
						// moved from the corner average to the frame's origin. Example: corners
						// (0,0), (4,0), (0,2), (4,2) give U=(4,0), V=(0,2) and base (0,0).
						baseX = (ptSrc[0] + ptSrc[2 * col] + ptSrc[row * stride * 2] + ptSrc[(col + row * stride) * 2]) * 0.25f;
						baseY = (ptSrc[1] + ptSrc[2 * col + 1] + ptSrc[row * stride * 2 + 1] + ptSrc[(col + row * stride) * 2 + 1]) * 0.25f;
						float diagX = ptSrc[(col + row * stride) * 2] - ptSrc[0];
						float diagY = ptSrc[(col + row * stride) * 2 + 1] - ptSrc[1];
						float antiDiagX = ptSrc[2 * col] - ptSrc[row * stride * 2];
						float antiDiagY = ptSrc[2 * col + 1] - ptSrc[row * stride * 2 + 1];
						axisUX = (diagX + antiDiagX) * 0.5f;
						axisUY = (diagY + antiDiagY) * 0.5f;
						axisVX = (diagX - antiDiagX) * 0.5f;
						axisVY = (diagY - antiDiagY) * 0.5f;
						baseX -= 0.5f * (axisUX + axisVX);
						baseY -= 0.5f * (axisUY + axisVY);
					}
					// Inside the band from -2 to 3 the result blends from the real grid border to
					// the frame at -2 or 3, so points just outside stay continuous with the grid.
					if (-2f < srcX && srcX < 3f && -2f < srcY && srcY < 3f)
					{
						if (srcX <= 0f)
						{
							if (srcY <= 0f)
							{
								float cornerX = ptSrc[0];
								float cornerY = ptSrc[1];
								float edgeAX = baseX - 2f * axisUX;
								float edgeAY = baseY - 2f * axisUY;
								float edgeBX = baseX - 2f * axisVX;
								float edgeBY = baseY - 2f * axisVY;
								float farX = baseX - 2f * axisUX - 2f * axisVX;
								float farY = baseY - 2f * axisUY - 2f * axisVY;
								// tx and ty run from 0 at -2 to 1 at 0, and tx=ty=1 gives exactly
								// P(0,0). Example: srcX=srcY=-1 gives tx=ty=0.5, which falls in
								// the first triangle and yields the midpoint of frame points
								// (0,-2) and (-2,0).
								float tx = 0.5f * (srcX - -2f);
								float ty = 0.5f * (srcY - -2f);
								if (tx + ty <= 1f)
								{
									dst[i] = farX + (edgeBX - farX) * tx + (edgeAX - farX) * ty;
									dst[i + 1] = farY + (edgeBY - farY) * tx + (edgeAY - farY) * ty;
								}
								else
								{
									dst[i] = cornerX + (edgeAX - cornerX) * (1f - tx) + (edgeBX - cornerX) * (1f - ty);
									dst[i + 1] = cornerY + (edgeAY - cornerY) * (1f - tx) + (edgeBY - cornerY) * (1f - ty);
								}
							}
							else if (1f <= srcY)
							{
								float cornerX = ptSrc[row * (col + 1) * 2];
								float cornerY = ptSrc[row * (col + 1) * 2 + 1];
								float edgeAX = baseX - 2f * axisUX + 1f * axisVX;
								float edgeAY = baseY - 2f * axisUY + 1f * axisVY;
								float edgeBX = baseX + 3f * axisVX;
								float edgeBY = baseY + 3f * axisVY;
								float farX = baseX - 2f * axisUX + 3f * axisVX;
								float farY = baseY - 2f * axisUY + 3f * axisVY;
								float tx = 0.5f * (srcX - -2f);
								float ty = 0.5f * (srcY - 1f);
								if (tx + ty <= 1f)
								{
									dst[i] = edgeAX + (cornerX - edgeAX) * tx + (farX - edgeAX) * ty;
									dst[i + 1] = edgeAY + (cornerY - edgeAY) * tx + (farY - edgeAY) * ty;
								}
								else
								{
									dst[i] = edgeBX + (farX - edgeBX) * (1f - tx) + (cornerX - edgeBX) * (1f - ty);
									dst[i + 1] = edgeBY + (farY - edgeBY) * (1f - tx) + (cornerY - edgeBY) * (1f - ty);
								}
							}
							else
							{
								// cell is the grid row span holding gridY, clamped to row-1. The
								// outer points lie on frame line x=-2 at that span's normalized
								// heights t0 and t1. At tx=1 the result is the linear blend of
								// P(0,cell) and P(0,cell+1), which is what the inside path gives
								// on that edge.
								int cell = (int)gridY;
								if (cell == row)
								{
									cell = row - 1;
								}
								float tx = 0.5f * (srcX - -2f);
								float ty = gridY - cell;
								float t0 = (float)cell / (float)row;
								float t1 = (float)(cell + 1) / (float)row;
								float gridAX = ptSrc[cell * (col + 1) * 2];
								float gridAY = ptSrc[cell * (col + 1) * 2 + 1];
								float gridBX = ptSrc[(cell + 1) * (col + 1) * 2];
								float gridBY = ptSrc[(cell + 1) * (col + 1) * 2 + 1];
								float outerAX = baseX - 2f * axisUX + t0 * axisVX;
								float outerAY = baseY - 2f * axisUY + t0 * axisVY;
								float outerBX = baseX - 2f * axisUX + t1 * axisVX;
								float outerBY = baseY - 2f * axisUY + t1 * axisVY;
								if (tx + ty <= 1f)
								{
									dst[i] = outerAX + (gridAX - outerAX) * tx + (outerBX - outerAX) * ty;
									dst[i + 1] = outerAY + (gridAY - outerAY) * tx + (outerBY - outerAY) * ty;
								}
								else
								{
									dst[i] = gridBX + (outerBX - gridBX) * (1f - tx) + (gridAX - gridBX) * (1f - ty);
									dst[i + 1] = gridBY + (outerBY - gridBY) * (1f - tx) + (gridAY - gridBY) * (1f - ty);
								}
							}
						}
						else if (1f <= srcX)
						{
							if (srcY <= 0f)
							{
								float cornerX = ptSrc[col * 2];
								float cornerY = ptSrc[col * 2 + 1];
								float edgeAX = baseX + 3f * axisUX;
								float edgeAY = baseY + 3f * axisUY;
								float edgeBX = baseX + 1f * axisUX - 2f * axisVX;
								float edgeBY = baseY + 1f * axisUY - 2f * axisVY;
								float farX = baseX + 3f * axisUX - 2f * axisVX;
								float farY = baseY + 3f * axisUY - 2f * axisVY;
								float tx = 0.5f * (srcX - 1f);
								float ty = 0.5f * (srcY - -2f);
								if (tx + ty <= 1f)
								{
									dst[i] = edgeBX + (farX - edgeBX) * tx + (cornerX - edgeBX) * ty;
									dst[i + 1] = edgeBY + (farY - edgeBY) * tx + (cornerY - edgeBY) * ty;
								}
								else
								{
									dst[i] = edgeAX + (cornerX - edgeAX) * (1f - tx) + (farX - edgeAX) * (1f - ty);
									dst[i + 1] = edgeAY + (cornerY - edgeAY) * (1f - tx) + (farY - edgeAY) * (1f - ty);
								}
							}
							else if (1f <= srcY)
							{
								float cornerX = ptSrc[(col + row * (col + 1)) * 2];
								float cornerY = ptSrc[(col + row * (col + 1)) * 2 + 1];
								float edgeAX = baseX + 3f * axisUX + 1f * axisVX;
								float edgeAY = baseY + 3f * axisUY + 1f * axisVY;
								float edgeBX = baseX + 1f * axisUX + 3f * axisVX;
								float edgeBY = baseY + 1f * axisUY + 3f * axisVY;
								float farX = baseX + 3f * axisUX + 3f * axisVX;
								float farY = baseY + 3f * axisUY + 3f * axisVY;
								float tx = 0.5f * (srcX - 1f);
								float ty = 0.5f * (srcY - 1f);
								if (tx + ty <= 1f)
								{
									dst[i] = cornerX + (edgeAX - cornerX) * tx + (edgeBX - cornerX) * ty;
									dst[i + 1] = cornerY + (edgeAY - cornerY) * tx + (edgeBY - cornerY) * ty;
								}
								else
								{
									dst[i] = farX + (edgeBX - farX) * (1f - tx) + (edgeAX - farX) * (1f - ty);
									dst[i + 1] = farY + (edgeBY - farY) * (1f - tx) + (edgeAY - farY) * (1f - ty);
								}
							}
							else
							{
								// Mirrors the left band using column col and frame line x=3.
								int cell = (int)gridY;
								if (cell == row)
								{
									cell = row - 1;
								}
								float tx = 0.5f * (srcX - 1f);
								float ty = gridY - cell;
								float t0 = (float)cell / (float)row;
								float t1 = (float)(cell + 1) / (float)row;
								float gridAX = ptSrc[(col + cell * (col + 1)) * 2];
								float gridAY = ptSrc[(col + cell * (col + 1)) * 2 + 1];
								float gridBX = ptSrc[(col + (cell + 1) * (col + 1)) * 2];
								float gridBY = ptSrc[(col + (cell + 1) * (col + 1)) * 2 + 1];
								float outerAX = baseX + 3f * axisUX + t0 * axisVX;
								float outerAY = baseY + 3f * axisUY + t0 * axisVY;
								float outerBX = baseX + 3f * axisUX + t1 * axisVX;
								float outerBY = baseY + 3f * axisUY + t1 * axisVY;
								if (tx + ty <= 1f)
								{
									dst[i] = gridAX + (outerAX - gridAX) * tx + (gridBX - gridAX) * ty;
									dst[i + 1] = gridAY + (outerAY - gridAY) * tx + (gridBY - gridAY) * ty;
								}
								else
								{
									dst[i] = outerBX + (gridBX - outerBX) * (1f - tx) + (outerAX - outerBX) * (1f - ty);
									dst[i + 1] = outerBY + (gridBY - outerBY) * (1f - tx) + (outerAY - outerBY) * (1f - ty);
								}
							}
						}
						else if (srcY <= 0f)
						{
							// Band with srcY<=0: the same scheme along the first grid row, with
							// cells chosen by gridX and outer points on frame line y=-2.
							int cell = (int)gridX;
							if (cell == col)
							{
								cell = col - 1;
							}
							float tx = gridX - cell;
							float ty = 0.5f * (srcY - -2f);
							float t0 = (float)cell / (float)col;
							float t1 = (float)(cell + 1) / (float)col;
							float gridAX = ptSrc[cell * 2];
							float gridAY = ptSrc[cell * 2 + 1];
							float gridBX = ptSrc[(cell + 1) * 2];
							float gridBY = ptSrc[(cell + 1) * 2 + 1];
							float outerAX = baseX + t0 * axisUX - 2f * axisVX;
							float outerAY = baseY + t0 * axisUY - 2f * axisVY;
							float outerBX = baseX + t1 * axisUX - 2f * axisVX;
							float outerBY = baseY + t1 * axisUY - 2f * axisVY;
							if (tx + ty <= 1f)
							{
								dst[i] = outerAX + (outerBX - outerAX) * tx + (gridAX - outerAX) * ty;
								dst[i + 1] = outerAY + (outerBY - outerAY) * tx + (gridAY - outerAY) * ty;
							}
							else
							{
								dst[i] = gridBX + (gridAX - gridBX) * (1f - tx) + (outerBX - gridBX) * (1f - ty);
								dst[i + 1] = gridBY + (gridAY - gridBY) * (1f - tx) + (outerBY - gridBY) * (1f - ty);
							}
						}
						else if (1f <= srcY)
						{
							// Band with srcY>=1: the same scheme along row row, with outer points
							// on frame line y=3.
							int cell = (int)gridX;
							if (cell == col)
							{
								cell = col - 1;
							}
							float tx = gridX - cell;
							float ty = 0.5f * (srcY - 1f);
							float t0 = (float)cell / (float)col;
							float t1 = (float)(cell + 1) / (float)col;
							float gridAX = ptSrc[(cell + row * (col + 1)) * 2];
							float gridAY = ptSrc[(cell + row * (col + 1)) * 2 + 1];
							float gridBX = ptSrc[(cell + 1 + row * (col + 1)) * 2];
							float gridBY = ptSrc[(cell + 1 + row * (col + 1)) * 2 + 1];
							float outerAX = baseX + t0 * axisUX + 3f * axisVX;
							float outerAY = baseY + t0 * axisUY + 3f * axisVY;
							float outerBX = baseX + t1 * axisUX + 3f * axisVX;
							float outerBY = baseY + t1 * axisUY + 3f * axisVY;
							if (tx + ty <= 1f)
							{
								dst[i] = gridAX + (gridBX - gridAX) * tx + (outerAX - gridAX) * ty;
								dst[i + 1] = gridAY + (gridBY - gridAY) * tx + (outerAY - gridAY) * ty;
							}
							else
							{
								dst[i] = outerBX + (outerAX - outerBX) * (1f - tx) + (gridBX - outerBX) * (1f - ty);
								dst[i + 1] = outerBY + (outerAY - outerBY) * (1f - tx) + (gridBY - outerBY) * (1f - ty);
							}
						}
						else
						{
							// Reached only for a point classed as outside while 0<srcX<1 and
							// 0<srcY<1; its dst entries are left unwritten.
							UtDebug.error("error calc : %.4f , %.4f\t\t\t\t\t@@BDBoxGrid\n", srcX, srcY);
						}
					}
					else
					{
						// Beyond the band, the frame's affine map base + srcX*U + srcY*V is
						// applied directly.
						dst[i] = baseX + srcX * axisUX + srcY * axisVX;
						dst[i + 1] = baseY + srcX * axisUY + srcY * axisVY;
					}
				}
				else
				{
					// The cell is split along the diagonal from P(cx+1,cy) to P(cx,cy+1). Example:
					// col=row=2 and src (0.3,0.6) give cell (0,1) with fractions 0.6 and 0.2, so
					// weights 0.2, 0.6 and 0.2 go to P(0,1), P(1,1) and P(0,2).
					float fracX = gridX - (int)gridX;
					float fracY = gridY - (int)gridY;
					int index = 2 * ((int)gridX + (int)gridY * (col + 1));
					if (fracX + fracY < 1f)
					{
						dst[i] = ptSrc[index] * (1f - fracX - fracY) + ptSrc[index + 2] * fracX + ptSrc[index + 2 * (col + 1)] * fracY;
						dst[i + 1] = ptSrc[index + 1] * (1f - fracX - fracY) + ptSrc[index + 3] * fracX + ptSrc[index + 2 * (col + 1) + 1] * fracY;
					}
					else
					{
						dst[i] = ptSrc[index + 2 * (col + 1) + 2] * (fracX - 1f + fracY) + ptSrc[index + 2 * (col + 1)] * (1f - fracX) + ptSrc[index + 2] * (1f - fracY);
						dst[i + 1] = ptSrc[index + 2 * (col + 1) + 3] * (fracX - 1f + fracY) + ptSrc[index + 2 * (col + 1) + 1] * (1f - fracX) + ptSrc[index + 3] * (1f - fracY);
					}
				}
			}
		}

		/// <summary>
		/// Uses the same triangle interpolation as the inside path, but clamps coordinates to 0..1
		/// first, so it never extrapolates. Example: cols=4 and x=1 give cell 3 with fraction 1.
		/// </summary>
		public void InterpolateGridPoints(ModelContext mdc, IBaseContext _data, float[] src, float[] dst, int numPt, int ptOffset, int step)
		{
			BoxGridContext context = (BoxGridContext)_data;
			int cols = col;
			int rows = row;
			int end = numPt * step;
			float x;
			float y;
			for (int i = ptOffset; i < end; i += step)
			{
				x = src[i];
				y = src[i + 1];
				if (x < 0f)
				{
					x = 0f;
				}
				else if (x > 1f)
				{
					x = 1f;
				}
				if (y < 0f)
				{
					y = 0f;
				}
				else if (y > 1f)
				{
					y = 1f;
				}
				x *= cols;
				y *= rows;
				int cellX = (int)x;
				int cellY = (int)y;
				if (cellX > cols - 1)
				{
					cellX = cols - 1;
				}
				if (cellY > rows - 1)
				{
					cellY = rows - 1;
				}
				float fracX = x - cellX;
				float fracY = y - cellY;
				float[] points = context.transformedPoints != null ? context.transformedPoints : context.interpolatedPoints;
				int index = 2 * (cellX + cellY * (cols + 1));
				if (fracX + fracY < 1f)
				{
					dst[i] = points[index] * (1f - fracX - fracY) + points[index + 2] * fracX + points[index + 2 * (cols + 1)] * fracY;
					dst[i + 1] = points[index + 1] * (1f - fracX - fracY) + points[index + 3] * fracX + points[index + 2 * (cols + 1) + 1] * fracY;
				}
				else
				{
					dst[i] = points[index + 2 * (cols + 1) + 2] * (fracX - 1f + fracY) + points[index + 2 * (cols + 1)] * (1f - fracX) + points[index + 2] * (1f - fracY);
					dst[i + 1] = points[index + 2 * (cols + 1) + 3] * (fracX - 1f + fracY) + points[index + 2 * (cols + 1) + 1] * (1f - fracX) + points[index + 3] * (1f - fracY);
				}
			}
		}

		/// <summary>
		/// Must agree with the buffer sizes allocated in init.
		/// </summary>
		public int GetPointCount()
		{
			return (col + 1) * (row + 1);
		}

		public override int getType()
		{
			return 2;
		}

		internal class BoxGridContext : IBaseContext
		{
			internal float[] interpolatedPoints;

			internal float[] transformedPoints;

			/// <summary>
			/// setupTransform replaces this -2 with the looked-up target index.
			/// </summary>
			internal int tmpBaseDataIndex = -2;

			internal BoxGridContext(BoxGrid owner) : base(owner)
			{
			}
		}
	}
}
