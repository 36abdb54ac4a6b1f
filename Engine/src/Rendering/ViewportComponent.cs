/*
 * A component holding a viewport size and a zoom factor, with the zoom defaulting to 1.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Engine.Scripting;

namespace Engine.Rendering;

public class ViewportComponent : Component
{
    public Vector2 Size { get; set; }
    public float Zoom { get; set; } = 1.0f;
    
    public ViewportComponent(Vector2 size, float zoom = 1.0f)
    {
        Size = size;
        Zoom = zoom;
    }

    public override void Render()
    {
        
    }
}
