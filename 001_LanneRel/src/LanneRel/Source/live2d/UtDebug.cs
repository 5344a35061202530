/*
 * Formats a printf-like message with a regular expression and sends it to Unity's error log.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace live2d
{
    public class UtDebug
    {
        // printf 风格的格式 (%d %f %.4f %s) 输出为错误日志
        public static void error(string format, params object[] args)
        {
            int index = 0;
            string msg = Regex.Replace(format, @"%(\.(\d+))?([dfsx])", m =>
            {
                // Specifiers beyond the supplied arguments are left in the text unchanged.
                if (index >= args.Length)
                {
                    return m.Value;
                }
                object arg = args[index++];
                // Only %f with a precision gets fixed-point formatting, so %.4f with 3.14159
                // becomes 3.1416. %d, %s, %x and bare %f all print the invariant ToString of the
                // argument.
                if (m.Groups[3].Value == "f" && m.Groups[2].Success)
                {
                    return System.Convert.ToDouble(arg).ToString("F" + m.Groups[2].Value, CultureInfo.InvariantCulture);
                }
                return System.Convert.ToString(arg, CultureInfo.InvariantCulture);
            });
            UnityEngine.Debug.LogError(msg);
        }
    }
}
