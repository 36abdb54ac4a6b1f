using OpenTK.Graphics.OpenGL;
using OpenTK;
using System.Drawing;
using Engine.Rendering.Graphic;
using Engine.Scripting;

namespace Engine.GUI.Objects
{
    /// <summary>
    /// Represents a blank frame object for GUI elements.
    /// </summary>
    public class Frame : UiElement
    {
        public Vector2 Position { get; set; }
        public Vector2 Size { get; set; }
        public Texture2D? BackgroundImage { get; set; }
        public Texture2D? BorderImage { get; set; }
        public string Name { get; set; } = "Frame";
        public int Layer { get; set; } = 1;
        public Color? BorderColor { get; set; } = Color.White;

        public Frame(string name, Vector2 position, Vector2 size)
        {
            Name = name;
            Visible = true;
            Position = position;
            Size = size;
        }

        public Frame(Texture2D backgroundImage, Vector2 position, Vector2 size)
            : this("Frame", position, size)
        {
            BackgroundImage = backgroundImage;
        }

        public override void Update(float deltaTime)
        {
        }

        /// <summary>
        /// Renders the Frame using OpenGL.
        /// </summary>
        public override void Render()
        {
            // A hidden frame leaves the scissor and color state untouched.
            if (!Visible) return;
            // Position and size are truncated to whole pixels, so fractional values shrink the
            // clip area toward the origin.
            Rectangle scissor = new Rectangle((int)Position.X, (int)Position.Y, (int)Size.X, (int)Size.Y);
            GL.Enable(EnableCap.ScissorTest);
            // GL's scissor origin is the window's bottom-left, while Position is measured from the
            // top, so Y is flipped. Example: window height 600, Y 100, height 50 gives a scissor Y
            // of 450.
            GL.Scissor(scissor.X, Core.Instance.WindowHeight - scissor.Y - scissor.Height, scissor.Width, scissor.Height);
            GL.ColorMask(true, true, true, true);
            if (BorderImage != null)
            {
                GL.Color3(Color.White);  // Reset color to white
                DrawImage(BorderImage, scissor);
            }
            else if (BackgroundImage != null)
            {
                GL.Color3(Color.White);  // Reset color to white
                DrawImage(BackgroundImage, scissor);
            }
            else
            {
                // A null BorderColor falls back to white, so a frame without textures always draws
                // a filled quad.
                GL.Color3(BorderColor ?? Color.White);  // Set the color for the quad
                GL.DrawArrays(PrimitiveType.Quads, 0, 4);  // Draw the quad
            }
            // Disabled again so the next clear covers the whole window.
            GL.Disable(EnableCap.ScissorTest);
        }

        /// <summary>
        /// Draws the image stretched over the frame's rectangle, which is the viewport for this
        /// draw only.
        /// </summary>
        private static void DrawImage(Texture2D image, Rectangle area)
        {
            GL.Viewport(area.X, Core.Instance.WindowHeight - area.Y - area.Height, area.Width, area.Height);
            GL.Enable(EnableCap.Texture2D);
            GL.BindTexture(TextureTarget.Texture2D, image.Handle);
            GL.DrawArrays(PrimitiveType.Quads, 0, 4);
            GL.BindTexture(TextureTarget.Texture2D, 0);
            GL.Disable(EnableCap.Texture2D);
            GL.Viewport(0, 0, Core.Instance.WindowWidth, Core.Instance.WindowHeight);
        }

    }
}
