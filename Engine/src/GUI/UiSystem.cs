/*
 * Keeps one shared list of UI elements and updates, then renders, each of them in the order they
 * were added. Initialize creates the single instance and ties it to a workspace. Core calls
 * Initialize from its constructor and then calls UpdateAndRender once per rendered frame.
 */
using System.Collections.Generic;
using Engine.GUI.Objects;
using Engine.Rendering;

namespace Engine.GUI;

public class UiSystem
{
    public static UiSystem? Instance { get; private set; } 
    private bool _uiInitialized = false;
    public Workspace? Workspace { get; private set; } = null;

    private readonly List<UiElement> _uiElements = new();

    private UiSystem()
    {
    }
    
    /// <summary>
    /// Only the first call creates the instance, so any later call, and the workspace it passes, is
    /// ignored.
    /// </summary>
    public static void Initialize(Workspace workspace)
    {
        if (Instance == null)
        {
            Instance = new UiSystem();
            Instance.Workspace = workspace;
        }
    }

    public void AddElement(UiElement element)
    {
        // An element already in the list is skipped, so each element is updated and rendered at
        // most once per frame.
        if (!_uiElements.Contains(element))
            _uiElements.Add(element);
    }
    public void RemoveElement(UiElement element)
    {
        _uiElements.Remove(element);
    }

    public void Update(float deltaTime)
    {
        // The list is enumerated directly, so adding or removing an element from inside an
        // element's Update or Render throws.
        foreach (var element in _uiElements)
        {
            element.Update(deltaTime);
        }
    }
    public void Render()
    {

        foreach (var element in _uiElements)
        {
            element.Render();
        }
        
    }
    
    public void UpdateAndRender(float deltaTime)
    {
        Update(deltaTime);
        Render();
    }
}
