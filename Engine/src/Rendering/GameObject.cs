/*
 * A named, positioned object that owns an ordered list of components. Workspace drives it: Update
 * runs every component, and Render draws the visible ones. CollisionSystem reads Hitbox,
 * CanCollide and PassThrough, and calls the two collision callbacks when a pair starts or stops
 * overlapping.
 */
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Engine.Scripting;
using Engine.GUI.Objects;

namespace Engine.Rendering;

public class GameObject
{
    public string Name { get; set; }
    public Vector2 Position { get; set; }
    public Vector2 Size { get; set; }
    /// <summary>
    /// Visible and CanCollide default to false. An object is not drawn until Visible is set, and it
    /// is skipped by collision checks until CanCollide is set.
    /// </summary>
    public bool Visible { get; set; }
    public List<Component> Components { get; private set; } = new List<Component>();
    public bool CanCollide { get; set; }
    public bool PassThrough { get; set; }
    /// <summary>
    /// Workspace draws objects in ascending Layer order.
    /// </summary>
    public int Layer { get; set; } // For render ordering

    /// <summary>
    /// A null hitbox makes CollisionSystem skip this object.
    /// </summary>
    public Hitbox? Hitbox { get; set; }

    public GameObject(string name, Vector2 position, Vector2 size)
    {
        Name = name;
        Position = position;
        Size = size;
        
    }

    public virtual void Update(float deltaTime)
    {
        foreach (var component in Components)
        {
            component.Update(deltaTime);
        }
    }

    /// <summary>
    /// Component.Visible also defaults to false, so a component is drawn only once it is turned on.
    /// </summary>
    public virtual void Render()
    {
        foreach (var component in Components)
        {
            if (component.Visible)
            {
                component.Render();
            }
        }
    }

    /// <summary>
    /// Duplicates are not checked, so the same component added twice runs twice.
    /// </summary>
    public void AddComponent<T>(T component) where T : Component
    {
        Components.Add(component);
    }

    public void RemoveComponent<T>(T component) where T : Component
    {
        Components.Remove(component);
    }

    /// <summary>
    /// Both sides of a pair receive Enter on the first Update that overlaps, and Exit on the first
    /// Update that no longer does.
    /// </summary>
    public virtual void OnCollisionEnter(GameObject other) { }
    public virtual void OnCollisionExit(GameObject other) { }
}
