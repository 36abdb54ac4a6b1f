/*
 * Accumulates scaled game time. With a TimeScale of 0.5, one second of updates adds 0.5.
 */
namespace Engine.Rendering;

public class World
{
    public float Gravity = 9.75f;
    public float TimeScale = 1.0f;
    public float Time { get; private set; } = 0.0f;

    internal void Update(float dt)
    {
        Time += dt * TimeScale;
    }
}
