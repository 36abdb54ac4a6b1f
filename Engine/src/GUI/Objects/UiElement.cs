using OpenTK;
using Engine.Scripting;

namespace Engine.GUI.Objects
{
    /// <summary>
    /// Abstract class representing a UI element. Represents a base class for all UI elements.
    /// </summary>
    public abstract class UiElement : Component
    {
        // Render method to be implemented by derived classes
        public abstract void Render();

        // Update method to be implemented by derived classes
        public virtual void Update(float deltaTime) { }

        // Handle mouse clicks (optional to implement in derived classes)
        public virtual void OnClick() { }
    }
}
