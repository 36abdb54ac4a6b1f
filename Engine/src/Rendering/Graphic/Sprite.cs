/*
 * A component holding a texture, a draw size and flip factors. Its Render returns at once when it
 * is disabled or has no texture.
 */
using Engine.Scripting;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Engine.Rendering.Graphic;

public class Sprite : Component
{
    public Texture2D? Texture { get; set; }
    public Vector2 Size { get; set; }
    public float FlipX { get; set; } = 1;
    public float FlipY { get; set; } = 1;
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Size defaults to the texture's pixel dimensions, so a 32 by 16 texture gives (32,16).
    /// </summary>
    public Sprite(Texture2D texture)
    {
        Texture = texture;
        Size = new Vector2(texture.Width, texture.Height);
    }

    public Sprite(Texture2D texture, Vector2 size)
    {
        Texture = texture;
        Size = size;
    }

    public override void Render()
    {
        if (!Enabled || Texture == null) return;
    }
}
