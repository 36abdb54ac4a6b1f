/*
 * Base for per-object behaviour. GameObject calls Update on each component every update and Render
 * on the visible ones, and Visible starts false.
 */
using OpenTK;

namespace Engine.Scripting;

public abstract class Component
{
    public Vector2 Position { get; set; }
    public Vector2 Size { get; set; }
    public bool Visible { get; set; }

    public virtual void Update(float deltaTime) { }
    public virtual void Render() { }
}
