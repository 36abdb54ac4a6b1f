using OpenTK;
using System;
using Engine.Rendering;
using Engine.Scripting;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using StbImageSharp;
using OpenTK.Input;
using Engine.GUI;
using Engine.GUI.Objects;




namespace Engine;

/// <summary>
/// Single game window that owns the Workspace and drives update and render each frame; the
/// constructor publishes itself as Instance.
/// </summary>
public class Core : GameWindow
{
    public static Core Instance { get; private set; } = null!;
    public readonly int WindowWidth;
    public readonly int WindowHeight;
    public Workspace Workspace { get; private set; } = null!;
    private bool _initialized = false;

    public Core(int width, int height, string title) : base(width, height, GraphicsMode.Default, title)
    {
        Instance = this;
        WindowWidth = width;
        WindowHeight = height;

        // Workspace must exist before UiSystem.Initialize, which keeps the reference it is given.
        Workspace = new Workspace(width, height);
        UiSystem.Initialize(Workspace);

    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // One quad over the whole window, -1..1, that Frame draws inside its scissor rectangle,
        // followed by texture coordinates that put an image's first row at the top.
        GL.BindBuffer(BufferTarget.ArrayBuffer, GL.GenBuffer());
        GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(16 * sizeof(float)), new float[] { -1, -1, 1, -1, 1, 1, -1, 1, 0, 1, 1, 1, 1, 0, 0, 0 }, BufferUsageHint.StaticDraw);
        GL.EnableClientState(ArrayCap.VertexArray);
        GL.VertexPointer(2, VertexPointerType.Float, 0, 0);
        GL.EnableClientState(ArrayCap.TextureCoordArray);
        GL.TexCoordPointer(2, TexCoordPointerType.Float, 0, 8 * sizeof(float));
        _initialized = true;
        
    }

    protected override void OnUpdateFrame(FrameEventArgs e)
    {
        // Updates arriving before OnLoad are skipped so nothing runs ahead of window setup.
        if (!_initialized) return;

        // Input is polled first, so handlers and queries see this update's state.
        Input.Update();
        base.OnUpdateFrame(e);

        // A main camera among the objects is updated by Workspace.Update, so only once per update.
        if (Workspace?.MainCamera != null && !Workspace.GameObjects.Contains(Workspace.MainCamera))
        {
            Workspace.MainCamera.Update((float)e.Time);
        }
        Workspace?.Update((float)e.Time);



    }

    protected override void OnRenderFrame(FrameEventArgs e)
    {
        GL.Clear(ClearBufferMask.ColorBufferBit);
        base.OnRenderFrame(e);

        // UI is updated and rendered in the render pass, before camera and world, so objects
        // appear over it.
        UiSystem.Instance?.UpdateAndRender((float)e.Time);

        if (Workspace?.MainCamera != null)
        {
            Workspace.MainCamera.Render(); 
        }


        Workspace?.RenderWorld();
        SwapBuffers();
    }



    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
    }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);


    }
}
