/*
 * Declares interaction data types. Each is a ScriptableObject class that implements IInteraction3
 * and carries only serialized fields with inspector defaults. There is also a serializable holder
 * for one IInteraction3, and an Interactions component that lists action assets. None of these
 * types has methods of its own beyond the holder's constructor, so these classes only hold and
 * expose data.
 */
using UnityEngine;
using System;

namespace Pelnovan.Behaviors {
    [Serializable]
    public class InteractionHolder {
        public IInteraction3 Action;

        /// <summary>
        /// Stores the given reference as it is, with no null check, so a holder can wrap null.
        /// </summary>
        public InteractionHolder(IInteraction3 action) {
            Action = action;
        }
    }

    public class PlaySound : ScriptableObject, IInteraction3 {
        public AudioSource s;
        public AudioClip p;
    }

    public class Fade : ScriptableObject, IInteraction3 {
        public Color FadeColor;
        public float FadePercentage;
        public float fadeDuration;
    }

    public class FadeIn : ScriptableObject, IInteraction3 {
        public AudioSource audioSource; // Reference to the target Audio Source component
        public float fadeInDuration = 1.0f; // Duration of the fade-in effect (in seconds)
        public float targetVolume2 = 1.0f; // Target volume after the fade-in effect
    }

    public class FadeOut : ScriptableObject, IInteraction3 {
        public AudioSource audioSource; // Reference to the target Audio Source component
        public float targetVolume2 = 0.0f; // Target volume after the fade-out effect
        public float fadeOutDuration = 1.0f; // Duration of the fade-out effect (in seconds)
    }

    public class ActiveInactive : ScriptableObject, IInteraction3 {
        public GameObject GameObjectToToggle;
        public bool SetTo;
    }

    public class HasItem : ScriptableObject, IInteraction3 {
        // if no item in inventory
        [Multiline]
        public string[] checkFailureMessages;
        public bool ShowHasMoreIndicator = true;
        public string hasItem = "";
    }

    public class HasLevel : ScriptableObject, IInteraction3 {
        [Multiline]
        public string[] checkFailureMessages;
        public bool ShowHasMoreIndicator = true;
        public string hasLevel = "";
    }

    public class ObjectDispenser : ScriptableObject, IInteraction3 {
        public string itemToDispense;
        public bool deactivateAfterDispensing;
        public int itemsAvailable = 1;
        public string message = "";
    }

    public class RemoveItem : ScriptableObject, IInteraction3 {
        public string ItemToRemove;
    }

    public class ShowMessage : ScriptableObject, IInteraction3 {
        [Multiline]
        public string[] message;
        public bool AlwaysShowHasMoreIndicator;
        public bool TimedHide = false;
        public bool ShowHasMoreIndicator = true;
        public string SpeakerName = "";
        public float time = 1.0f;
        public bool OneShot = true;
    }

    public class StopSound : ScriptableObject, IInteraction3 {
        public GameObject audioSourceObject; // Reference to the target Audio Source component
        /// <summary>
        /// This field is private and not marked [SerializeField], so Unity never saves it or shows
        /// it in the Inspector, and it starts null on every loaded instance.
        /// </summary>
        private AudioSource audioSource;
        public bool fadeOut = true;
        /// <summary>
        /// Declared as int, so only whole-number durations can be entered, unlike the float
        /// durations of FadeIn and FadeOut.
        /// </summary>
        public int fadeOutDuration = 1;
    }

    public class TeleporterTrigger : ScriptableObject, IInteraction3 {
        /// <summary>
        /// [SerializeReference] lets Unity store a value of the interface type ITriggerable, which
        /// a plain serialized field cannot hold.
        /// </summary>
        [SerializeReference]
        public ITriggerable teleporterToTrigger;
    }

    public class ZoomOut : ScriptableObject, IInteraction3 {
        public CharacterController Player;
        public GameObject Camera;
        public GameObject target;
        public bool CanMove;
        public bool CanRotate;
        public bool CanLook;

        /// <summary>
        /// These defaults match the ones the Zoom graph unit gives its WaitDuration,
        /// ZoomOutDuration, ZoomInDuration and StartingDistance ports.
        /// </summary>
        public float inactiveDuration = 0.5f;
        public float zoomOutDuration = 1.0f;
        public float zoomInDuration = 0.6f;
        public float startingDistance = 0.2f;
    }

    public class Interactions : MonoBehaviour {
        /// <summary>
        /// Typed as ScriptableObject rather than IInteraction3, so the Inspector accepts any
        /// ScriptableObject asset, and the initializer makes it an empty array rather than null.
        /// </summary>
        public ScriptableObject[] Actions = new ScriptableObject[]{
        };
    }
}
