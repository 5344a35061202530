/*
 * On Start, sets the render queue of this object's single material; when the renderer has more
 * than one material it logs an error and changes nothing.
 */
using UnityEngine;

public class EffectRenderQueue : MonoBehaviour {

	public int RenderQueue = 3000;

	void Start ()
	{
		var renderer = GetComponent<Renderer>();
		if (renderer != null)
		{
			if (renderer.materials.Length > 1)
			{
				Utils.LogError("材质数量大于1!!!");
				return;
			}
			renderer.material.renderQueue = RenderQueue;
		}
	}
}
