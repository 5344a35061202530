/*
 * Holds color-conversion settings: a method type, two line levels and a 16-float matrix.
 * ColorConverter wraps one such data object, and its virtual clearCache does nothing here.
 */
namespace live2d {

	/// <summary>
	/// ColorConverter
	///
	/// Live2D設定ツールの右メニュー
	///  色変換で作成したデータを格納するためのクラス
	/// </summary>
	public class ColorConvertData {

		public ColorConvertMethod methodType;

		public float mainLineHigh		=1;
		public float mainLineLow		=0.5f;

		protected float[] matrix=new float[4*4];
		
		//------------------------------
		
		public void setMatrix(float[] m){
			// Arrays of any other length are ignored and the previous matrix stays. Values are
			// copied, so the caller's array stays separate.
			if(m.Length!=16) return ;
			for(int i=0;i<16;i++) matrix[i]=m[i];
		}
		
		public float[] getMatrix(){
			// Returns the stored array itself, so writes to it change this data.
			return matrix;
		}

		public override string ToString()
		{
			return base.ToString()+string.Format(" type:{0}",methodType.ToString());
		}
	}

	public class ColorConverter
	{
		public ColorConvertData data=new ColorConvertData();

		public virtual void clearCache()
		{

		}

		public override string ToString()
		{
			return base.ToString()+" data:"+data.ToString();
		}
	}
}
