/*
 * Wires a graph to a PelnovanInteractable component: StartListening registers callbacks under this
 * unit's Id, and each callback starts a new flow from the matching output when the component
 * reports an event. Focus, interact and custom look handlers first push a game environment that
 * stops movement and rotation, while proximity handlers instead fill the collider value outputs. A
 * graph signals it is done by flowing back into enter, which pops that environment and re-arms the
 * handlers for the next event. Without CustomLookAt, look events show and hide LookAtText on an
 * InteractableMessage instead of starting flows.
 */
using Bolt;
using Ludiq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Pelnovan
{
    /// <summary>
    /// Event unit that arms its handlers on this object's PelnovanInteractable under Id, then
    /// starts the matching output flow when the player focuses, interacts, looks at or away, or a
    /// collider enters or leaves proximity.
    /// </summary>
    [UnitTitle("Wait For Player Interaction")]
    [UnitCategory("Events/Pelnovan")]
    [SpecialUnit]
    public class WaitInteraction : Unit, IEventUnit
    {

        [DoNotSerialize]
        [PortLabelHidden]
        public ControlInput enter { get; private set; }

        /// <summary>
        /// Flows from this unit are started with StartCoroutine, so their branches may wait.
        /// </summary>
        public bool coroutine { get; set; } = true;

        /// <summary>
        /// When set, the look and proximity handlers are re-armed on enter even without connected
        /// outputs, and Definition declares no successions.
        /// </summary>
        [Inspectable]
        [UnitHeaderInspectable("Initial")]
        public bool Initial;

        [Inspectable]
        [UnitHeaderInspectable("Radious")]
        public float? Radious = 10f;

        /// <summary>
        /// A fresh GUID per unit instance; PelnovanInteractable keys every handler of this unit by
        /// it.
        /// </summary>
        [Inspectable]
        public string Id { get; } = Guid.NewGuid().ToString();

        [Inspectable]
        public bool CustomLookAt;

        [Inspectable]
        public bool HasProximityCollider;

        [DoNotSerialize]
        public ControlOutput OnInteract { get; private set; }

        [DoNotSerialize]
        public ControlOutput OnFocus { get; private set; }

        [DoNotSerialize]
        public ControlOutput OnLookAt { get; private set;  }

        [DoNotSerialize]
        public ControlOutput OnLookAway { get; private set; }

        [DoNotSerialize]
        public ValueInput Subsystem { get; private set; }

        [DoNotSerialize]
        public ValueInput LookAtText { get; private set; }

        [DoNotSerialize]
        public ControlOutput OnProxmityEnter { get; private set; }

        [DoNotSerialize]
        public ControlOutput OnProxmityExit { get; private set; }

        [DoNotSerialize]
        public ValueOutput ProximityCollider { get; private set; }

        [DoNotSerialize]
        public ValueOutput ProximityGameObject { get; private set; }

        [DoNotSerialize]
        public ValueOutput ProximityTag { get; private set; }

        [DoNotSerialize]
        public ValueOutput ProximityName { get; private set; }

        protected override void Definition()
        {
            // Marks the unit as a point where flows start, as event units are.
            isControlRoot = true;
            // Each entry pops the saved environment and re-arms handlers; it returns null, so
            // nothing continues from enter itself.
            enter = ControlInput("enter", (flow) => {

                // The pop uses the same oldState field that StartFlowWithPushState saved into, and
                // it runs before any handler is re-armed.
                State.PopState(ref flow.stack.gameObject.GetComponent<PelnovanInteractable>().oldState);

                // OnFocus and OnInteract are re-armed only when connected, even with Initial set,
                // while the other four also re-arm whenever Initial is set.
                if (OnFocus.hasAnyConnection)
                {
                    var interactable = flow.stack.gameObject.GetComponent<PelnovanInteractable>();
                    if (interactable)
                    {
                        interactable.SetNextFocused(Id);
                    }
                }

                if (OnInteract.hasAnyConnection)
                {
                    var interactable = flow.stack.gameObject.GetComponent<PelnovanInteractable>();
                    if(interactable)
                    {
                        interactable.SetNextInteract(Id);
                    }
                }

                // OnLookAt is null unless CustomLookAt is set, hence the null check before
                // hasAnyConnection.
                if (Initial || (OnLookAt != null && OnLookAt.hasAnyConnection))
                {
                    var interactable = flow.stack.gameObject.GetComponent<PelnovanInteractable>();
                    if (interactable)
                    {
                        interactable.SetNextLookAt(Id);
                    }
                }

                if (Initial || (OnLookAway != null && OnLookAway.hasAnyConnection))
                {
                    var interactable = flow.stack.gameObject.GetComponent<PelnovanInteractable>();
                    if (interactable)
                    {
                        interactable.SetNextLookAway(Id);
                    }
                }

                if (Initial || (OnProxmityEnter != null && OnProxmityEnter.hasAnyConnection))
                {
                    var interactable = flow.stack.gameObject.GetComponent<PelnovanInteractable>();
                    if (interactable)
                    {
                        interactable.SetNextProximityEnter(Id);
                    }
                }

                if (Initial || (OnProxmityExit != null && OnProxmityExit.hasAnyConnection))
                {
                    var interactable = flow.stack.gameObject.GetComponent<PelnovanInteractable>();
                    if (interactable)
                    {
                        interactable.SetNextProximityExit(Id);
                    }
                }

                return null;
            });

            OnInteract = ControlOutput("OnInteract");
            OnFocus = ControlOutput("OnFocus");

            // Custom look-at swaps the text ports for two outputs; the look handlers in
            // StartListening test OnLookAt and OnLookAway for null to choose their path.
            if (CustomLookAt)
            {
                OnLookAt = ControlOutput("OnLookAt");
                OnLookAway = ControlOutput("OnLookAway");
                LookAtText = null;
                Subsystem = null;
            }
            else
            {
                OnLookAt = null;
                OnLookAway = null;
                LookAtText = ValueInput<string>("LookAtText", string.Empty);
                Subsystem = ValueInput<InteractableMessage>("Subsystem", null);
            }

            // Without a proximity collider all six proximity ports are null, which
            // StartFlowWithCollider checks before using them.
            if (HasProximityCollider)
            {
                OnProxmityEnter = ControlOutput("OnProxmityEnter");
                OnProxmityExit = ControlOutput("OnProxmityExit");
                ProximityCollider = ValueOutput<Collider>("ProximityCollider");
                ProximityGameObject = ValueOutput<GameObject>("ProximityGameObject");
                ProximityName = ValueOutput<string>("ProximityName");
                ProximityTag = ValueOutput<string>("ProximityTag");
            }
            else 
            {
                 OnProxmityEnter = null;
                 OnProxmityExit = null;
                ProximityCollider = null;
                ProximityGameObject = null;
                ProximityName = null;
                ProximityTag = null;
            }

            // Successions are declared only for non-initial units, and only for outputs that exist
            // in the current configuration.
            if (!Initial)
            {
                Succession(enter, OnInteract);
                Succession(enter, OnFocus);
                if (CustomLookAt)
                {
                    Succession(enter, OnLookAt);
                    Succession(enter, OnLookAway);
                }
                if (HasProximityCollider)
                {
                    Succession(enter, OnProxmityEnter);
                    Succession(enter, OnProxmityExit);
                }
            }
        }



        /// <summary>
        /// Returns a delegate to itself, so the pushed environment's interaction callback does no
        /// work.
        /// </summary>
        static InteractionDelegate NoopInteraction()
        {
            return NoopInteraction;
        }

        /// <summary>
        /// Starts a flow from a proximity output with the collider, its GameObject, tag and name
        /// set on the value outputs so the branch can read them. A null or unconnected output
        /// starts nothing, and unlike the other handlers no environment is pushed.
        /// </summary>
        private void StartFlowWithCollider(GraphReference reference, ControlOutput o, Collider other)
        {
            if (o != null)
            {
                if (o.hasAnyConnection)
                {
                    var flow = Flow.New(reference);
                    flow.SetValue(ProximityCollider, other);
                    flow.SetValue(ProximityGameObject, other.gameObject);
                    flow.SetValue(ProximityTag, other.gameObject.tag);
                    flow.SetValue(ProximityName, other.gameObject.name);

                    flow.StartCoroutine(o);
                }
            }
        }

        /// <summary>
        /// Callers pass only non-null outputs: OnFocus and OnInteract always exist, and the look
        /// handlers test for null first.
        /// </summary>
        private void StartFlowWithPushState(GraphReference reference, ControlOutput o)
        {
            // Checking the connection first means an unconnected output never pushes an
            // environment that only a return to enter would pop.
            if (o.hasAnyConnection)
            {
                var flow = Flow.New(reference);
        
                // Pushes an environment with canMove and canRotate false and a no-op interaction;
                // the matching pop runs when a flow returns to enter.
                State.PushState(new GameEnv(
                    paused: null,
                    canMove: false,
                    canRotate: false,
                    canLook: null,
                    onInteraction: NoopInteraction,
                    cursorVisible: null,
                    gameMode: null
                    ),
                    ref flow.stack.gameObject.GetComponent<PelnovanInteractable>().oldState
                );

                flow.StartCoroutine(o);
            }
        }


        public void StartListening(GraphStack stack)
        {
     
            // Makes sure the object has a PelnovanInteractable, and removes a plain Interactable
            // found on the same object.
            var pelnovanInteractable = stack.gameObject.GetOrAddComponent<PelnovanInteractable>();
            var interactable = stack.gameObject.GetComponent<Interactable>();
            if (interactable != null)
            {
                UnityEngine.Object.Destroy(interactable);
                Debug.LogError("Found Interactrable in Pelnovan Interactable, destroying", stack.gameObject);
            }
            // Every callback below captures this reference, so each later event builds its flow on
            // this graph instance.
            var reference = stack.ToReference();

            pelnovanInteractable.Register(Initial, Id,
                (PelnovanInteractable pi) => { StartFlowWithPushState(reference, OnFocus); },
                (PelnovanInteractable pi) => { StartFlowWithPushState(reference, OnInteract); },
                (PelnovanInteractable pi) => {
                    if (OnLookAt != null)
                    {
                        StartFlowWithPushState(reference, OnLookAt);
                        return;
                    }
                    // A short-lived flow used only to read the LookAtText and Subsystem inputs,
                    // disposed once the text is shown.
                    using (var flow = Flow.New(reference))
                    {
                        var interactableMessage = flow.GetValue<InteractableMessage>(Subsystem);
                        // An unset Subsystem falls back to the scene object named
                        // InteractableMessage.
                        if (interactableMessage is null)
                        {
                            interactableMessage = GameObject.Find("InteractableMessage").GetComponent<InteractableMessage>();
                        }
                        var lookAtText = flow.GetValue<string>(LookAtText);
                        interactableMessage.ShowLookAtText(lookAtText, null);
                    }
                },
                (PelnovanInteractable pi) =>
                {
                    if (OnLookAway != null)
                    {
                        StartFlowWithPushState(reference, OnLookAway);
                        return;
                    }
                    using (var flow = Flow.New(reference))
                    {
                        var interactableMessage = flow.GetValue<InteractableMessage>(Subsystem) ?? GameObject.Find("InteractableMessage").GetComponent<InteractableMessage>();
                        interactableMessage.HideLookAtText();
                    }
                },
                (PelnovanInteractable pi, Collider col) => { StartFlowWithCollider(reference, OnProxmityEnter, col); },
                (PelnovanInteractable pi, Collider col) => { StartFlowWithCollider(reference, OnProxmityExit, col); },
                Radious.GetValueOrDefault(10)
                );
        }

        public void StopListening(GraphStack stack)
        {

            // Unregisters only this unit's Id, so other units' handlers on the same component stay
            // registered.
            var pi = stack.gameObject.GetComponent<PelnovanInteractable>();
            if(pi != null)
                pi.Unregister(Id);
        }

        public bool IsListening(GraphPointer pointer)
        {
            var pi = pointer.gameObject.GetComponent<PelnovanInteractable>();
            // True only when the component exists and still holds this Id.
            return ((pi != null) && (pi.IsRegistered(Id)));
        }
    }
}
