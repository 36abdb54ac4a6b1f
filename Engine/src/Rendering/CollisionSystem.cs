using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;

namespace Engine.Rendering;

/// <summary>
/// Detects overlapping pairs among a snapshot of objects taken at each Update and pushes them
/// apart.
/// </summary>
public class CollisionSystem
{
    private readonly IEnumerable<GameObject> _objects;
    // Pairs that overlapped on the last Update, so enter and exit are raised only on changes.
    private HashSet<(GameObject, GameObject)> _contacts = new();

    public CollisionSystem(IEnumerable<GameObject> objects)
    {
        // The source is kept, so objects added to it afterwards are checked from the next Update.
        _objects = objects;
    }

    public void Update()
    {
        var objects = _objects.ToList();

        var collisions = new List<(GameObject a, GameObject b)>();
        // Each unordered pair is visited once; j starts past i so no pair repeats and no object
        // meets itself.
        for (int i = 0; i < objects.Count; i++)
        {
            var a = objects[i];
            if (a.Hitbox == null || !a.CanCollide) continue;

            for (int j = i + 1; j < objects.Count; j++)
            {
                var b = objects[j];
                if (b.Hitbox == null || !b.CanCollide) continue;

                if (!Collision.Intersects(a.Hitbox, b.Hitbox)) continue;
                collisions.Add((a, b));
            }
        }

        // Pairs are gathered before any resolution, so moving one pair cannot alter which pairs
        // were found this pass.
        foreach (var (a, b) in collisions)
        {
            // Enter is raised on the Update where the pair starts to overlap.
            if (!_contacts.Contains((a, b)))
            {
                a.OnCollisionEnter(b);
                b.OnCollisionEnter(a);
            }

            // A pair with a PassThrough side gets its callbacks but is not pushed apart.
            if (!a.PassThrough && !b.PassThrough) ResolveCollision(a, b);
        }

        // Exit is raised on the first Update where a pair that overlapped no longer does.
        foreach (var (a, b) in _contacts.Except(collisions))
        {
            a.OnCollisionExit(b);
            b.OnCollisionExit(a);
        }
        _contacts = collisions.ToHashSet();
    }

    private void ResolveCollision(GameObject a, GameObject b)
    {
        // Default: simple rect overlap resolution pushing the objects apart slightly
        var offset = Vector2.Zero;

        if (a.Hitbox is BoxHitbox ra && b.Hitbox is BoxHitbox rb)
        {
            
            var aMinX = ra.Position.X - ra.Size.X / 2;
            var aMaxX = ra.Position.X + ra.Size.X / 2;
            var bMinX = rb.Position.X - rb.Size.X / 2;
            var bMaxX = rb.Position.X + rb.Size.X / 2;

            var aMinY = ra.Position.Y - ra.Size.Y / 2;
            var aMaxY = ra.Position.Y + ra.Size.Y / 2;
            var bMinY = rb.Position.Y - rb.Size.Y / 2;
            var bMaxY = rb.Position.Y + rb.Size.Y / 2;
            float overlapX = Math.Min(aMaxX, bMaxX) - Math.Max(aMinX, bMinX);
            float overlapY = Math.Min(aMaxY, bMaxY) - Math.Max(aMinY, bMinY);

            // Pushes along the axis with the smaller overlap, each object moving half of it away
            // from the other.
            if (Math.Abs(overlapX) < Math.Abs(overlapY))
            {
                offset = new Vector2(ra.Position.X < rb.Position.X ? -overlapX : overlapX, 0);
                a.Position += offset * 0.5f;
                b.Position -= offset * 0.5f;
            }
            else
            {
                offset = new Vector2(0, ra.Position.Y < rb.Position.Y ? -overlapY : overlapY);
                a.Position += offset * 0.5f;
                b.Position -= offset * 0.5f;
            }
        }
        else if (a.Hitbox is CircleHitbox ca && b.Hitbox is CircleHitbox cb)
        {
            float distance = (ca.Position - cb.Position).Length;
            float overlap = ca.Radius + cb.Radius - distance;

            // At zero distance there is no direction to push along, so coincident circles are left
            // in place.
            if (distance > 0)
            {
                var dir = (ca.Position - cb.Position).Normalized();
                offset = dir * overlap;
                a.Position += offset * 0.5f;
                b.Position -= offset * 0.5f;
            }
        }
        else if (a.Hitbox is CircleHitbox circle && b.Hitbox is BoxHitbox box)
        {
            
            var min = box.Position - box.Size / 2;
            var max = box.Position + box.Size / 2;
            var closest = new Vector2(
                MathHelper.Clamp(circle.Position.X, min.X, max.X),
                MathHelper.Clamp(circle.Position.Y, min.Y, max.Y)
            );

            var diff = circle.Position - closest;
            var len = diff.Length;
            if (len > 0)
            {
                var dir = diff.Normalized();
                
                // Moves by half a unit along the separating direction regardless of how deep the
                // overlap is.
                a.Position += dir * 0.5f;
                b.Position -= dir * 0.5f;
            }
        }
        else if (a.Hitbox is BoxHitbox && b.Hitbox is CircleHitbox)
        {
            // A box before a circle is resolved as the circle-box pair.
            ResolveCollision(b, a);
        }
    }
}
