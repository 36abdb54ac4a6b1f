/*
 * Draws GUI frames in a real window and reads the shown pixels back through Xlib to check what is
 * on screen. RunSteps runs the Core and calls each step only after a frame has been rendered since
 * the previous step, so each reading sees the changes made by the step before it. Frames go either
 * into the UiSystem or into the Workspace, and both kinds are checked to draw, hide and disappear
 * on removal.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing;
using Engine.GUI;
using Engine.GUI.Objects;
using Engine.Rendering.Graphic;
using OpenTK;
using Xunit;

namespace Engine.Tests;

public class GuiTests
{
    [DllImport("libX11")] private static extern IntPtr XOpenDisplay(IntPtr name);
    [DllImport("libX11")] private static extern IntPtr XGetImage(IntPtr display, IntPtr window, int x, int y, uint width, uint height, ulong planes, int format);
    [DllImport("libX11")] private static extern ulong XGetPixel(IntPtr image, int x, int y);
    [DllImport("libX11")] private static extern int XDestroyImage(IntPtr image);
    /// <summary>
    /// One X display connection, opened with the default display name, serves every pixel read.
    /// </summary>
    private static readonly IntPtr Display = XOpenDisplay(IntPtr.Zero);

    /// <summary>
    /// Reads pixels, measured from the window's top-left, off what the X server shows of the
    /// window, as 0xRRGGBB.
    /// </summary>
    private static int[] Pixels(params (int X, int Y)[] points)
    {
        // Format 2 is ZPixmap, so XGetPixel returns the packed pixel value. All planes are
        // requested, and the image is freed right after the reads.
        var image = XGetImage(Display, Core.Instance.WindowInfo.Handle, 0, 0, 800, 600, ulong.MaxValue, 2);
        var colors = points.Select(p => (int)XGetPixel(image, p.X, p.Y)).ToArray();
        XDestroyImage(image);
        return colors;
    }

    /// <summary>
    /// Runs a Core and calls each step at the first update after a frame has been shown since the
    /// step before; updates can follow each other with no render between them.
    /// </summary>
    private static void RunSteps(Action<Core> setup, params Action[] steps)
    {
        int renders = 0, step = 0;
        Loop.Run(30, setup: core =>
        {
            core.RenderFrame += (_, _) => renders++;
            setup(core);
        }, onUpdate: (_, _) =>
        {
            // Waits until a render has happened since the last step. The final assert fails if 30
            // updates did not leave room for every step.
            if (step == steps.Length || renders == 0) return;
            steps[step++]();
            renders = 0;
        });
        Assert.Equal(steps.Length, step);
    }

    /// <summary>
    /// Colours as 0xRRGGBB; Black is the empty window behind the frames.
    /// </summary>
    private const int Red = 0xFF0000, Green = 0x28C828, DarkBlue = 0x2828C8, White = 0xFFFFFF, Blue = 0x0000FF, Black = 0;

    [Fact]
    public void FramesDrawTheirRectangleUntilRemoved()
    {
        var red = new Frame("a", new Vector2(100, 100), new Vector2(200, 50)) { BorderColor = Color.Red };
        var white = new Frame("b", new Vector2(400, 300), new Vector2(20, 20)) { BorderColor = null };
        var blue = new Frame("c", new Vector2(600, 400), new Vector2(20, 20)) { BorderColor = Color.Blue };
        int[] shown = [], removed = [];
        RunSteps(core =>
        {
            UiSystem.Instance!.AddElement(red);
            // Added twice, yet one RemoveElement is enough to clear it from the screen.
            UiSystem.Instance.AddElement(red);
            UiSystem.Instance.AddElement(white);
            core.Workspace.Add(blue);
        }, () =>
        {
            // The 200 by 50 frame at (100, 100) covers x 100 to 299 and y 100 to 149, and the next
            // pixel beyond each edge must stay black.
            shown = Pixels((100, 100), (299, 149), (99, 100), (300, 100), (100, 150), (405, 305), (605, 405));
            UiSystem.Instance!.RemoveElement(red);
            UiSystem.Instance.RemoveElement(white);
            Core.Instance.Workspace.Remove(blue);
        }, () => removed = Pixels((100, 100), (405, 305), (605, 405)));

        // A frame with no border colour shows white at its inside point. The Workspace frame draws
        // its blue border like the UI frames do.
        Assert.Equal(new[] { Red, Red, Black, Black, Black, White, Blue }, shown);
        Assert.Equal(new[] { Black, Black, Black }, removed);
    }

    [Fact]
    public void ImageFrameShowsItsImageAndHiddenFramesLeaveTheNextShownFrame()
    {
        var ui = new Frame("ui", new Vector2(100, 100), new Vector2(20, 20));
        var world = new Frame("world", new Vector2(200, 200), new Vector2(20, 20));
        int[] shown = [], hidden = [];
        RunSteps(core =>
        {
            ui.BackgroundImage = new Texture2D("wide.png");
            UiSystem.Instance!.AddElement(ui);
            core.Workspace.Add(world);
        }, () =>
        {
            // The corners of the 20 by 20 image frame take the colours at the image's corners, and
            // pixels just outside stay black.
            shown = Pixels((100, 100), (119, 119), (99, 100), (120, 100), (205, 205));
            // The frames stay added, so the next reading shows that Visible alone stops them from
            // being drawn.
            ui.Visible = world.Visible = false;
        }, () => hidden = Pixels((105, 105), (205, 205)));
        UiSystem.Instance!.RemoveElement(ui);

        Assert.Equal(new[] { Green, DarkBlue, Black, Black, White }, shown);
        Assert.Equal(new[] { Black, Black }, hidden);
    }
}
