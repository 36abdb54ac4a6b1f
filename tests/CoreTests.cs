/*
 * Runs a real Core window through Loop.Run to check its loop, input events, camera following,
 * world time, and the order of component updates and draws. Each test hooks the UpdateFrame
 * callback, which comes before the Workspace update. A value set at update n therefore takes
 * effect in that same update and is seen by the next callback. Input tests move the real X
 * keyboard and mouse with xdotool, with the steps spaced a few updates apart.
 */
using System.Collections.Generic;
using Engine.Rendering;
using Engine.Scripting;
using OpenTK;
using OpenTK.Input;
using Xunit;

namespace Engine.Tests;

public class CoreTests
{
    [Fact]
    public void CoreRunsItsLoopAndEndsWhenToldToExit()
    {
        int updates = 0;
        var core = Loop.Run(5, setup: c => Assert.Equal((800, 600, "Test"), (c.Width, c.Height, c.Title)),
            onUpdate: (_, _) => updates++);

        // Five updates give five callbacks, and after Run disposes the Core the window no longer
        // exists.
        Assert.Equal(5, updates);
        Assert.False(core.Exists);
    }

    [Fact]
    public void KeyboardAndMouseRaiseOneEventPerPress()
    {
        var downs = new List<Key>();
        var ups = new List<Key>();
        var mouse = new List<string>();
        var held = new List<bool>();
        int unregisteredCalls = 0, onceCalls = 0;
        System.Action<Key> unregistered = _ => unregisteredCalls++;
        System.Action<Key> once = null!;
        // once removes itself while its own key-down event is being raised, so the later Shift
        // press must not call it again. The handler that was added and then removed never fires.
        once = _ => { onceCalls++; Input.UnregisterOnKeyDown(once); };
        Input.RegisterOnKeyDown(unregistered);
        Input.UnregisterOnKeyDown(unregistered);
        Input.RegisterOnKeyDown(once);
        Input.RegisterOnKeyDown(downs.Add);
        Input.RegisterOnKeyUp(ups.Add);
        Input.RegisterOnMouseDown(b => mouse.Add("down " + b));
        Input.RegisterOnMouseUp(b => mouse.Add("up " + b));

        Loop.Run(18, onUpdate: (n, _) =>
        {
            switch (n)
            {
                case 2: Loop.Xdotool("keydown a"); break;
                // Read before the key-up is sent, while A is still held.
                case 5: held.Add(Input.IsKeyDown(Key.A)); Loop.Xdotool("keyup a"); break;
                case 7: Loop.Xdotool("keydown Shift_L"); break;
                case 9: Loop.Xdotool("keyup Shift_L"); break;
                case 11: Loop.Xdotool("mousemove 400 300 mousedown 1"); break;
                case 14: held.Add(Input.IsMouseButtonDown(MouseButton.Left)); Loop.Xdotool("mouseup 1"); break;
            }
        });

        Assert.Equal(new[] { Key.A, Key.ShiftLeft }, downs);
        Assert.Equal(new[] { Key.A, Key.ShiftLeft }, ups);
        Assert.Equal(new[] { "down Left", "up Left" }, mouse);
        Assert.Equal(new[] { true, true }, held);
        Assert.Equal((0, 1), (unregisteredCalls, onceCalls));
    }

    [Fact]
    public void MainCameraEasesTowardItsMovedTarget()
    {
        var target = new GameObject("Target", Vector2.Zero, new Vector2(16, 16));
        var camera = new Camera("Camera", Vector2.Zero, new Vector2(800, 600)).Follow(target);
        var seen = new List<(float X, double Time)>();
        var core = Loop.Run(6, setup: c =>
        {
            c.Workspace.Add(target);
            c.Workspace.Add(camera);
        }, onUpdate: (n, time) =>
        {
            // The target jumps to X 100 in update 1. Samples start at update 2, so every pair of
            // samples spans a full update of following.
            if (n == 1) target.Position = new Vector2(100, 0);
            if (n > 1) seen.Add((camera.Position.X, time));
        });

        // Each update covers FollowSpeed times its frame time of the gap, once.
        Assert.Same(camera, core.Workspace.MainCamera);
        for (int i = 1; i < seen.Count; i++)
        {
            var (x, time) = seen[i - 1];
            // The X seen at update n+1 comes from the Workspace update run with update n's frame
            // time, so the previous sample's time is used. For example, from 0 with a 1/60 s frame
            // the next X is 0 + 100 × 5/60 ≈ 8.333.
            Assert.Equal(x + (100 - x) * 5 * (float)time, seen[i].X, 3);
        }
    }

    [Fact]
    public void WorldTimeAdvancesOncePerUpdateByTimeScale()
    {
        double expected = 0;
        var core = Loop.Run(8, onUpdate: (n, time) =>
        {
            // Setting TimeScale to 0 at update 5 stops the clock before that update's Workspace
            // step, so only the frame times of updates 0 to 4 count.
            if (n == 5) Core.Instance.Workspace.World.TimeScale = 0;
            if (n < 5) expected += time;
        });

        Assert.Equal(expected, core.Workspace.World.Time, 3);
    }

    [Fact]
    public void VisibleObjectsUpdateComponentsInOrderAndDrawByLayer()
    {
        var log = new List<string>();
        var top = new GameObject("Top", Vector2.Zero, Vector2.One) { Visible = true, Layer = 2 };
        top.AddComponent(new Probe("a", log) { Visible = true });
        top.AddComponent(new Probe("b", log) { Visible = true });
        var bottom = new GameObject("Bottom", Vector2.Zero, Vector2.One) { Visible = true, Layer = 1 };
        bottom.AddComponent(new Probe("c", log) { Visible = true });

        Loop.Run(4, setup: c =>
        {
            c.Workspace.Add(top);
            c.Workspace.Add(bottom);
        }, onUpdate: (n, _) =>
        {
            // Clearing at update 2, before its Workspace update, leaves a log that starts with a
            // full update pass.
            if (n == 2) log.Clear();
        });

        Assert.Equal(new[] { "a update", "b update", "c update" }, log.GetRange(0, 3));
        // Draws go by ascending Layer, so the layer 1 object's component draws before both of the
        // layer 2 object's components, which keep their add order.
        Assert.Equal(new[] { "c render", "a render", "b render" }, log.FindAll(e => e.EndsWith("render")).GetRange(0, 3));
    }

    private class Probe(string name, List<string> log) : Component
    {
        /// <summary>
        /// Logs each call under its name, recording the order in which the engine calls components.
        /// </summary>
        public override void Update(float deltaTime) => log.Add(name + " update");
        public override void Render() => log.Add(name + " render");
    }
}
