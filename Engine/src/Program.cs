/*
 * Creates an 800 by 600 window and adds one player object, placed at the origin, to its workspace.
 * It then runs the loop at 60 updates per second.
 */
using System.Runtime;
using Engine.Rendering;
using Engine.Scripting;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Engine;

class Program
{
    static void Main(string[] args)
    {
        var core = new Core(800, 600, "Test");
        
        

        var player = new GameObject("Player", new Vector2(23, 3), new Vector2(16, 16));
        player.Position = new Vector2(0, 0);

        core.Workspace.Add(player);

        core.Run(60.0);
    }
}
