/*
 * Advances a clock scaled by AnimationSpeed. It turns the clock into a frame inside the
 * spritesheet's animation window using the attached Animation's FrameTime. It then copies that
 * cell's pixel position and size onto this component.
 */
using Engine.Scripting;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Engine.Rendering.Graphic;

public class SpriteAnimationComponent : Component
{
    public Spritesheet? Spritesheet { get; set; }
    public float CurrentAnimationTime { get; private set; } = 0;
    public float AnimationSpeed { get; set; } = 1;
    public Animation? Animation { get; set; }


    public override void Update(float deltaTime)
    {

        // The clock advances even while Animation is null.
        CurrentAnimationTime += deltaTime * AnimationSpeed;


        if (Animation != null)
        {

            int cols = Spritesheet.AnimationColumns;
            int rows = Spritesheet.AnimationRows;
            int totalFrames = cols * rows;
            // Example: a time of 0.35 with a FrameTime of 0.1 gives frame 3. In a 2 by 2 window,
            // that wraps to row 1, column 1.
            int currentFrameIndex = (int)(CurrentAnimationTime / Animation.FrameTime);
            int frameInAnimation = currentFrameIndex % totalFrames;

            int currentRow = frameInAnimation / cols;
            int currentCol = frameInAnimation % cols;
            
            

            
            // The window's start column and row are added back, because GetSpriteAt takes absolute
            // coordinates. It returns null outside the sheet, and then the previous position and
            // size are kept.
            Sprite sprite = Spritesheet.GetSpriteAt(currentCol + Spritesheet.ColumnStart, currentRow + Spritesheet.RowStart);
            if (sprite != null)
            {
                Position = sprite.Position;
                Size = sprite.Size;
            }
        }
        
    }
}
