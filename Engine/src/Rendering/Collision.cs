/*
 * Tests whether two hitboxes overlap. Circle pairs compare squared distance with squared summed
 * radius. Box pairs compare the boxes' edges, treating Position as the centre. Mixed pairs clamp
 * the circle's centre to the box to find the box's nearest point.
 */
using OpenTK;

namespace Engine.Rendering;

public static class Collision
{
    /// <summary>
    /// Checks if two hitboxes intersect.
    /// </summary>
    public static bool Intersects(Hitbox a, Hitbox b)
    {
        
        // A null on either side counts as no overlap.
        if (a == null || b == null) return false;

        if (a is CircleHitbox c1 && b is CircleHitbox c2)
        {
            var dx = c1.Position - c2.Position;
            var r = c1.Radius + c2.Radius;
            // Squares avoid a square root, and the less-or-equal test makes touching shapes count
            // as overlapping.
            return dx.LengthSquared <= r * r;
        }

        if (a is BoxHitbox r1 && b is BoxHitbox r2)
        {
            // Size is the full width and height around the centre, so each side lies half the size
            // away.
            var a1 = r1.Position - r1.Size / 2;
            var a2 = r1.Position + r1.Size / 2;
            var b1 = r2.Position - r2.Size / 2;
            var b2 = r2.Position + r2.Size / 2;
            return a1.X <= b2.X && a2.X >= b1.X && a1.Y <= b2.Y && a2.Y >= b1.Y;
        }

        // Chooses which argument is the circle, so a box and a circle may be passed in either
        // order.
        var circle = a is CircleHitbox ? a : b;
        var box = a is BoxHitbox ? a : b;

        if (circle is CircleHitbox cb && box is BoxHitbox rb)
        {
           
            // Example: a circle at (10,0) against a 4 by 4 box at the origin clamps to (2,0), a
            // distance of 8.
            var closest = new Vector2(
                MathHelper.Clamp(cb.Position.X, rb.Position.X - rb.Size.X / 2, rb.Position.X + rb.Size.X / 2),
                MathHelper.Clamp(cb.Position.Y, rb.Position.Y - rb.Size.Y / 2, rb.Position.Y + rb.Size.Y / 2)
            );
            
            var dx = cb.Position - closest;
            return dx.LengthSquared <= cb.Radius * cb.Radius;
        }

        
        

        // Reached only for hitbox types other than the circle and the box.
        return false;
    }
}
