using UnityEngine;

/// <summary>
/// Turns loaded screenshots into sprites for UI images.
/// </summary>
public static class TextureExtensions
{
    /// <summary>
    /// A sprite over the whole texture, pivot in the centre.
    /// </summary>
    public static Sprite ToSprite(this Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
