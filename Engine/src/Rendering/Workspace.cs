/*
 * Owns the scene: a world clock, the game objects, a separate list of UI elements and a collision
 * system. Update advances the clock, UI elements and objects, then resolves collisions.
 * RenderWorld draws visible UI elements, then visible objects by layer. The first camera added
 * becomes the main camera.
 */
using System.Collections.Generic;
using System.Linq;
using Engine.GUI.Objects;
using Engine.Rendering.Graphic;
using Engine.Scripting;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Engine.Rendering;

public class Workspace
{
    public World World { get; private set; } = null!;
    public Camera? MainCamera { get; private set; }
    public List<GameObject> GameObjects { get; private set; } = new();
    public List<UiElement> UiElements { get; private set; } = new();

    public CollisionSystem CollisionSystem { get; private set; } = null!;

    public Workspace(int width, int height)
    {
        World = new World();
        // The system gets this list itself, not a copy, so objects added later are checked from
        // their next update.
        CollisionSystem = new CollisionSystem(GameObjects);
    }

    /// <summary>
    /// Collisions run last, so they test positions after this update's movement, and their pushes
    /// hold until the next update.
    /// </summary>
    public void Update(float deltaTime)
    {
        // Update world
        World.Update(deltaTime);
        foreach (var element in UiElements)
        {
            element.Update(deltaTime);
        }

        foreach (var gameObject in GameObjects)
        {
            gameObject.Update(deltaTime);
        }

        CollisionSystem.Update();

    }



    public void RenderWorld()
    {
        foreach (var element in UiElements)
        {
            if (element.Visible)
            {
                element.Render();
            }
        }
        // OrderBy is stable, so objects on the same layer draw in the order they were added.
        var sortedObjects = GameObjects.OrderBy(go => go.Layer).ToList();
        
        foreach (var gameObject in sortedObjects)
        {
            if (gameObject.Visible)
            {
                gameObject.Render();
            }
        }
    }

    public void Add(GameObject gameObject)
    {
        // Only the first camera added becomes main. Later cameras are just added to the list.
        if (gameObject is Camera camera && MainCamera == null)
        {
            MainCamera = camera;
        }
        GameObjects.Add(gameObject);
    }
    
    public void Add(UiElement uiElement)
    {
        UiElements.Add(uiElement);
    }

    /// <summary>
    /// Removing the main camera leaves no main camera; none of the other cameras is picked in its
    /// place.
    /// </summary>
    public void Remove(GameObject gameObject)
    {
        GameObjects.Remove(gameObject);
        if (MainCamera == gameObject)
        {
            MainCamera = null;
        }
    }

    public void Remove(UiElement uiElement)
    {
        UiElements.Remove(uiElement);
    }

    /// <summary>
    /// This does not add the camera to GameObjects. Core then updates it separately each update.
    /// </summary>
    public void SetMainCamera(Camera camera)
    {
        MainCamera = camera;
    }
}
