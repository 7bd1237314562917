using System;
using UnityEngine.InputSystem;

/// <summary>
/// The input actions of the game: one Gameplay map for walking, looking and the menu keys.
/// </summary>
public class PlayerControls : IDisposable
{
    public GameplayActions Gameplay { get; } = new GameplayActions();

    public void Dispose()
    {
        Gameplay.Disable();
    }

    public class GameplayActions
    {
        public InputAction Move { get; } = new InputAction("Move", InputActionType.Value);
        public InputAction Look { get; } = new InputAction("Look", InputActionType.Value, "<Mouse>/delta");
        public InputAction Sprint { get; } = new InputAction("Sprint", InputActionType.Button, "<Keyboard>/leftShift");
        public InputAction Escape { get; } = new InputAction("Escape", InputActionType.Button, "<Keyboard>/escape");
        public InputAction ToggleMap { get; } = new InputAction("ToggleMap", InputActionType.Button, "<Keyboard>/m");
        public InputAction Focus { get; } = new InputAction("Focus", InputActionType.Button, "<Keyboard>/e");
        public InputAction Interact { get; } = new InputAction("Interact", InputActionType.Button, "<Mouse>/leftButton");

        public GameplayActions()
        {
            Move.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
        }

        InputAction[] All()
        {
            return new[] { Move, Look, Sprint, Escape, ToggleMap, Focus, Interact };
        }

        public void Enable()
        {
            foreach (var action in All())
                action.Enable();
        }

        public void Disable()
        {
            foreach (var action in All())
                action.Disable();
        }
    }
}
