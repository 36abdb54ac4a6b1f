/*
 * Steps a frame counter through a spritesheet's animation window at a fixed time per frame. It
 * either loops or stops on the last frame. It runs only when the sheet is marked as an animation
 * and playback is not paused.
 */
using System;
using Engine.Rendering;
using Engine.Rendering.Graphic;
using OpenTK;

namespace Engine.Scripting;

public class Animation : Component
{
    public Spritesheet? Spritesheet { get; set; }
    public string AnimationName { get; set; } = null!;
    public int CurrentFrame { get; set; } = 0;
    public float FrameTimer { get; set; } = 0f;
    public float FrameTime { get; set; } = 0.1f;

    public bool Loop { get; set; } = true;
    private bool _paused;
    
    
    /// <summary>
    /// The frame count is the window's columns times rows, e.g. 4 by 2 gives 8. It is 0 without a
    /// sheet.
    /// </summary>
    public float TotalFrames =>
        Spritesheet != null
            ? Spritesheet.AnimationColumns * Spritesheet.AnimationRows
            : 0;



    public override void Update(float deltaTime)
    {
        // IsAnimation defaults to false, so the counter stays still until the sheet enables it.
        if (Spritesheet == null || !Spritesheet.IsAnimation || _paused) return;

        FrameTimer += deltaTime;
        // At most one frame advances per update, even when deltaTime spans several FrameTimes. The
        // leftover time carries into the next update.
        if (FrameTimer >= FrameTime)
        {
            FrameTimer -= FrameTime;
            NextFrame();
        }
    }

    private void NextFrame()
    {
        CurrentFrame++;
        // Without Loop, with 4 frames, the counter reaches 3 and then stays there.
        if (!Loop && CurrentFrame >= (int)TotalFrames - 1)
        {
            CurrentFrame = (int)TotalFrames - 1;
        }
        else if (Loop && CurrentFrame >= (int)TotalFrames)
        {
            CurrentFrame = 0;
        }
    }

    /// <summary>
    /// This only records the name when a sheet is set. It does not reset the frame or timer.
    /// </summary>
    public void Play(string name)
    {
        if (Spritesheet != null)
        {
            AnimationName = name;
        }
    }

    /// <summary>
    /// The partial time toward the next frame is discarded, so Resume starts a full FrameTime.
    /// </summary>
    public void Pause()
    {
        _paused = true;
        FrameTimer = 0f;
    }

    public void Resume()
    {
        _paused = false;
        FrameTimer = 0f;
    }

    /// <summary>
    /// Returns the current frame clamped to the last frame, or -1 when there are no frames.
    /// </summary>
    public int GetCurrentIndex()
    {
        if (TotalFrames <= 0) return -1;
        // Caps the index at the last frame, e.g. 5 with 4 frames gives 3.
        return (int)MathF.Min(CurrentFrame, TotalFrames - 1);
    }
}
