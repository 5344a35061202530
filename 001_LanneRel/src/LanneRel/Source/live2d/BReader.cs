/*
 * Decodes model data from a stream. Fixed-width ints and floats are byte-reversed on little-endian
 * hosts before BitConverter reads them, and strings carry a UTF-8 length prefix. readObject
 * dispatches on a leading int type tag: it recurses for lists and hands itself to PivotManager and
 * Affine, so they read their own fields from the same stream position.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace live2d
{
	// 模型数据的读取（大端序）
	public class BReader
	{
		public const int TYPE_NULL = 0;
		public const int TYPE_STRING = 1;
		public const int TYPE_BASE_DATA_ID = 2;
		public const int TYPE_LIST = 3;
		public const int TYPE_FLOAT_ARRAY = 4;
		public const int TYPE_INT_ARRAY = 5;
		public const int TYPE_PIVOT_MANAGER = 6;
		public const int TYPE_AFFINE = 7;

		private BinaryReader reader;

		public BReader(Stream stream)
		{
			reader = new BinaryReader(stream, Encoding.UTF8);
		}

		public BReader(byte[] buffer) : this(new MemoryStream(buffer))
		{
		}

		/// <summary>
		/// Reverses the bytes on little-endian hosts so BitConverter sees them in native order. For
		/// example, bytes 00 00 00 01 become 01 00 00 00, and readInt returns 1.
		/// </summary>
		private byte[] ReadBig(int count)
		{
			byte[] b = reader.ReadBytes(count);
			if (System.BitConverter.IsLittleEndian)
			{
				System.Array.Reverse(b);
			}
			return b;
		}

		public int readInt()
		{
			return System.BitConverter.ToInt32(ReadBig(4), 0);
		}

		public float readFloat()
		{
			return System.BitConverter.ToSingle(ReadBig(4), 0);
		}

		public bool readBoolean()
		{
			// Any non-zero byte counts as true.
			return reader.ReadByte() != 0;
		}

		public string readUTF8String()
		{
			// The prefix is a byte count, not a character count, since it goes straight to
			// ReadBytes.
			int len = readInt();
			return Encoding.UTF8.GetString(reader.ReadBytes(len));
		}

		public object readObject()
		{
			// TYPE_NULL and any unrecognised tag both return null without reading further, so the
			// stream is left just after the tag.
			int type = readInt();
			switch (type)
			{
				case TYPE_STRING:
					return readUTF8String();
				case TYPE_BASE_DATA_ID:
					return BaseDataID.getID(readUTF8String());
				case TYPE_LIST:
				{
					// Each element is itself a tagged object, so lists can nest to any depth.
					int count = readInt();
					List<object> list = new List<object>(count);
					for (int i = 0; i < count; i++)
					{
						list.Add(readObject());
					}
					return list;
				}
				case TYPE_FLOAT_ARRAY:
				{
					// A length prefix comes first, then that many big-endian floats.
					float[] arr = new float[readInt()];
					for (int i = 0; i < arr.Length; i++)
					{
						arr[i] = readFloat();
					}
					return arr;
				}
				case TYPE_INT_ARRAY:
				{
					int[] arr = new int[readInt()];
					for (int i = 0; i < arr.Length; i++)
					{
						arr[i] = readInt();
					}
					return arr;
				}
				case TYPE_PIVOT_MANAGER:
				{
					PivotManager pm = new PivotManager();
					pm.readV2(this);
					return pm;
				}
				case TYPE_AFFINE:
				{
					Affine affine = new Affine();
					affine.readV2(this);
					return affine;
				}
				default:
					return null;
			}
		}
	}
}
