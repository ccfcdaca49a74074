using System.Collections.Generic;
using UnityEngine;
using ZXing;
using ZXing.Common;
using ZXing.QrCode.Internal;

/// <summary>
/// QR codes for share links, drawn black on white into a texture (encoded by ZXing.Net, UTF-8,
/// a one-module quiet zone).
/// </summary>
public static class QrCode
{
    public static Texture2D Encoding(string text, int width = 256, int height = 256)
    {
        Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>
        {
            { EncodeHintType.CHARACTER_SET, "UTF-8" },
            { EncodeHintType.MARGIN, 1 },
            { EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.M }
        };
        BitMatrix matrix = new ZXing.QrCode.QRCodeWriter().encode(text ?? string.Empty, BarcodeFormat.QR_CODE, width, height, hints);
        Texture2D texture = new Texture2D(matrix.Width, matrix.Height, TextureFormat.RGBA32, false);
        Color32[] pixels = new Color32[matrix.Width * matrix.Height];
        Color32 black = new Color32(0, 0, 0, 255);
        Color32 white = new Color32(255, 255, 255, 255);
        for (int y = 0; y < matrix.Height; y++)
        {
            // Texture rows run bottom-up, the matrix's top-down.
            int row = (matrix.Height - 1 - y) * matrix.Width;
            for (int x = 0; x < matrix.Width; x++)
            {
                pixels[row + x] = matrix[x, y] ? black : white;
            }
        }
        texture.SetPixels32(pixels);
        texture.Apply();
        return texture;
    }
}
