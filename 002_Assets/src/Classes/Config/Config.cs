/*
 * Holds the story parser shared by the script handlers, the default font object and the
 * background's z depth.
 */
using UnityEngine;

namespace AVG
{
    // AVG全局设置：剧本解析器、默认字体、背景深度
    public static class Config
    {
        public static Parser Parser = new Parser();

        public static GameObject DefaultFont;

        public const float BG_Z = 0f;
    }
}
