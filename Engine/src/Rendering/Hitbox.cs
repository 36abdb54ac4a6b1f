/*
 * Shapes attached to a game object for collision tests. Each shape's centre is the parent's
 * position plus an offset, computed on every read, so it follows the object as it moves.
 */
using OpenTK;

namespace Engine.Rendering;

public abstract class Hitbox
{
    protected GameObject _parent = null!;

    /// <summary>
    /// A centre read before and after a resolve push reflects the move, because nothing is cached.
    /// </summary>
    public Vector2 Position => _parent.Position + Offset;
    public Vector2 Offset { get; set; } = Vector2.Zero;

    protected Hitbox(GameObject parent, Vector2 offset)
    {
        _parent = parent;
        Offset = offset;
    }
}

public class CircleHitbox : Hitbox
{
    public float Radius { get; set; }

    public CircleHitbox(GameObject parent, float radius, Vector2 offset = default) 
        : base(parent, offset)
    {
        Radius = radius;
    }
}

public class BoxHitbox : Hitbox
{
    /// <summary>
    /// Full width and height, centred on Position. Collision uses half of it on each side.
    /// </summary>
    public Vector2 Size { get; set; }

    public BoxHitbox(GameObject parent, Vector2 size, Vector2 offset = default) 
        : base(parent, offset)
    {
        Size = size;
    }
}
