/*
 * Stateless helpers shared across the game. They test whether a string is all ASCII digits, turn
 * Unix seconds into a UTC DateTime, and shuffle an array in place.
 */
using System;

namespace Fentetix
{
    // Small shared helpers.
    public static class Common
    {
        public static bool IsDigitsOnly(string str)
        {
            // Null and empty input both return false.
            if (string.IsNullOrEmpty(str))
                return false;
            foreach (char c in str)
            {
                // Only '0' to '9' pass, so a sign, a decimal point, a space or a non-ASCII digit
                // makes the result false.
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }

        public static DateTime FromUnixTime(long unixTime)
        {
            // The seconds are added to the UTC Unix epoch, so negative input gives dates before
            // 1970.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime);
        }

        public static void Shuffle<T>(T[] array)
        {
            Random rng = new Random();
            for (int n = array.Length - 1; n > 0; n--)
            {
                // k is drawn from 0..n inclusive, which is a Fisher–Yates shuffle, so every
                // ordering is equally likely.
                int k = rng.Next(n + 1);
                T temp = array[n];
                array[n] = array[k];
                array[k] = temp;
            }
        }
    }
}
