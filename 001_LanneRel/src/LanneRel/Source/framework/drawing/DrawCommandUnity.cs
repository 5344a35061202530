/*
 * Holds one draw item: a CombineInstance with an identity transform, whose mesh SetMesh assigns.
 */
using UnityEngine;

namespace live2d
{
	internal class DrawCommand
	{
		public string name;
		public CombineInstance combine;
		public int opacity;
		public Color color;

		public Vector3[] vertices;
		public Color[] colors;

		public DrawCommand()
		{
			combine = default(CombineInstance);
			combine.transform = Matrix4x4.identity;
			color.a = 0f;
			opacity = -1;
		}

		public void SetMesh(Mesh p_mesh)
		{
			combine.mesh = p_mesh;
			// Unity's Mesh.vertices and Mesh.colors return copies, so editing these arrays leaves
			// the mesh unchanged.
			vertices = p_mesh.vertices;
			colors = p_mesh.colors;
		}

		public string Describe()
		{
			return string.Format("DrawCommand {0} opacity:{1} color{2}", name, opacity, color.ToString());
		}
	}

}
