/*
 * Static helpers that convert between base64 image strings, textures and sprites, and strip double
 * quotes from text.
 */
using UnityEngine;

public class StringTransformer
{
    public static string ReplaceBarWithEmpty(string cadena)
    {
        // Removes every double-quote character, e.g. "abc" becomes abc.
        return cadena.Replace("\"","");
    }

    public static Texture2D StringToTexture(string img)
    {
        if (img == null) return null;

        // LoadImage replaces the size and format with those of the decoded image, so 80x80 is only
        // a starting value. Invalid base64 throws FormatException.
        Texture2D texture2D = new Texture2D(80, 80, TextureFormat.ETC2_RGBA8, false);
        byte[] arr = System.Convert.FromBase64String(img);
        texture2D.LoadImage(arr);

        return texture2D;
    }

    public static Sprite StringToSprite(string imgString)
    {
        Texture2D texture = StringToTexture(imgString);
        if (texture == null) return null;
        // The sprite covers the whole texture, with a centered pivot and 100 pixels per unit.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);

        return sprite;
    }

    /// <summary>
    /// Samples source bilinearly at each target pixel's normalized position, e.g. width 4 samples u
    /// = 0, 0.25, 0.5 and 0.75. Returns the result as base64 PNG, and source must be readable.
    /// </summary>
    public static string ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D texture2DTest = new Texture2D(targetWidth, targetHeight,source.format,false);


        for (int i = 0; i < texture2DTest.height; ++i)
        {
            for (int j = 0; j < texture2DTest.width; ++j)
            {
                Color newColor = source.GetPixelBilinear((float)j / texture2DTest.width, (float)i / texture2DTest.height);
                texture2DTest.SetPixel(j, i, newColor);
            }
        }
        texture2DTest.Apply();

        var bytes = texture2DTest.EncodeToPNG();
        return System.Convert.ToBase64String(bytes);
    }

    public static Sprite TextureToSprite(Texture2D texture)
    {
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
        return sprite;
    }
}
