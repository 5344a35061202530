/*
 * Holds float degree and radian conversion constants and a helper that turns two 2D vectors into a
 * signed angle, by subtracting their Atan2 angles and wrapping the difference into range.
 */
using System;

namespace live2d
{
    public class UtMath
    {
        public const float DEG_TO_RAD_F = (float)(Math.PI / 180.0);
        public const float RAD_TO_DEG_F = (float)(180.0 / Math.PI);

        // v1 到 v2 的有向角 (弧度, -PI ~ PI)
        public static double getAngleNotAbs(float[] v1, float[] v2)
        {
            double a1 = Math.Atan2(v1[1], v1[0]);
            double a2 = Math.Atan2(v2[1], v2[0]);
            double diff = a2 - a1;
            // Example: v1 at 170° and v2 at -170° give a raw difference of -340°. Adding 2π yields
            // +20°, so the shorter turn is reported.
            while (diff < -Math.PI)
            {
                diff += 2 * Math.PI;
            }
            while (diff > Math.PI)
            {
                diff -= 2 * Math.PI;
            }
            return diff;
        }
    }
}
