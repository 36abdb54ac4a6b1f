/*
 * A game object that can follow a target by easing toward it each update. Core updates it directly
 * when it is the workspace's main camera and is not in the object list. Core also calls its
 * Render, which draws its visible components, before the world.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Engine.Rendering;

public class Camera : GameObject
{
    public float Zoom { get; set; } = 1.0f;
    public Vector2 ViewportSize { get; set; }
    public bool IsFollowingTarget { get; set; }
    public GameObject? TargetObject { get; set; }
    public float FollowSpeed { get; set; } = 10;

    public ViewportComponent? Viewport { get; private set; }


    public Camera(string name, Vector2 position, Vector2 size)
        : base(name, position, size)
    {
        ViewportSize = size;
        Layer = 0; // Cameras typically render first
    }
    
    /// <summary>
    /// Sets FollowSpeed to 5, replacing the default of 10 or any value set earlier.
    /// </summary>
    public Camera Follow(GameObject target)
    {
        TargetObject = target;
        IsFollowingTarget = true;
        FollowSpeed = 5f;
        return this;
    }
    
    public Camera SetZoom(float zoom)
    {
        Zoom = zoom;
        return this;
    }
    
    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        
        if (TargetObject != null && IsFollowingTarget)
        {
            // Moves a fraction FollowSpeed times deltaTime of the remaining distance each update.
            // At 5 and 1/60 s that is about 8.3 percent. A product above 1 overshoots the target.
            Position = Vector2.Lerp(Position, TargetObject.Position, FollowSpeed * deltaTime);
        }
    }

    public override void Render()
    {
        foreach (var component in Components)
        {
            if (component.Visible)
            {
                component.Render();
            }
        }
    }
}
