/*
 * Turns a float into short display text: rounded up, printed whole below 10,000, otherwise divided
 * by a power of 1000 and given a k, M, G, T, P, E, Z or Y suffix. FormatCurrency puts a dollar
 * sign and space before that text.
 */
using System;
using UnityEngine;

public static class BigNumberExtentions
{
    public static string FormatBigNumber(this float number)
    {
        // Rounding up first means 0.2 shows as "1" and 9999.5 moves into the k tier.
        number = Mathf.Ceil(number);
        string result;
        if (number < 10000d) {
            result = String.Format("{0:n0}", number);
        } else if (number < 10000000d) {
            // Each tier keeps up to four digits before its suffix. For example, 1234567 / 1000 =
            // 1234.567 is shown as "1,235k", with the separator taken from the current culture.
            result = String.Format("{0:n0}k", number/1000d);
        } else if (number < 10000000000d) {
            result = String.Format("{0:n0}M", number/1000000d);
        } else if (number < 10000000000000d) {
            result = String.Format("{0:n0}G", number/1000000000d);
        } else if (number < 10000000000000000d) {
            result = String.Format("{0:n0}T", number/1000000000000d);
        } else if (number < 10000000000000000000d) {
            result = String.Format("{0:n0}P", number/1000000000000000d);
        } else if (number < 10000000000000000000000d) {
            result = String.Format("{0:n0}E", number/1000000000000000000d);
        } else if (number < 10000000000000000000000000d) {
            result = String.Format("{0:n0}Z", number/1000000000000000000000d);
        } else if (number < 10000000000000000000000000000d) {
            result = String.Format("{0:n0}Y", number/1000000000000000000000000d);
        } else {
            // Reached for 1e28 and above, positive infinity, and NaN, since every comparison with
            // NaN is false.
            result = "?????";
        }
        return result;
    }

    public static string FormatCurrency(this float number)
    {
        return string.Format("$ {0}", number.FormatBigNumber());
    }
}
