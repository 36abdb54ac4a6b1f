/*
 * Checks the collision pass of Workspace updates on small square bodies: how overlapping pairs are
 * separated, when enter and exit callbacks fire, how pass-through and non-colliding objects
 * behave, and the plain Collision.Intersects shape test. Each Body logs its callbacks to its own
 * list. The tests drive bodies either through one bare Workspace update or through a running Core
 * via Loop.Run. Enter records the other body's X at the moment of the call, so the logs also show
 * that callbacks fire before that pair is pushed apart.
 */
using System.Collections.Generic;
using Engine.Rendering;
using OpenTK;
using Xunit;

namespace Engine.Tests;

public class CollisionTests
{
    /// <summary>
    /// Test body, 10 by 10, that can collide. Its hitbox stays null until Box or Circle is called.
    /// Its callbacks cast the other object to Body, so every object it meets in these tests must be
    /// a Body.
    /// </summary>
    private class Body : GameObject
    {
        public readonly List<string> Calls = new();

        public Body(float x, float y) : base("Body", new Vector2(x, y), new Vector2(10, 10))
        {
            CanCollide = true;
        }

        public Body Box() { Hitbox = new BoxHitbox(this, new Vector2(10, 10)); return this; }
        public Body Circle() { Hitbox = new CircleHitbox(this, 5); return this; }
        public override void OnCollisionEnter(GameObject other) => Calls.Add("enter " + ((Body)other).Position.X);
        public override void OnCollisionExit(GameObject other) => Calls.Add("exit");
    }

    /// <summary>
    /// Runs one Workspace update over the bodies in the given order.
    /// </summary>
    private static void Update(params Body[] bodies)
    {
        // A fresh Workspace with no Core, so each call checks its bodies with a single 1/60 s
        // step.
        var workspace = new Workspace(800, 600);
        foreach (var body in bodies) workspace.Add(body);
        workspace.Update(1 / 60f);
    }

    [Fact]
    public void RunningCoreSeparatesOverlappingBoxesAndReportsEnterAndExitOnce()
    {
        var a = new Body(0, 0).Box();
        var b = new Body(5, 0).Box();
        var positions = new List<Vector2>();
        // UpdateFrame comes before the Workspace update, so at n = 3 three updates have run. After
        // the push the boxes share an edge at 7.5, which still counts as touching, so no second
        // enter fires until b is moved to 100.
        Loop.Run(5, setup: core =>
        {
            core.Workspace.Add(a);
            core.Workspace.Add(b);
        }, onUpdate: (n, _) =>
        {
            if (n != 3) return;
            positions.Add(a.Position);
            positions.Add(b.Position);
            b.Position = new Vector2(100, 0);
        });

        // Boxes 10 wide at 0 and 5 overlap by 5, and each moves half of that, 2.5, away from the
        // other.
        Assert.Equal(new[] { new Vector2(-2.5f, 0), new Vector2(7.5f, 0) }, positions);
        Assert.Equal(new[] { "enter 5", "exit" }, a.Calls);
        Assert.Equal(new[] { "enter 0", "exit" }, b.Calls);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PairsArePushedApartInEitherListOrder(bool reversed)
    {
        var left = new Body(0, 0).Box();
        var right = new Body(5, 0).Box();
        var top = new Body(100, 0).Box();
        var bottom = new Body(100, 6).Box();
        var circle = new Body(200, 0).Circle();
        var box = new Body(208, 0).Box();
        // Reversing the list order must give the same result, so the push cannot depend on which
        // object of a pair is checked first.
        if (reversed) Update(right, left, bottom, top, box, circle);
        else Update(left, right, top, bottom, circle, box);

        Assert.Equal((-2.5f, 7.5f), (left.Position.X, right.Position.X));
        // Bodies 10 tall that are 6 apart vertically overlap by 4, so each moves 2 along Y.
        Assert.Equal((-2f, 8f), (top.Position.Y, bottom.Position.Y));
        Assert.Equal((199.5f, 208.5f), (circle.Position.X, box.Position.X));
    }

    [Fact]
    public void CirclesArePushedApartAlongTheLineBetweenCentres()
    {
        var a = new Body(0, 0).Circle();
        var b = new Body(3, 4).Circle();
        Update(a, b);

        // Centres (0,0) and (3,4) are 5 apart while the radii sum to 10, so each circle moves 2.5
        // along the unit direction (0.6, 0.8), giving (-1.5, -2) and (4.5, 6).
        Assert.Equal((-1.5f, -2f), (a.Position.X, a.Position.Y));
        Assert.Equal((4.5f, 6f), (b.Position.X, b.Position.Y));
    }

    [Fact]
    public void PassThroughGetsCallbacksWithoutPushesWhileOthersAreLeftAlone()
    {
        var passing = new Body(0, 0).Box();
        var solid = new Body(5, 0).Box();
        passing.PassThrough = true;
        var ghost = new Body(100, 0).Box();
        var other = new Body(105, 0).Box();
        ghost.CanCollide = false;
        var shapeless = new Body(200, 0);
        var third = new Body(205, 0).Box();
        Update(solid, passing, ghost, other, shapeless, third);

        // PassThrough keeps both bodies in place, yet both still get enter. A body with CanCollide
        // false, or one without a hitbox, gives no callbacks and no push to the body overlapping
        // it.
        Assert.Equal((0f, 5f), (passing.Position.X, solid.Position.X));
        Assert.Equal(new[] { "enter 5" }, passing.Calls);
        Assert.Equal(new[] { "enter 0" }, solid.Calls);
        Assert.Equal((100f, 105f, 200f, 205f), (ghost.Position.X, other.Position.X, shapeless.Position.X, third.Position.X));
        Assert.Empty(ghost.Calls);
        Assert.Empty(other.Calls);
        Assert.Empty(third.Calls);
    }

    [Fact]
    public void ObjectAddedAfterAnUpdateIsCheckedInTheNext()
    {
        var workspace = new Workspace(800, 600);
        var a = new Body(0, 0).Box();
        var b = new Body(5, 0).Box();
        workspace.Add(a);
        workspace.Update(1 / 60f);
        workspace.Add(b);
        workspace.Update(1 / 60f);

        // The pair is first checked in the second update, and that one update alone separates it
        // fully to -2.5.
        Assert.Equal(new[] { "enter 5" }, a.Calls);
        Assert.Equal(-2.5f, a.Position.X);
    }

    [Fact]
    public void IntersectsCoversEveryShapePairAndTouchingEdges()
    {
        var circle = new Body(0, 0).Circle().Hitbox!;
        var touchingCircle = new Body(10, 0).Circle().Hitbox!;
        var farCircle = new Body(10.1f, 0).Circle().Hitbox!;
        var box = new Body(15, 0).Box().Hitbox!;
        var touchingBox = new Body(25, 0).Box().Hitbox!;
        var farBox = new Body(25.1f, 0).Box().Hitbox!;

        // Circles of radius 5 whose centres are exactly 10 apart touch and count as intersecting;
        // 0.1 further apart they do not.
        Assert.True(Collision.Intersects(circle, touchingCircle));
        Assert.False(Collision.Intersects(circle, farCircle));
        Assert.True(Collision.Intersects(box, touchingBox));
        Assert.False(Collision.Intersects(box, farBox));
        Assert.True(Collision.Intersects(touchingCircle, box));
        Assert.True(Collision.Intersects(box, touchingCircle));
        Assert.False(Collision.Intersects(circle, box));
        Assert.False(Collision.Intersects(box, circle));
        // A null hitbox on either side gives false rather than throwing.
        Assert.False(Collision.Intersects(circle, null!));
        Assert.False(Collision.Intersects(null!, box));
    }
}
