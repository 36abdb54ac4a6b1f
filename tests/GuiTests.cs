using System.Collections.Generic;
using System.Drawing;
using Engine.GUI;
using Engine.GUI.Objects;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Engine.Tests;

public class GuiTests
{
    /// <summary>
    /// Reads window pixels, measured from the top-left, off the frame last shown, which the back
    /// buffer still holds after the swap under Xvfb's Mesa.
    /// </summary>
    private static int[] Pixels(params (int X, int Y)[] points)
    {
        var colors = new List<int>();
        foreach (var (x, y) in points)
        {
            var rgba = new byte[4];
            GL.ReadPixels(x, 599 - y, 1, 1, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, rgba);
            colors.Add(Color.FromArgb(rgba[0], rgba[1], rgba[2]).ToArgb());
        }
        return colors.ToArray();
    }

    private static readonly int Red = Color.Red.ToArgb(), White = Color.White.ToArgb(), Blue = Color.Blue.ToArgb(), Black = Color.Black.ToArgb();

    [Fact]
    public void FramesDrawTheirRectangleUntilRemoved()
    {
        var red = new Frame("a", new Vector2(100, 100), new Vector2(200, 50)) { BorderColor = Color.Red };
        var white = new Frame("b", new Vector2(400, 300), new Vector2(20, 20)) { BorderColor = null };
        var blue = new Frame("c", new Vector2(600, 400), new Vector2(20, 20)) { BorderColor = Color.Blue };
        int[] shown = [], removed = [];
        Loop.Run(5, setup: core =>
        {
            UiSystem.Instance!.AddElement(red);
            UiSystem.Instance.AddElement(red);
            UiSystem.Instance.AddElement(white);
            core.Workspace.Add(blue);
        }, onUpdate: (n, _) =>
        {
            if (n == 2)
            {
                shown = Pixels((100, 100), (299, 149), (99, 100), (300, 100), (100, 150), (405, 305), (605, 405));
                UiSystem.Instance!.RemoveElement(red);
                UiSystem.Instance.RemoveElement(white);
                Core.Instance.Workspace.Remove(blue);
            }
            if (n == 4) removed = Pixels((100, 100), (405, 305), (605, 405));
        });

        Assert.Equal(new[] { Red, Red, Black, Black, Black, White, Blue }, shown);
        Assert.Equal(new[] { Black, Black, Black }, removed);
    }

    [Fact]
    public void HiddenFrameLeavesTheNextShownFrame()
    {
        var ui = new Frame("ui", new Vector2(100, 100), new Vector2(20, 20));
        var world = new Frame("world", new Vector2(200, 200), new Vector2(20, 20));
        int[] shown = [], hidden = [];
        Loop.Run(5, setup: core =>
        {
            UiSystem.Instance!.AddElement(ui);
            core.Workspace.Add(world);
        }, onUpdate: (n, _) =>
        {
            if (n == 2)
            {
                shown = Pixels((105, 105), (205, 205));
                ui.Visible = world.Visible = false;
            }
            if (n == 4) hidden = Pixels((105, 105), (205, 205));
        });
        UiSystem.Instance!.RemoveElement(ui);

        Assert.Equal(new[] { White, White }, shown);
        Assert.Equal(new[] { Black, Black }, hidden);
    }
}
