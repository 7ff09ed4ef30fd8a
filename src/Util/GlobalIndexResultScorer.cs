/*
 * score scales a hit's score to 0–10 relative to the top score, rounded to a whole number;
 * roundedUpScore rounds to two decimals.
 */
using System;

namespace GlobalIndex.Library.Util
{
    public static class GlobalIndexResultScorer
    {
        static int maxScoreScale = 10; //for normalization

        public static float score(float maxScore, float resultScore)
        {
            // For example, max 2.5 and hit 1.2 give 4.8, which rounds to 5.
            float normalizedScore = (maxScoreScale * resultScore) / maxScore;
            return (float)System.Math.Round(normalizedScore, 0);
        }

        public static float roundedUpScore(float resultScore)
        {
            return (float)System.Math.Round(resultScore, 2);
        }
    }
}
