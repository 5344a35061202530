/*
 * Loads a newline-separated word list from Config/maskwork.txt and checks or masks text against it
 * by plain substring matching. Init must run first, since both checks iterate the static list.
 */
using System.Text.RegularExpressions;

public class MaskWordTool
{
    static string[] maskWords;
    public MaskWordTool()
    {
    }
    public static void Init()
    {
        string txt = Loader.GetText("Config/maskwork.txt");
        // Converting CRLF to LF first keeps a trailing \r out of the entries.
        maskWords = txt.Replace("\r\n", "\n").Split('\n');
    }

    // 是否有敏感词
    public static bool HaveMaskWord(string str)
    {
        foreach (var maskWord in maskWords)
        {
            if (!string.IsNullOrEmpty(maskWord) && str.Contains(maskWord))
            {
                Utils.LogWarning("maskword:" + maskWord);
                return true;
            }
        }
        return false;
    }

    // 替换敏感词
    public static string ReplaceMaskWord(string str)
    {
        string oldStr = str;
        foreach (var maskWord in maskWords)
        {
            string pattern = Regex.Replace(maskWord, @"\s", string.Empty);
            // Whitespace-only entries are skipped, but the entry is matched as written. Each match
            // becomes one asterisk per character, so "abc" becomes "***".
            if (!string.IsNullOrEmpty(pattern) && oldStr.Contains(maskWord))
            {
                {
                    string strStar = string.Empty;
                    int count = maskWord.Length;
                    for (int i = 0, size = count; i < size; i++)
                    {
                        strStar += "*";
                    }
                    oldStr = oldStr.Replace(maskWord, strStar);
                }
            }
        }

        return oldStr;
    }

}
