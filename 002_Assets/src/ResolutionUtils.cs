/*
 * Converts between inches, centimetres and pixels using the screen's reported DPI, substituting 96
 * DPI when the DPI reads as zero.
 */
using UnityEngine;

public static class ResolutionUtils
{
    public const float InchToCm = 2.54f;
    public const float CmToInch = 0.3937f;
    private const float _defaultFallbackDpi = 96f;

    public static float GetPhysicalScaleFactor()
    {
        // Ratio to 96 DPI, so a 192 DPI screen gives 2, while an unreported DPI gives 1.
        return Screen.dpi > 0 ? Screen.dpi / _defaultFallbackDpi : 1f;
    }

    public static int InchToPixels(float inch)
    {
        return Mathf.RoundToInt(inch * SafeDpi());
    }

    public static int CmToPixels(float cm)
    {
        // For example, 2.54 cm times 0.3937 is about 1 inch, which is 96 pixels at the fallback
        // DPI.
        return InchToPixels(cm * CmToInch);
    }

    public static float PixelsToInch(int pixels)
    {
        return pixels / SafeDpi();
    }

    public static float PixelsToCm(int pixels)
    {
        return PixelsToInch(pixels) * InchToCm;
    }

    // Always returns valid dpi
    private static float SafeDpi()
    {
        return Screen.dpi > 0f ? Screen.dpi : _defaultFallbackDpi;
    }
}
