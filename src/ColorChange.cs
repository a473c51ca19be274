/*
 * String extension that parses a hex colour such as "#RRGGBB" or "RRGGBBAA" into a Unity Color.
 */
using UnityEngine;

public static class ColorChange {
    public static Color ToColor(this string color) {
        if (color.StartsWith("#", System.StringComparison.InvariantCulture))
            color = color.Substring(1);

        // Six digits get opaque alpha appended, so "#336699" parses as 0x336699FF with alpha 1.
        if (color.Length == 6)
            color += "FF";

        uint hex = System.Convert.ToUInt32(color, 16);
        float r = ((hex & 0xff000000) >> 24) / 255f;
        float g = ((hex & 0xff0000) >> 16) / 255f;
        float b = ((hex & 0xff00) >> 8) / 255f;
        float a = (hex & 0xff) / 255f;

        return new Color(r, g, b, a);
    }
}
