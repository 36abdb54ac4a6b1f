/// <summary>
/// Entry point class for the template; holds only Main.
/// </summary>
class Program
{
    static void Main()
    {
        // Window size 800 by 600, titled with the template name.
        Engine.Core game = new Engine.Core(800, 600, "GameTemplate");
        game.Run(60.0); // Run game at 60 updates per second
    }
}
