/*
 * Holds a 2D affine matrix as six floats and applies it to point arrays packed as x,y pairs.
 * UpdateState sorts the coefficients into a bitmask of translate, scale and shear. TransformPoints
 * switches on that mask so it can leave out terms that are zero. Because of this, every path that
 * writes the coefficients calls UpdateState afterwards.
 */
using UnityEngine;

namespace live2d {
	/**
	 *	AffineTransform<br>
	 *	アフィン行列<br>
	 */
	internal class AffineTransform
	{
		//	行列の対角成分
		private float m00 = 1, m11 = 1;
		//	行列の非対角成分
		private float m10, m01;
		//	移動ベクトル
		private float m02, m12;

		/// <summary>
		/// Bitmask built from STATE_TRANSLATE, STATE_SCALE and STATE_SHEAR; its default of zero
		/// matches the identity coefficients of the parameterless constructor.
		/// </summary>
		private int		state;
		private int		mode;

		private const int MODE_UNKNOWN = -1;
		private const int MODE_IDENTITY = 0;
		private const int MODE_TRANSLATION = 1;

		private const int STATE_IDENTITY = 0;
		private const int STATE_TRANSLATE = 1;
		private const int STATE_SCALE = 2;
		private const int STATE_SHEAR = 4;

		
		internal AffineTransform() {}

		internal AffineTransform(float p_m00,float p_m10,float p_m01,float p_m11,float p_m02,float p_m12)
		{
			m00=p_m00;	m10=p_m10;	m01=p_m01;	m11=p_m11;
			m02=p_m02;	m12=p_m12;
			UpdateState();
		}


		/// <summary>
		/// Computes x' = m00*x + m01*y + m02 and y' = m10*x + m11*y + m12 for numPt pairs, leaving
		/// out the terms that the current state marks as zero.
		/// </summary>
		internal void TransformPoints(float[] src,float[] dst,int numPt){
			float	sx,shx,tx,shy,sy,ty;
			int	si=0,di=0;

			switch(state){
			default:
				return;
			case STATE_IDENTITY|STATE_TRANSLATE|STATE_SCALE|STATE_SHEAR:
				sx=m00;shx=m01;tx=m02;
				shy=m10;sy=m11;ty=m12;
				while((--numPt)>=0){
					float xa=src[si++];
					float ya=src[si++];
					dst[di++]=sx*xa+shx*ya+tx;
					dst[di++]=shy*xa+sy*ya+ty;
				}
				return ;
			case STATE_SCALE|STATE_SHEAR:
				sx=m00;shx=m01;
				shy=m10;sy=m11;
				while((--numPt)>=0){
					float xa=src[si++];
					float ya=src[si++];
					dst[di++]=sx*xa+shx*ya;
					dst[di++]=shy*xa+sy*ya;
				}
				return;
			// With shear but no scale, m00 and m11 are both zero, so x' depends only on the source
			// y and y' only on the source x.
			case STATE_TRANSLATE|STATE_SHEAR:
				shx=m01;tx=m02;
				shy=m10;ty=m12;
				while((--numPt)>=0){
					float xa=src[si++];
					dst[di++]=shx*src[si++]+tx;
					dst[di++]=shy*xa+ty;
				}
				return ;
			case STATE_SHEAR:
				shx=m01;shy=m10;
				while((--numPt)>=0){
					float xa=src[si++];
					dst[di++]=shx*src[si++];
					dst[di++]=shy*xa;
				}
				return;
			case STATE_SCALE|STATE_TRANSLATE:
				sx=m00;tx=m02;
				sy=m11;ty=m12;
				while((--numPt)>=0){
					dst[di++]=sx*src[si++]+tx;
					dst[di++]=sy*src[si++]+ty;
				}
				return;
			case STATE_SCALE:
				sx=m00;sy=m11;
				while((--numPt)>=0){
					dst[di++]=sx*src[si++];
					dst[di++]=sy*src[si++];
				}
				return;
			case STATE_TRANSLATE:
				tx=m02;ty=m12;
				while((--numPt)>=0){
					dst[di++]=src[si++]+tx;
					dst[di++]=src[si++]+ty;
				}
				return;
			case STATE_IDENTITY:
				// Identity copies the pairs unchanged and skips the copy when src and dst are the
				// same array.
				if(src!=dst || si!=di) System.Array.Copy(src,si,dst,di,numPt*2);
				return;
			}
		}


		internal void UpdateState()
		{
			// The comparisons are exact, so a diagonal entry of 1.0000001 already counts as scale.
			if(m01==0.0 && m10==0.0){
				if(m00==1.0 && m11==1.0){
					if(m02==0.0 && m12==0.0){
						state=STATE_IDENTITY;
						mode=MODE_IDENTITY;
					} else {
						state=STATE_TRANSLATE;
						mode=MODE_TRANSLATION;
					}
				} else {
					if(m02==0.0 && m12==0.0){
						state=STATE_SCALE;
						mode=MODE_UNKNOWN;
					} else {
						state=STATE_SCALE|STATE_TRANSLATE;
						mode=MODE_UNKNOWN;
					}
				}
			}else{
				if(m00==0.0 && m11==0.0){
					if(m02==0.0 && m12==0.0){
						state=STATE_SHEAR;
						mode=MODE_UNKNOWN;
					} else {
						state=STATE_SHEAR|STATE_TRANSLATE;
						mode=MODE_UNKNOWN;
					}
				} else {
					if(m02==0.0 && m12==0.0){
						state=STATE_SCALE|STATE_SHEAR;
						mode=MODE_UNKNOWN;
					} else {
						state=STATE_SHEAR|STATE_SCALE|STATE_TRANSLATE;
						mode=MODE_UNKNOWN;
					}
				}
			}
		}


		/// <summary>
		/// Blends each of the six coefficients linearly, writes them into dist and refreshes its
		/// state; value is not clamped. Example: m00 values of 1 and 3 with value 0.25 give 1.5.
		/// </summary>
		internal void Lerp(AffineTransform t1,AffineTransform t2,float value,AffineTransform dist)
		{
			float[] m1=new float[6]; float[] m2=new float[6];

			t1.GetParams(m1); t2.GetParams(m2);

			float[] m=new float[6];
			m[0]=m1[0]+(m2[0]-m1[0])*value;
			m[1]=m1[1]+(m2[1]-m1[1])*value;
			m[2]=m1[2]+(m2[2]-m1[2])*value;
			m[3]=m1[3]+(m2[3]-m1[3])*value;
			m[4]=m1[4]+(m2[4]-m1[4])*value;
			m[5]=m1[5]+(m2[5]-m1[5])*value;

			dist.m00=m[0]; dist.m10=m[1];
			dist.m01=m[2]; dist.m11=m[3];
			dist.m02=m[4]; dist.m12=m[5];
			dist.UpdateState();
		}


		/// <summary>
		/// p holds x scale, y scale, a shear factor, an angle in radians, then the x and y
		/// translation. Example: {1,1,0,0,5,6} gives a pure translation by (5,6).
		/// </summary>
		internal void SetFromParams(float[] p){
			float cos= (float)System.Math.Cos(p[3]);
			float sin= (float)System.Math.Sin(p[3]);
			m00=p[0]*cos; m10=p[0]*sin;
			m01=p[1]*(p[2]*cos-sin); m11=p[1]*(p[2]*sin+cos);
			m02=p[4]; m12=p[5];
			UpdateState();
		}


		/// <summary>
		/// Column order m00, m10, m01, m11, m02, m12, the same order Lerp reads; dist needs six
		/// slots.
		/// </summary>
		internal void GetParams(float[] dist){
			dist[0]=m00; dist[1]=m10;
			dist[2]=m01; dist[3]=m11;
			dist[4]=m02; dist[5]=m12;
		}

	}

}
