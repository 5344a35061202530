/*
 * Groups draw commands that share texture, color group, clipping, culling and color type into one
 * batch that owns its own dynamic mesh. GetCombineInstances copies each command's CombineInstance,
 * in list order, into a reused array of the type Mesh.CombineMeshes takes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace live2d
{
	internal class DrawCommandBatch
	{
		public Mesh mesh;
		public int textureNo;
		public int colorGroupNo;
		public int clippingProcess;
		public bool culling;
		public int colorType;
		public List<DrawCommand> commands;
		private CombineInstance[] combinesCache;

		public DrawCommandBatch()
		{
			mesh = new Mesh();
			// MarkDynamic tells Unity this mesh's buffers will be rewritten often.
			mesh.MarkDynamic();
			commands = new List<DrawCommand>();
			textureNo = -1;
			culling = false;
			colorType = 0;
			clippingProcess = 0;
		}

		public CombineInstance[] GetCombineInstances()
		{
			int count = commands.Count;
			int cachedCount = (combinesCache != null) ? combinesCache.Length : 0;
			// The array is reallocated only when the command count changes, for example from 3 to
			// 5. An equal count reuses and overwrites the old array, so callers holding an earlier
			// result see it change.
			if (count != cachedCount)
			{
				combinesCache = new CombineInstance[count];
			}
			for (int i = 0; i < count; i++)
			{
				// CombineInstance is a struct, so this copies the command's current value.
				combinesCache[i] = commands[i].combine;
			}
			return combinesCache;
		}

		public string DescribeBatch(int pIndent = 0)
		{
			string text = string.Format("DrawCommandBatch texture:{0} colorGroupNo:{1} culling:{2} colorType:{3} clip:{4} length:{5}", textureNo, colorGroupNo, culling, colorType, clippingProcess, commands.Count);
			for (int i = 0; i < commands.Count; i++)
			{
				text += "\n\t";
				// pIndent adds tabs after the fixed one so nested output lines up.
				for (int j = 0; j < pIndent; j++)
				{
					text += "\t";
				}
				text += commands[i].Describe();
			}
			return text;
		}
	}

}
