namespace live2d {

	/// <summary>
	/// Contextが保持するPartの描画データを格納するためのクラス
	/// </summary>
	public class IContextData {
	}

}
