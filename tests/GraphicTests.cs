/*
 * Loads real textures under a Core's GL context and checks how texture paths are looked up,
 * texture sizes, and disposal. It also checks how a Spritesheet maps cell indices inside its
 * animation window to sprite rectangles, and how Animation and SpriteAnimationComponent step
 * through frames over time. Sprite positions and sizes are in texture pixels, so with the 128x64
 * sheet split 4 by 2 every cell is 32 by 32.
 */
using System.IO;
using Engine.Rendering.Graphic;
using Engine.Scripting;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Engine.Tests;

/// <summary>
/// Uses the shipped 128x64 Assets/Textures/sheet.png and 64x32 Assets/Images/wide.png; a Core
/// gives each test its GL context.
/// </summary>
public class GraphicTests
{
    [Fact]
    public void TexturesLoadFromAssetFoldersAndFreeTheirHandleOnce()
    {
        using var core = Loop.NewCore();
        var sheet = new Texture2D("sheet.png");
        var wide = new Texture2D("ui/wide.png");

        Assert.Equal(("Assets/Textures/sheet.png", 128, 64), (sheet.FilePath, sheet.Width, sheet.Height));
        Assert.Equal(("Assets/Images/wide.png", 64, 32), (wide.FilePath, wide.Width, wide.Height));
        Assert.Equal(new Vector2(128, 64), new Sprite(sheet).Size);
        // GetSprite treats the texture as one-pixel cells in row order: index 2047 is the last
        // pixel at (63, 31), and 2048 is past the end.
        var pixel = wide.GetSprite(64 * 32 - 1)!;
        Assert.Equal((new Vector2(63, 31), Vector2.One), (pixel.Position, pixel.Size));
        Assert.Null(wide.GetSprite(64 * 32));
        Assert.Throws<FileNotFoundException>(() => new Texture2D("missing.png"));

        int freed = sheet.Handle;
        sheet.Dispose();
        // The second Dispose comes after a new texture is made, so it must not free a handle GL
        // may hand out again. Handle 0 after the first Dispose shows the texture is not freed
        // twice.
        var newer = new Texture2D("sheet.png");
        sheet.Dispose();
        Assert.False(GL.IsTexture(freed));
        Assert.Equal(0, sheet.Handle);
        Assert.True(GL.IsTexture(newer.Handle));
    }

    [Fact]
    public void SpritesheetCellsFollowTheAnimationWindow()
    {
        using var core = Loop.NewCore();
        // A window of 2 by 1 cells starting at column 2, row 1. Index 0 is at (64, 32) and index 1
        // at (96, 32); index 2, column 1, and row 0 all fall outside the window.
        var sheet = new Spritesheet(new Texture2D("sheet.png"), 4, 2, 2, 1, 2, 1);
        var cell = sheet.GetSpriteAt(0)!;

        Assert.Equal((32f, 32f), (sheet.CellSizeX, sheet.CellSizeY));
        Assert.Equal((new Vector2(64, 32), new Vector2(32, 32)), (cell.Position, cell.Size));
        Assert.Equal(new Vector2(96, 32), sheet.GetSpriteAt(1)!.Position);
        Assert.Equal(new Vector2(96, 32), sheet.GetSpriteAt(3, 1)!.Position);
        Assert.Null(sheet.GetSpriteAt(2));
        Assert.Null(sheet.GetSpriteAt(1, 1));
        Assert.Null(sheet.GetSpriteAt(2, 0));
        // Starting at column 3, the window's second cell would be column 4, past the sheet's 4
        // columns, so it gives null.
        Assert.Null(new Spritesheet(sheet.Texture, 4, 2, 3, 0, 2, 1).GetSpriteAt(1));
        Assert.True(sheet.IsInBounds(3, 1));
        Assert.False(sheet.IsInBounds(4, 0));
    }

    [Theory]
    [InlineData(true, new[] { 1, 2, 3, 0, 1 })]
    [InlineData(false, new[] { 1, 2, 3, 3, 3 })]
    public void AnimationAdvancesPerFrameTimeAndHoldsWhilePaused(bool loop, int[] frames)
    {
        using var core = Loop.NewCore();
        var animation = new Animation
        {
            Spritesheet = new Spritesheet(new Texture2D("sheet.png"), 4, 2, 0, 0, 2, 2) { IsAnimation = true },
            Loop = loop,
        };
        // Each 0.1 s update moves one frame through the 4 cells of the 2 by 2 window. With
        // looping, frame 3 wraps to 0; otherwise the last frame is held.
        for (int i = 0; i < 4; i++)
        {
            animation.Update(0.1f);
            Assert.Equal(frames[i], animation.CurrentFrame);
        }
        animation.Pause();
        animation.Update(0.1f);
        Assert.Equal(frames[3], animation.CurrentFrame);
        animation.Resume();
        animation.Update(0.1f);
        Assert.Equal(frames[4], animation.CurrentFrame);

        // A frame past the end maps to the last index, 3, and an animation with no spritesheet
        // gives -1.
        animation.CurrentFrame = 9;
        Assert.Equal(3, animation.GetCurrentIndex());
        Assert.Equal(-1, new Animation().GetCurrentIndex());
    }

    [Theory]
    [InlineData(1, 0.25f)]
    [InlineData(2, 0.125f)]
    public void SpriteAnimationComponentTakesTheCellOfTheCurrentFrame(float speed, float seconds)
    {
        using var core = Loop.NewCore();
        var component = new SpriteAnimationComponent
        {
            Spritesheet = new Spritesheet(new Texture2D("sheet.png"), 4, 2, 1, 1, 3, 1),
            Animation = new Animation { FrameTime = 0.1f },
            AnimationSpeed = speed,
        };
        // Time is scaled by AnimationSpeed: 0.25 s at speed 1 or 0.125 s at speed 2 both make 0.25
        // s, which is two 0.1 s frames. The cell is then window column 1 + 2 = 3, at (96, 32).
        component.Update(seconds);

        Assert.Equal((new Vector2(96, 32), new Vector2(32, 32)), (component.Position, component.Size));
    }
}
