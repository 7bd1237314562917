using UnityEngine;

namespace Pelnovan
{
    public enum GameMode
    {
        MainMenu,
        Ingame,
        Cinematic,
        PauseMenu,
        MapOverlay,
        Loading
    }

    /// <summary>
    /// Returns the handler to install after this one runs, or null to leave none.
    /// </summary>
    public delegate InteractionDelegate InteractionDelegate();
    
    /// <summary>
    /// A target found by the camera ray. LookAt and LookAway bracket its highlight, and
    /// InteractionRadious is the farthest hit distance it accepts.
    /// </summary>
    public interface IPelnovanInteractable
    {
        void Focused();
        void Interact();
        void LookAt();
        void LookAway();
        float InteractionRadious
        {
            get;
        }
    }
}
namespace SplineMesh
{
    /// <summary>
    /// Called with the sender and a description of the change.
    /// </summary>
    public delegate void ListChangeHandler<T>(object sender, ListChangedEventArgs<T> args);

    /// <summary>
    /// Represents a modification to a list.
    /// </summary>
    public enum ListChangeType
    {
        /// <summary>
        /// Add an item.
        /// </summary>
        Add,
        /// <summary>
        /// Insert an item.
        /// </summary>
        Insert,
        /// <summary>
        /// Remove an item.
        /// </summary>
        Remove,
        /// <summary>
        /// Clear the list.
        /// </summary>
        clear,
    }
}
