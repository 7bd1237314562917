/*
 * Each entry on In builds a GameEnv from the four nullable flags in the unit header plus
 * NoopInteraction, passes it to State.PushState, and continues through Out.
 */
using Bolt;
using Ludiq;
using UnityEngine;
using UnityEngine.Events;

namespace Pelnovan {
    /// <summary>
    /// Pushes a new GameEnv and saves the previous one into oldState on the PelnovanInteractable of
    /// the graph's GameObject, where EndInteraction pops it.
    /// </summary>
    public class StartInteraction : Unit {

        [DoNotSerialize]
        [PortLabelHidden]
        private ControlInput In;

        [DoNotSerialize]
        [PortLabelHidden]
        private ControlOutput Out;

        /// <summary>
        /// canMove and canRotate default to false, while canLook and isPaused default to null. The
        /// values are passed to GameEnv unchanged.
        /// </summary>
        [Inspectable, UnitHeaderInspectable("canMove")]
        public bool? canMove = false;

        [Inspectable, UnitHeaderInspectable("canRotate")]
        public bool? canRotate = false;

        [Inspectable, UnitHeaderInspectable("canLook")]
        public bool? canLook;

        [Inspectable, UnitHeaderInspectable("isPaused")]
        public bool? isPaused;

        protected override void Definition() {
            In = ControlInput("In", flow => {
                // GetComponent looks on the GameObject that runs the graph. oldState is passed by
                // reference so PushState can write into that component's field.
                State.PushState(new GameEnv(
                    isPaused,
                    canMove,
                    canRotate,
                    canLook,
                    NoopInteraction
                ), ref flow.stack.gameObject.GetComponent<PelnovanInteractable>().oldState);
              return Out;
            });
            Out = ControlOutput("Out");
			Succession(In, Out);
		}

        /// <summary>
        /// Returns a delegate to itself, so calling it any number of times only hands back the same
        /// handler.
        /// </summary>
        private static InteractionDelegate NoopInteraction()
        {
            return NoopInteraction;
        }
    }
}
