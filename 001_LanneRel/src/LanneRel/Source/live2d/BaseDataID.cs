/*
 * Interns string IDs: getID returns one shared BaseDataID per distinct string, kept in a static
 * table, so equal IDs are the same instance. DST_BASE_ID goes through that same table.
 */
using System.Collections.Generic;

namespace live2d
{
	public class BaseDataID
	{
		private static Dictionary<string, BaseDataID> idTable = new Dictionary<string, BaseDataID>();

		private string id;

		private BaseDataID(string id)
		{
			this.id = id;
		}

		public static BaseDataID getID(string id)
		{
			BaseDataID ret;
			// A null id throws here, since Dictionary rejects null keys.
			if (!idTable.TryGetValue(id, out ret))
			{
				ret = new BaseDataID(id);
				idTable[id] = ret;
			}
			return ret;
		}

		public static BaseDataID DST_BASE_ID()
		{
			return getID("DST_BASE");
		}

		public override string ToString()
		{
			return id;
		}
	}
}
