/*
 * Turns seconds into zero-padded clock strings at whole, tenth or hundredth precision, and turns
 * fractions into percentages. A negative time prints as a dash. Each field is truncated rather
 * than rounded, because the float AddZero casts to int.
 */
using UnityEngine;

namespace fenladex {
    public class NumberFormatter
    {
        const string timeSeconds = "{0}:{1}";
        const string timeFractions = "{0}:{1}:{2}";

        public static string FormatTimeHundreds(float seconds)
        {
            if (seconds < 0) return "-";
            // Minutes, seconds and hundredths are each truncated. For example, 125.678 gives
            // "02:05:67".
            return string.Format(timeFractions, AddZero(seconds / 60f), AddZero(seconds % 60f), AddZero(seconds % 1f * 100f));
        }

        public static string FormatTimeTens(float seconds, bool minutesOptional)
        {
            if (seconds < 0) return "-";
            // With minutesOptional and under a minute, the minutes field is dropped. For example,
            // 7.35 gives "07:3", with the tenths left unpadded.
            if (minutesOptional && seconds < 60f)
                return string.Format(timeSeconds, AddZero(seconds), (int)(seconds % 1f * 10f));
            return string.Format(timeFractions, AddZero(seconds / 60f), AddZero(seconds % 60f), (int)(seconds % 1f * 10f));
        }

        public static string FormatTime(int seconds)
        {
            if (seconds < 0) return "-";
            return string.Format(timeSeconds, AddZero(seconds / 60), AddZero(seconds % 60));
        }

        public static string AddZero(int value)
        {
            // Pads values below 10 to two digits and prints larger values unchanged, so 100
            // minutes appears as "100".
            if (value < 10)
                return "0" + value;
            return value.ToString();
        }

        static string AddZero(float value)
        {
            return AddZero((int)value);
        }

        public static string FormatPercent(double normalized)
        {
            // Truncates, so 0.999 shows as 99%.
            return string.Format("{0}%", (int)(normalized * 100));
        }
    }
}
