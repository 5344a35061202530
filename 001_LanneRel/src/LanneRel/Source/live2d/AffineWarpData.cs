/*
 * Stores keyframe affine transforms (origin, scale, rotation, reflection flags) and blends them
 * each frame by weights that a pivot manager derives from model parameters. The data comes from
 * readV2, or from InitializeAffines for an empty start. init creates an AffineDataContext for each
 * use of the data, and setupInterpolate fills that context's interpolatedAffine. setupTransform
 * then maps the blended origin and rotation through a parent base data when needTransform is true,
 * and transformPoints applies the result to interleaved x,y point arrays. The static scratch
 * arrays are shared by every instance, so their contents only hold meaning during a single call.
 */
using System.Collections.Generic;

namespace live2d
{
    internal class AffineWarpData : IBaseData
    {
        /// <summary>
        /// Turns the current parameter values into pivot indices and blend weights that select
        /// entries of affines.
        /// </summary>
        private PivotManager pivotManager;
        /// <summary>
        /// Keyframe transforms, one for each pivot combination; the indices that calcPivotIndices
        /// writes are positions in this list.
        /// </summary>
        private List<Affine> affines;

        /// <summary>
        /// Starts with no keyframes, so affines must be filled before setupInterpolate runs,
        /// because it indexes this list with pivot indices.
        /// </summary>
        internal void InitializeAffines()
        {
            this.pivotManager = new PivotManager();
            this.pivotManager.initDirect();
            this.affines = new List<Affine>();
        }

        /// <summary>
        /// setupTransform compares a parent's type against 1 when it picks the probe length.
        /// </summary>
        public override int getType()
        {
            return 1;
        }

        public override void readV2(BReader br)
        {
            // The reads must follow the stream layout: base fields, then the pivot manager, then
            // the affine list, then opacity.
            base.readV2(br);
            this.pivotManager = (PivotManager)br.readObject();
            // Any element that is not an Affine throws at the cast. A result that is not a
            // List<object> becomes null through "as" and fails at Count.
            List<object> list = br.readObject() as List<object>;
            this.affines = new List<Affine>(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                this.affines.Add((Affine)list[i]);
            }
            this.readV2_opacity(br);
        }

        public override IBaseContext init(live2d.ModelContext mdc)
        {
            // transformedAffine is only allocated when a parent transform is needed;
            // transformPoints checks it for null to choose which affine to apply.
            AffineDataContext context = new AffineDataContext(this);
            context.interpolatedAffine = new Affine();
            if (this.needTransform())
            {
                context.transformedAffine = new Affine();
            }
            return context;
        }

        public override void setupInterpolate(live2d.ModelContext mdc, IBaseContext _data)
        {
            AffineDataContext context = (AffineDataContext)_data;
            // If none of the pivot parameters changed, the method returns early and
            // interpolatedAffine keeps the value from the previous frame.
            if (!this.pivotManager.checkParamUpdated(mdc))
            {
                return;
            }
            // The shared flag is cleared first, because calcPivotValue only sets it when a
            // parameter lies outside its pivots; the flag is then passed to the context and to the
            // opacity interpolation.
            bool[] isFrontParam = tmp_ba_1;
            isFrontParam[0] = false;
            // len is the number of parameter dimensions that take part in the blend, so 2^len
            // keyframes are mixed.
            int len = this.pivotManager.calcPivotValue(mdc, isFrontParam);
            _data.setOutsideParam(isFrontParam[0]);
            this.interpolateOpacity(mdc, this.pivotManager, _data, isFrontParam);
            // These are temporary buffers owned by the model context; calcPivotIndices fills 2^len
            // indices and len weights.
            short[] indices = mdc.getTempPivotTableIndices();
            float[] weights = mdc.getTempT();
            this.pivotManager.calcPivotIndices(indices, weights, len);
            // With no blending dimension, the single selected keyframe is copied as it is.
            if (len <= 0)
            {
                Affine aff = this.affines[indices[0]];
                context.interpolatedAffine.copyFrom(aff);
            }
            else if (len == 1)
            {
                // Linear blend between two keyframes. For example, originX values of 10 and 20
                // with t = 0.25 give 10 + 10 * 0.25 = 12.5.
                Affine aff0 = this.affines[indices[0]];
                Affine aff1 = this.affines[indices[1]];
                float t = weights[0];
                context.interpolatedAffine.originX = aff0.originX + (aff1.originX - aff0.originX) * t;
                context.interpolatedAffine.originY = aff0.originY + (aff1.originY - aff0.originY) * t;
                context.interpolatedAffine.scaleX = aff0.scaleX + (aff1.scaleX - aff0.scaleX) * t;
                context.interpolatedAffine.scaleY = aff0.scaleY + (aff1.scaleY - aff0.scaleY) * t;
                context.interpolatedAffine.rotateDeg = aff0.rotateDeg + (aff1.rotateDeg - aff0.rotateDeg) * t;
            }
            else if (len == 2)
            {
                // Bilinear blend: s mixes the pairs (0,1) and (2,3), then t mixes those two
                // results. For example, originX values 0, 10, 20 and 30 with s = 0.5 and t = 0.5
                // give 5 and 25, then 15.
                Affine aff0 = this.affines[indices[0]];
                Affine aff1 = this.affines[indices[1]];
                Affine aff2 = this.affines[indices[2]];
                Affine aff3 = this.affines[indices[3]];
                float s = weights[0];
                float t = weights[1];
                float s00_s10;
                float s01_s11;
                s00_s10 = aff0.originX + (aff1.originX - aff0.originX) * s;
                s01_s11 = aff2.originX + (aff3.originX - aff2.originX) * s;
                context.interpolatedAffine.originX = s00_s10 + (s01_s11 - s00_s10) * t;
                s00_s10 = aff0.originY + (aff1.originY - aff0.originY) * s;
                s01_s11 = aff2.originY + (aff3.originY - aff2.originY) * s;
                context.interpolatedAffine.originY = s00_s10 + (s01_s11 - s00_s10) * t;
                s00_s10 = aff0.scaleX + (aff1.scaleX - aff0.scaleX) * s;
                s01_s11 = aff2.scaleX + (aff3.scaleX - aff2.scaleX) * s;
                context.interpolatedAffine.scaleX = s00_s10 + (s01_s11 - s00_s10) * t;
                s00_s10 = aff0.scaleY + (aff1.scaleY - aff0.scaleY) * s;
                s01_s11 = aff2.scaleY + (aff3.scaleY - aff2.scaleY) * s;
                context.interpolatedAffine.scaleY = s00_s10 + (s01_s11 - s00_s10) * t;
                s00_s10 = aff0.rotateDeg + (aff1.rotateDeg - aff0.rotateDeg) * s;
                s01_s11 = aff2.rotateDeg + (aff3.rotateDeg - aff2.rotateDeg) * s;
                context.interpolatedAffine.rotateDeg = s00_s10 + (s01_s11 - s00_s10) * t;
            }
            else if (len == 3)
            {
                // Trilinear blend: keyframes 0 to 3 and 4 to 7 each get the bilinear s,t blend,
                // and u mixes the two halves.
                Affine aff0 = this.affines[indices[0]];
                Affine aff1 = this.affines[indices[1]];
                Affine aff2 = this.affines[indices[2]];
                Affine aff3 = this.affines[indices[3]];
                Affine aff4 = this.affines[indices[4]];
                Affine aff5 = this.affines[indices[5]];
                Affine aff6 = this.affines[indices[6]];
                Affine aff7 = this.affines[indices[7]];
                float s = weights[0];
                float t = weights[1];
                float u = weights[2];
                float s00_10 = aff0.originX + (aff1.originX - aff0.originX) * s;
                float s01_11 = aff2.originX + (aff3.originX - aff2.originX) * s;
                float s10_a = aff4.originX + (aff5.originX - aff4.originX) * s;
                float s11_b = aff6.originX + (aff7.originX - aff6.originX) * s;
                context.interpolatedAffine.originX = (1 - u) * (s00_10 + (s01_11 - s00_10) * t) + u * (s10_a + (s11_b - s10_a) * t);
                s00_10 = aff0.originY + (aff1.originY - aff0.originY) * s;
                s01_11 = aff2.originY + (aff3.originY - aff2.originY) * s;
                s10_a = aff4.originY + (aff5.originY - aff4.originY) * s;
                s11_b = aff6.originY + (aff7.originY - aff6.originY) * s;
                context.interpolatedAffine.originY = (1 - u) * (s00_10 + (s01_11 - s00_10) * t) + u * (s10_a + (s11_b - s10_a) * t);
                s00_10 = aff0.scaleX + (aff1.scaleX - aff0.scaleX) * s;
                s01_11 = aff2.scaleX + (aff3.scaleX - aff2.scaleX) * s;
                s10_a = aff4.scaleX + (aff5.scaleX - aff4.scaleX) * s;
                s11_b = aff6.scaleX + (aff7.scaleX - aff6.scaleX) * s;
                context.interpolatedAffine.scaleX = (1 - u) * (s00_10 + (s01_11 - s00_10) * t) + u * (s10_a + (s11_b - s10_a) * t);
                s00_10 = aff0.scaleY + (aff1.scaleY - aff0.scaleY) * s;
                s01_11 = aff2.scaleY + (aff3.scaleY - aff2.scaleY) * s;
                s10_a = aff4.scaleY + (aff5.scaleY - aff4.scaleY) * s;
                s11_b = aff6.scaleY + (aff7.scaleY - aff6.scaleY) * s;
                context.interpolatedAffine.scaleY = (1 - u) * (s00_10 + (s01_11 - s00_10) * t) + u * (s10_a + (s11_b - s10_a) * t);
                s00_10 = aff0.rotateDeg + (aff1.rotateDeg - aff0.rotateDeg) * s;
                s01_11 = aff2.rotateDeg + (aff3.rotateDeg - aff2.rotateDeg) * s;
                s10_a = aff4.rotateDeg + (aff5.rotateDeg - aff4.rotateDeg) * s;
                s11_b = aff6.rotateDeg + (aff7.rotateDeg - aff6.rotateDeg) * s;
                context.interpolatedAffine.rotateDeg = (1 - u) * (s00_10 + (s01_11 - s00_10) * t) + u * (s10_a + (s11_b - s10_a) * t);
            }
            else if (len == 4)
            {
                // Four-dimensional blend: keyframes 0 to 7 and 8 to 15 each get the trilinear
                // s,t,u blend, and v mixes the two halves.
                Affine aff0 = this.affines[indices[0]];
                Affine aff1 = this.affines[indices[1]];
                Affine aff2 = this.affines[indices[2]];
                Affine aff3 = this.affines[indices[3]];
                Affine aff4 = this.affines[indices[4]];
                Affine aff5 = this.affines[indices[5]];
                Affine aff6 = this.affines[indices[6]];
                Affine aff7 = this.affines[indices[7]];
                Affine aff8 = this.affines[indices[8]];
                Affine aff9 = this.affines[indices[9]];
                Affine aff10 = this.affines[indices[10]];
                Affine aff11 = this.affines[indices[11]];
                Affine aff12 = this.affines[indices[12]];
                Affine aff13 = this.affines[indices[13]];
                Affine aff14 = this.affines[indices[14]];
                Affine aff15 = this.affines[indices[15]];
                float s = weights[0];
                float t = weights[1];
                float u = weights[2];
                float v = weights[3];
                float p0 = aff0.originX + (aff1.originX - aff0.originX) * s;
                float p1 = aff2.originX + (aff3.originX - aff2.originX) * s;
                float p2 = aff4.originX + (aff5.originX - aff4.originX) * s;
                float p3 = aff6.originX + (aff7.originX - aff6.originX) * s;
                float p4 = aff8.originX + (aff9.originX - aff8.originX) * s;
                float p5 = aff10.originX + (aff11.originX - aff10.originX) * s;
                float p6 = aff12.originX + (aff13.originX - aff12.originX) * s;
                float p7 = aff14.originX + (aff15.originX - aff14.originX) * s;
                context.interpolatedAffine.originX = (1 - v) * ((1 - u) * (p0 + (p1 - p0) * t) + u * (p2 + (p3 - p2) * t)) + v * ((1 - u) * (p4 + (p5 - p4) * t) + u * (p6 + (p7 - p6) * t));
                p0 = aff0.originY + (aff1.originY - aff0.originY) * s;
                p1 = aff2.originY + (aff3.originY - aff2.originY) * s;
                p2 = aff4.originY + (aff5.originY - aff4.originY) * s;
                p3 = aff6.originY + (aff7.originY - aff6.originY) * s;
                p4 = aff8.originY + (aff9.originY - aff8.originY) * s;
                p5 = aff10.originY + (aff11.originY - aff10.originY) * s;
                p6 = aff12.originY + (aff13.originY - aff12.originY) * s;
                p7 = aff14.originY + (aff15.originY - aff14.originY) * s;
                context.interpolatedAffine.originY = (1 - v) * ((1 - u) * (p0 + (p1 - p0) * t) + u * (p2 + (p3 - p2) * t)) + v * ((1 - u) * (p4 + (p5 - p4) * t) + u * (p6 + (p7 - p6) * t));
                p0 = aff0.scaleX + (aff1.scaleX - aff0.scaleX) * s;
                p1 = aff2.scaleX + (aff3.scaleX - aff2.scaleX) * s;
                p2 = aff4.scaleX + (aff5.scaleX - aff4.scaleX) * s;
                p3 = aff6.scaleX + (aff7.scaleX - aff6.scaleX) * s;
                p4 = aff8.scaleX + (aff9.scaleX - aff8.scaleX) * s;
                p5 = aff10.scaleX + (aff11.scaleX - aff10.scaleX) * s;
                p6 = aff12.scaleX + (aff13.scaleX - aff12.scaleX) * s;
                p7 = aff14.scaleX + (aff15.scaleX - aff14.scaleX) * s;
                context.interpolatedAffine.scaleX = (1 - v) * ((1 - u) * (p0 + (p1 - p0) * t) + u * (p2 + (p3 - p2) * t)) + v * ((1 - u) * (p4 + (p5 - p4) * t) + u * (p6 + (p7 - p6) * t));
                p0 = aff0.scaleY + (aff1.scaleY - aff0.scaleY) * s;
                p1 = aff2.scaleY + (aff3.scaleY - aff2.scaleY) * s;
                p2 = aff4.scaleY + (aff5.scaleY - aff4.scaleY) * s;
                p3 = aff6.scaleY + (aff7.scaleY - aff6.scaleY) * s;
                p4 = aff8.scaleY + (aff9.scaleY - aff8.scaleY) * s;
                p5 = aff10.scaleY + (aff11.scaleY - aff10.scaleY) * s;
                p6 = aff12.scaleY + (aff13.scaleY - aff12.scaleY) * s;
                p7 = aff14.scaleY + (aff15.scaleY - aff14.scaleY) * s;
                context.interpolatedAffine.scaleY = (1 - v) * ((1 - u) * (p0 + (p1 - p0) * t) + u * (p2 + (p3 - p2) * t)) + v * ((1 - u) * (p4 + (p5 - p4) * t) + u * (p6 + (p7 - p6) * t));
                p0 = aff0.rotateDeg + (aff1.rotateDeg - aff0.rotateDeg) * s;
                p1 = aff2.rotateDeg + (aff3.rotateDeg - aff2.rotateDeg) * s;
                p2 = aff4.rotateDeg + (aff5.rotateDeg - aff4.rotateDeg) * s;
                p3 = aff6.rotateDeg + (aff7.rotateDeg - aff6.rotateDeg) * s;
                p4 = aff8.rotateDeg + (aff9.rotateDeg - aff8.rotateDeg) * s;
                p5 = aff10.rotateDeg + (aff11.rotateDeg - aff10.rotateDeg) * s;
                p6 = aff12.rotateDeg + (aff13.rotateDeg - aff12.rotateDeg) * s;
                p7 = aff14.rotateDeg + (aff15.rotateDeg - aff14.rotateDeg) * s;
                context.interpolatedAffine.rotateDeg = (1 - v) * ((1 - u) * (p0 + (p1 - p0) * t) + u * (p2 + (p3 - p2) * t)) + v * ((1 - u) * (p4 + (p5 - p4) * t) + u * (p6 + (p7 - p6) * t));
            }
            else
            {
                // For five or more dimensions, each of the 2^len corners gets a weight that is the
                // product over every dimension: a 0 in bit i of the corner number takes (1 -
                // weights[i]), and a 1 takes weights[i]. For example, with len 5, corner 5 (binary
                // 00101) gets w0*(1-w1)*w2*(1-w3)*(1-w4). When every weight lies in 0..1, the
                // corner weights add up to 1.
                int pow = (int)System.Math.Pow(2.0, len);
                float[] dst = new float[pow];
                for (int count = 0; count < pow; count++)
                {
                    int mod = count;
                    float ret = 1.0f;
                    for (int i = 0; i < len; i++)
                    {
                        ret *= (0 == mod % 2 ? (1.0f - weights[i]) : weights[i]);
                        mod >>= 1;
                    }
                    dst[count] = ret;
                }
                // indices must hold pow entries here, which is one for every corner.
                Affine[] aff = new Affine[pow];
                for (int i = 0; i < pow; i++)
                {
                    aff[i] = this.affines[indices[i]];
                }
                // Each field is a weighted sum of the corner keyframes, which gives the same
                // result as the nested blends above.
                float originX = 0;
                float originY = 0;
                float scaleX = 0;
                float scaleY = 0;
                float rotateDeg = 0;
                for (int i = 0; i < pow; i++)
                {
                    originX += (dst[i] * aff[i].originX);
                    originY += (dst[i] * aff[i].originY);
                    scaleX += (dst[i] * aff[i].scaleX);
                    scaleY += (dst[i] * aff[i].scaleY);
                    rotateDeg += (dst[i] * aff[i].rotateDeg);
                }
                context.interpolatedAffine.originX = originX;
                context.interpolatedAffine.originY = originY;
                context.interpolatedAffine.scaleX = scaleX;
                context.interpolatedAffine.scaleY = scaleY;
                context.interpolatedAffine.rotateDeg = rotateDeg;
            }
            // The reflection flags are not blended; they are copied from the first selected
            // keyframe, indices[0].
            Affine baseAffine = (this.affines[indices[0]]);
            context.interpolatedAffine.reflectX = baseAffine.reflectX;
            context.interpolatedAffine.reflectY = baseAffine.reflectY;
        }

        public override void setupTransform(ModelContext mdc, IBaseContext _data)
        {
            AffineDataContext context = (AffineDataContext)_data;
            // The context starts as available, and each failure path below clears it.
            context.setAvailable(true);
            if (!this.needTransform())
            {
                // Without a parent, the total scale is the interpolated scaleX alone and the
                // opacity is the context's own.
                context.setTotalScale_notForClient(context.interpolatedAffine.scaleX);
                context.setTotalOpacity(context.getInterpolatedOpacity());
                return;
            }
            BaseDataID targetBaseDataID = this.getTargetBaseDataID();
            // -2 means the target has not been looked up yet; the lookup result is cached in the
            // context. A negative value after the lookup means the target was not found, so the
            // context becomes unavailable.
            if (context.tmpBaseDataIndex == -2)
            {
                context.tmpBaseDataIndex = mdc.getBaseDataIndex(targetBaseDataID);
            }
            if (context.tmpBaseDataIndex < 0)
            {
                context.setAvailable(false);
                return;
            }
            IBaseData bdata = mdc.getBaseData(context.tmpBaseDataIndex);
            if (bdata != null)
            {
                IBaseContext bdc = mdc.getBaseContext(context.tmpBaseDataIndex);
                // The blended origin is taken in the parent's input space. It is mapped below and
                // reused in place.
                float[] pt = tmp_fa_1_1;
                pt[0] = context.interpolatedAffine.originX;
                pt[1] = context.interpolatedAffine.originY;
                // This probe points along negative y. Its length is -10 when the parent's type is
                // 1, or type 2 with draw method 2.0, and -0.1 otherwise.
                float[] v2 = tmp_fa_1_2;
                v2[0] = 0;
                v2[1] = -0.1f;
                int type = bdc.getSrcPtr().getType();
                if (type == 1 || (type == 2 && mdc.isDrawMethodVersion_2_0()))
                {
                    v2[1] = -10f;
                }
                else
                {
                    v2[1] = -0.1f;
                }
                float[] v1 = tmp_fa_1_3;
                // getDirectionOnDst finds where the parent sends the probe direction. The angle
                // from v2 to v1, converted from radians to degrees, is subtracted from the
                // rotation, so the local rotation is kept relative to the parent's rotation.
                this.getDirectionOnDst(mdc, bdata, bdc, pt, v2, v1);
                float rotateDeg = (float)UtMath.getAngleNotAbs(v2, v1);
                // Maps the origin through the parent in place: one point, offset 0, stride 2.
                bdata.transformPoints(mdc, bdc, pt, pt, 1, 0, 2);
                context.transformedAffine.originX = pt[0];
                context.transformedAffine.originY = pt[1];
                context.transformedAffine.scaleX = context.interpolatedAffine.scaleX;
                context.transformedAffine.scaleY = context.interpolatedAffine.scaleY;
                context.transformedAffine.rotateDeg = context.interpolatedAffine.rotateDeg - rotateDeg * UtMath.RAD_TO_DEG_F;
                // Scale builds up along the parent chain, and only scaleX is used. For example, a
                // parent total of 2 with scaleX 0.5 gives 1.
                float ts = bdc.getTotalScale();
                context.setTotalScale_notForClient(ts * context.transformedAffine.scaleX);
                float to = bdc.getTotalOpacity();
                // Opacity multiplies in the same way: a parent at 0.5 and an interpolated 0.8 give
                // 0.4.
                context.setTotalOpacity(to * context.getInterpolatedOpacity());
                context.transformedAffine.reflectX = context.interpolatedAffine.reflectX;
                context.transformedAffine.reflectY = context.interpolatedAffine.reflectY;
                // The context is only available when its parent is available.
                context.setAvailable(bdc.isAvailable());
                return;
            }
            else
            {
                context.setAvailable(false);
                return;
            }
        }

        public override void transformPoints(live2d.ModelContext mdc, IBaseContext _data, float[] src, float[] dst, int numPoint, int pt_offset, int pt_step)
        {
            AffineDataContext context = (AffineDataContext)_data;
            // The parent-composed transform is preferred whenever one was allocated in init;
            // otherwise the blended local affine is used.
            Affine aff = context.transformedAffine != null ? context.transformedAffine : context.interpolatedAffine;
            float s1 = (float)System.Math.Sin((double)(UtMath.DEG_TO_RAD_F * aff.rotateDeg));
            float co1 = (float)System.Math.Cos((double)(UtMath.DEG_TO_RAD_F * aff.rotateDeg));
            // The context's total scale is applied evenly to both axes, so aff.scaleX and
            // aff.scaleY themselves are not read here.
            float totalScale = context.getTotalScale();
            float reflectX = aff.reflectX ? -1 : 1;
            float reflectY = aff.reflectY ? -1 : 1;
            // Builds a 2x2 rotation-and-scale matrix, and a reflection flag negates the x or y
            // column. For example, rotateDeg 90 with scale 1 gives xx=0, yx=-1, xy=1, yy=0, so
            // (1,0) maps to (0,1) plus the origin.
            float xx = co1 * totalScale * reflectX;
            float yx = -s1 * totalScale * reflectY;
            float xy = s1 * totalScale * reflectX;
            float yy = co1 * totalScale * reflectY;
            float tanX = aff.originX;
            float tanY = aff.originY;
            float px;
            float py;
            // Points are interleaved x,y pairs starting at pt_offset with stride pt_step; the loop
            // stops at numPoint * pt_step.
            int max = numPoint * pt_step;
            for (int i = pt_offset; i < max; i += pt_step)
            {
                // Both coordinates are read before any write, so src and dst can be the same
                // array.
                px = src[i + 0];
                py = src[i + 1];
                dst[i + 0] = xx * px + yx * py + tanX;
                dst[i + 1] = xy * px + yy * py + tanY;
            }
        }

        /// <summary>
        /// Estimates by finite difference how the target data bends the direction srcDir at
        /// srcOrigin, and writes the mapped displacement into retDir.
        /// </summary>
        private void getDirectionOnDst(live2d.ModelContext mdc, IBaseData targetData, IBaseContext targetContext, float[] srcOrigin, float[] srcDir, float[] retDir)
        {
            // The origin is copied into scratch first, so srcOrigin itself is not changed by the
            // in-place transform.
            float[] origin = tmp_fa_2_1; origin[0] = srcOrigin[0]; origin[1] = srcOrigin[1];
            targetData.transformPoints(mdc, targetContext, origin, origin, 1, 0, 2);
            float[] moved = tmp_fa_2_2;
            float[] probe = tmp_fa_2_3;
            // At most 10 attempts; the step shrinks tenfold after each one, from 1 down to 1e-9
            // times srcDir.
            int loop_count = 10;
            float hx = 1.0f;
            for (int i = 0; i < loop_count; ++i)
            {
                probe[0] = srcOrigin[0] + hx * srcDir[0];
                probe[1] = srcOrigin[1] + hx * srcDir[1];
                targetData.transformPoints(mdc, targetContext, probe, moved, 1, 0, 2);
                moved[0] -= origin[0];
                moved[1] -= origin[1];
                // A nonzero displacement means the forward probe moved, and that displacement is
                // the direction.
                if (moved[0] != 0 || moved[1] != 0)
                {
                    retDir[0] = moved[0];
                    retDir[1] = moved[1];
                    return;
                }
                // If the forward probe did not move, the backward probe is tried, and its
                // displacement is negated so the direction still follows srcDir.
                probe[0] = srcOrigin[0] - hx * srcDir[0];
                probe[1] = srcOrigin[1] - hx * srcDir[1];
                targetData.transformPoints(mdc, targetContext, probe, moved, 1, 0, 2);
                moved[0] -= origin[0];
                moved[1] -= origin[1];
                if (moved[0] != 0 || moved[1] != 0)
                {
                    moved[0] = -moved[0];
                    moved[1] = -moved[1];
                    retDir[0] = moved[0];
                    retDir[1] = moved[1];
                    return;
                }
                // If every attempt maps onto the origin, retDir keeps whatever values it already
                // held.
                hx *= 0.1f;
            }
        }

        /// <summary>
        /// Scratch buffers for setupTransform: the origin, the probe direction and the mapped
        /// direction. They are static, so every instance shares them.
        /// </summary>
        private static float[] tmp_fa_1_1 = new float[2];
        private static float[] tmp_fa_1_2 = new float[2];
        private static float[] tmp_fa_1_3 = new float[2];

        /// <summary>
        /// Separate scratch buffers for getDirectionOnDst, so that its work does not overwrite the
        /// buffers that setupTransform is still holding during the call.
        /// </summary>
        private static float[] tmp_fa_2_1 = new float[2];
        private static float[] tmp_fa_2_2 = new float[2];
        private static float[] tmp_fa_2_3 = new float[2];

        /// <summary>
        /// One-element flag buffer that setupInterpolate passes to calcPivotValue.
        /// </summary>
        private static bool[] tmp_ba_1 = new bool[1];
    }
}
