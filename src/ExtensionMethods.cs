using System;
using System.Globalization;
using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// Returns a Vector without the y-value. y = 0
    /// </summary>
    /// <param name="v3">Origin vector.</param>
    public static Vector3 WithoutY(this Vector3 v3)
    {
        v3.y = 0;
        return v3;
    }

    /// <summary>
    /// Returns a Vector with the defined y-value.
    /// </summary>
    /// <param name="v3">Origin vector.</param>
    /// <param name="y">y-value for the new Vector.</param>
    public static Vector3 WithY(this Vector3 v3, float y)
    {
        v3.y = y;
        return v3;
    }

    /// <summary>
    /// Returns a normalized Vector with the defined vector lenght.
    /// </summary>
    /// <param name="v3">Origin vector.</param>
    /// <param name="lenght">The lenght factor of the new vector.</param>
    public static Vector3 NormalizeWithLenght(this Vector3 v3, float lenght = 1)
    {
        // A zero vector stays zero, so the result has length 0, not lenght.
        v3.Normalize();
        v3 = v3 * lenght;
        return v3;
    }
    
    /// <summary>
    /// Rotates a Vector on the Y-Axis by the defined value.
    /// </summary>
    /// <param name="v">Origin vector.</param>
    /// <param name="degrees">rotation angle.</param>
    public static Vector3 Rotate(this Vector3 v, float degrees)
    {
        // Positive degrees turn clockwise when seen from above, since Unity is left-handed.
        return Quaternion.Euler(0, degrees, 0) * v;
    }

    /// <summary>
    /// The one format that dates are written in and read back from.
    /// </summary>
    private const string dateFormat = "yyyy-MM-dd HH:mm:ss";

    /// <summary>
    /// Reads a date written by DateTimeToString; a string that doesn't parse gives back the origin date.
    /// </summary>
    /// <param name="dateTime">Origin date.</param>
    /// <param name="s">The written date.</param>
    public static DateTime StringToDateTime(this DateTime dateTime, string s)
    {
        return DateTime.TryParseExact(s, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result) ? result : dateTime;
    }

    /// <summary>
    /// Writes the date in the format that StringToDateTime reads.
    /// </summary>
    /// <param name="s">Origin string, replaced by the written date.</param>
    /// <param name="dateTime">The date to write.</param>
    public static string DateTimeToString(this string s, DateTime dateTime)
    {
        return dateTime.ToString(dateFormat, CultureInfo.InvariantCulture);
    }
}
