/*
 * Polls keyboard and mouse state once per update and keeps the previous poll, so it can spot
 * presses and releases. Update compares the two polls for every key and button. For each change it
 * calls the registered down or up handlers. The queries and the wheel delta all read the stored
 * polls, so they report the state from the last Update, not the live devices.
 */
using OpenTK;
using OpenTK.Input;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Engine;

public static class Input
{
    /// <summary>
    /// Both polls start from the same reading, so a key held at startup raises no down event on the
    /// first Update.
    /// </summary>
    private static KeyboardState _currentKeyboard = Keyboard.GetState();
    private static KeyboardState _previousKeyboard = Keyboard.GetState();
    private static readonly List<Action<Key>> _onKeyDownHandlers = new();
    private static readonly List<Action<Key>> _onKeyUpHandlers = new();
    private static MouseState _currentMouse = Mouse.GetState();
    private static MouseState _previousMouse = Mouse.GetState();
    private static readonly List<Action<MouseButton>> _onMouseDownHandlers = new();
    private static readonly List<Action<MouseButton>> _onMouseUpHandlers = new();

    /// <summary>
    /// Core calls this at the start of each OnUpdateFrame. Calling it twice in one update would
    /// make the previous poll equal the current one and drop that update's edges.
    /// </summary>
    public static void Update()
    {
        _previousKeyboard = _currentKeyboard;
        _currentKeyboard = Keyboard.GetState();

        // Trigger handlers based on edge detection; aliased names share a value, so each value is
        // visited once. Handlers run over a copy of their list, so one may unregister itself.
        foreach (var key in Enum.GetValues<Key>().Distinct())
        {
            if (_currentKeyboard.IsKeyDown(key) && !_previousKeyboard.IsKeyDown(key))
            {
                foreach (var handler in _onKeyDownHandlers.ToList()) handler(key);
            }
            if (!_currentKeyboard.IsKeyDown(key) && _previousKeyboard.IsKeyDown(key))
            {
                foreach (var handler in _onKeyUpHandlers.ToList()) handler(key);
            }
        }
        
        // The mouse gets the same two-poll scheme as the keyboard, so a button held across two
        // Updates raises its down handlers only on the first.
        _previousMouse = _currentMouse;
        _currentMouse = Mouse.GetState();
        foreach (var button in Enum.GetValues<MouseButton>())
        {
            var buttonDown = _currentMouse.IsButtonDown(button);
            var previousButtonDown = _previousMouse.IsButtonDown(button);
            if (buttonDown && !previousButtonDown) foreach (var handler in _onMouseDownHandlers.ToList()) handler(button);
            // A release needs the button down in the previous poll and up in the current one.
            if (_currentMouse.IsButtonUp(button) && previousButtonDown) foreach (var handler in _onMouseUpHandlers.ToList()) handler(button);
        }
        
        
    }

    // Key state queries
    public static bool IsKeyDown(Key key) => _currentKeyboard.IsKeyDown(key);
    public static bool IsKeyUp(Key key) => _currentKeyboard.IsKeyUp(key);

    // Event registration
    public static void RegisterOnKeyDown(Action<Key> handler) => _onKeyDownHandlers.Add(handler);
    /// <summary>
    /// Registering the same handler twice makes it run twice per event.
    /// </summary>
    public static void RegisterOnKeyUp(Action<Key> handler) => _onKeyUpHandlers.Add(handler);
    /// <summary>
    /// Remove drops only the first matching entry, so a handler registered twice still runs once
    /// after one call.
    /// </summary>
    public static void UnregisterOnKeyDown(Action<Key> handler) => _onKeyDownHandlers.Remove(handler);
    public static void UnregisterOnKeyUp(Action<Key> handler) => _onKeyUpHandlers.Remove(handler);
    
    public static bool IsMouseButtonDown(MouseButton button) => _currentMouse.IsButtonDown(button);
    public static bool IsMouseButtonUp(MouseButton button) => _currentMouse.IsButtonUp(button);
    
    /// <summary>
    /// Coordinates come from the last polled MouseState, not from window events.
    /// </summary>
    public static Vector2 MousePosition => new Vector2(_currentMouse.X, _currentMouse.Y);
    /// <summary>
    /// Gives the change between the last two polls, e.g. 2.0 then 3.5 gives 1.5. It reads 0 when
    /// the wheel did not move.
    /// </summary>
    public static float MouseWheelDelta => _currentMouse.WheelPrecise - _previousMouse.WheelPrecise;
    
    public static void RegisterOnMouseDown(Action<MouseButton> handler) => _onMouseDownHandlers.Add(handler);
    public static void RegisterOnMouseUp(Action<MouseButton> handler) => _onMouseUpHandlers.Add(handler);
    
    public static void UnregisterOnMouseDown(Action<MouseButton> handler) => _onMouseDownHandlers.Remove(handler);
    public static void UnregisterOnMouseUp(Action<MouseButton> handler) => _onMouseUpHandlers.Remove(handler);
}
