// Stand-in for UnityEngine.ScreenCapture: nothing is rendered, so the screenshot is an empty file at the path asked for.
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            string dir = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, new byte[0]);
        }
    }
}
