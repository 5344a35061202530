/*
 * Builds localization keys and detects Chinese text. A key is the CRC-32 of the text's UTF-8
 * bytes, written as eight lowercase hex digits and wrapped in #$ and $# markers. The CRC lookup
 * table is built lazily on first use and then reused.
 */
using System.Text;

/// <summary>
/// 多语言键: 中文原文的哈希, 形如 #$xxxxxxxx$#
/// </summary>
public class Localization
{
    public const string KeyBegin = "#$";
    public const string KeyEnd = "$#";

    private static uint[] _table;

    public static bool HasChinese(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        foreach (char c in text)
        {
            // Only the CJK Unified Ideographs block is checked, so text with only full-width
            // punctuation or extension-block characters returns false.
            if (c >= 0x4e00 && c <= 0x9fa5)
            {
                return true;
            }
        }
        return false;
    }

    public static string CalHashString(string text)
    {
        return KeyBegin + Crc32(Encoding.UTF8.GetBytes(text)).ToString("x8") + KeyEnd;
    }

    private static uint Crc32(byte[] bytes)
    {
        if (_table == null)
        {
            _table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    // Uses the reflected IEEE CRC-32 polynomial, so results match common CRC-32
                    // implementations.
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                _table[i] = c;
            }
        }
        // Starts at all ones and inverts at the end, as standard CRC-32 does.
        uint crc = 0xFFFFFFFFu;
        foreach (byte b in bytes)
        {
            crc = _table[(crc ^ b) & 0xFF] ^ (crc >> 8);
        }
        return crc ^ 0xFFFFFFFFu;
    }
}
