/*
 * Routes interaction events (focus, interact, look at, look away, trigger enter and exit) to
 * handler sets registered under string keys. Register stores six callbacks and a radius per key.
 * Each event has its own selector field naming which set handles it, so different events can be
 * served by different sets. The trigger callbacks keep track of the colliders currently inside.
 * The proximity selector setters use that record to replay exit and enter handlers when the
 * handling set changes. oldState holds the environment that StartInteraction saves and
 * EndInteraction restores.
 */
using Bolt;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Pelnovan {
    internal class PelnovanInteractable : MonoBehaviour, IPelnovanInteractable {

      /// <summary>
      /// Taken from the handler set selected for interaction; 10 when no registered set is selected.
      /// </summary>
      public float InteractionRadious {
        get {
          if(NextInteractGuid != null && Events.TryGetValue(NextInteractGuid, out var tuple)) {
            return tuple.Item7;
          }
          return 10;
        }
      }

      /// <summary>
      /// Item1 to Item6 are the focused, interact, look-at, look-away, proximity-enter and
      /// proximity-exit handlers, in Register's parameter order, and Item7 is the radius. Any
      /// handler may be null, and its event is then skipped.
      /// </summary>
      private Dictionary<string, Tuple<Action<PelnovanInteractable>, Action<PelnovanInteractable>,
                                       Action<PelnovanInteractable>, Action<PelnovanInteractable>,
                                       Action<PelnovanInteractable, Collider>, Action<PelnovanInteractable, Collider>, float> > Events = new Dictionary<string, Tuple<Action<PelnovanInteractable>, Action<PelnovanInteractable>,
                                       Action<PelnovanInteractable>, Action<PelnovanInteractable>,
                                       Action<PelnovanInteractable, Collider>, Action<PelnovanInteractable, Collider>, float> >();
      /// <summary>
      /// Holds colliders currently inside the trigger. It is filled on enter and emptied on exit,
      /// and is read when proximity selectors change.
      /// </summary>
      private Dictionary<Collider, GameObject> InProximity = new Dictionary<Collider, GameObject>();

      public FlatGameEnv oldState;

      [SerializeField]
      string NextFocusedGuid;
      [SerializeField]
      string NextInteractGuid;
      [SerializeField]
      string NextLookAtGuid;
      [SerializeField]
      string NextLookAwayGuid;
      [SerializeField]
      string NextProximityEnter;
      [SerializeField]
      string NextProximityExit;
      /// <summary>
      /// Set by LookAt and cleared by LookAway. The look selector setters use it to decide whether
      /// to replay the look handlers.
      /// </summary>
      bool Looking = false;

      public void Focused() {
        Tuple<Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable, Collider>, Action<PelnovanInteractable, Collider>, float >tuple;

        // A selector naming a key that was never registered, or has since been unregistered, makes
        // the event do nothing.
        if(NextFocusedGuid != null
            && Events.TryGetValue(NextFocusedGuid, out tuple) && tuple.Item1 != null) {
          tuple.Item1(this);
        }
      }
      public void Interact() {
        Tuple<Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable, Collider>, Action<PelnovanInteractable, Collider>, float >tuple;

        if(NextInteractGuid != null
            && Events.TryGetValue(NextInteractGuid, out tuple) && tuple.Item2 != null) {
          tuple.Item2(this);
        }
      }
      public void LookAt() {
        Looking = true;
        Tuple<Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable, Collider>, Action<PelnovanInteractable, Collider>, float >tuple;

        if(NextLookAtGuid != null
            && Events.TryGetValue(NextLookAtGuid, out tuple) && tuple.Item3 != null) {
          tuple.Item3(this);
        }
      }
      public void LookAway() {
        Looking = false;
        Tuple<Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable, Collider>, Action<PelnovanInteractable, Collider>, float >tuple;

        if(NextLookAwayGuid != null
            && Events.TryGetValue(NextLookAwayGuid, out tuple) && tuple.Item4 != null) {
          tuple.Item4(this);
        }
      }

      void OnTriggerEnter(Collider other) {

        // The indexer is used instead of Add, so a second enter for a collider already recorded
        // does not throw.
        InProximity[other] = other.gameObject;

        ProximityEnter(other);
      }
      void OnTriggerExit(Collider other) {

        // The exit handler runs while the collider is still recorded, and only then is it removed.
        ProximityExit(other);

        InProximity.Remove(other);
      }

      void ProximityEnter(Collider other) {
        Tuple<Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable, Collider>, Action<PelnovanInteractable, Collider>, float >tuple;

        if(NextProximityEnter != null
            && Events.TryGetValue(NextProximityEnter, out tuple) && tuple.Item5 != null) {
          tuple.Item5(this, other);
        }
      }
      void ProximityExit(Collider other) {
        Tuple<Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable>, Action<PelnovanInteractable>,
              Action<PelnovanInteractable, Collider>, Action<PelnovanInteractable, Collider>, float >tuple;

        if(NextProximityExit != null
            && Events.TryGetValue(NextProximityExit, out tuple) && tuple.Item6 != null) {
          tuple.Item6(this, other);
        }
      }

      public void Register(bool Initial, string guid,
                       Action<PelnovanInteractable> OnFocused, Action<PelnovanInteractable> OnInteract,
                       Action<PelnovanInteractable> OnLookAt, Action<PelnovanInteractable> OnLookAway,
                       Action<PelnovanInteractable, Collider> OnProximityEnter,
                       Action<PelnovanInteractable, Collider> OnProximityExit,
                       float Radious) {

        // Dictionary.Add throws for a key that is already registered. To replace a set, call
        // Unregister first.
        Events.Add(guid, new Tuple<Action<PelnovanInteractable>, Action<PelnovanInteractable>,
                                   Action<PelnovanInteractable>, Action<PelnovanInteractable>,
                                   Action<PelnovanInteractable, Collider>, Action<PelnovanInteractable, Collider>, float>
                                     (
                                       OnFocused,
                                       OnInteract,
                                       OnLookAt,
                                       OnLookAway,
                                       OnProximityEnter,
                                       OnProximityExit,
                                       Radious
                                     )
                                  );

        // An Initial registration claims all six selectors only when every one is null or empty.
        // For example, if A is registered as Initial and then B, A stays selected for all events
        // and B is only stored.
        if(Initial
            && string.IsNullOrEmpty(NextInteractGuid)

            && string.IsNullOrEmpty(NextFocusedGuid)

            && string.IsNullOrEmpty(NextLookAtGuid)

            && string.IsNullOrEmpty(NextLookAwayGuid)

            && string.IsNullOrEmpty(NextProximityEnter)

            && string.IsNullOrEmpty(NextProximityExit)) {
          NextInteractGuid = guid;

          NextFocusedGuid = guid;

          NextLookAtGuid = guid;
          NextLookAwayGuid = guid;

          NextProximityEnter = guid;
          NextProximityExit = guid;
        }
      }

      /// <summary>
      /// Selectors still naming this key are left as they are. Their events then do nothing, and
      /// InteractionRadious falls back to 10, until the key is registered again.
      /// </summary>
      public void Unregister(string guid) {
        Events.Remove(guid);
      }

      public void SetNextFocused(string guid) {
        NextFocusedGuid = guid;
      }

      public void SetNextInteract(string guid) {
        NextInteractGuid = guid;
      }

      /// <summary>
      /// While looked at, this runs the current look-away handler, switches the selector, and runs
      /// the new set's look-at handler, leaving Looking true. Setting the same key again does
      /// nothing.
      /// </summary>
      public void SetNextLookAt(string guid) {
        if(NextLookAtGuid == guid) return;

        bool wasLooking = Looking;

        if(wasLooking) LookAway();

        NextLookAtGuid = guid;

        if(wasLooking) LookAt();
      }

      /// <summary>
      /// While looked at, this runs the old look-away handler, switches, and then reruns the
      /// unchanged look-at handler. The new set's look-away handler is used on the next LookAway.
      /// </summary>
      public void SetNextLookAway(string guid) {
        if(NextLookAwayGuid == guid) return;

        bool wasLooking = Looking;

        if(wasLooking) LookAway();

        NextLookAwayGuid = guid;

        if(wasLooking) LookAt();
      }

      /// <summary>
      /// For each collider inside, the exit handler runs under the current exit selector. Then the
      /// enter handler runs under the new enter selector.
      /// </summary>
      public void SetNextProximityEnter(string guid) {
        if(NextProximityEnter == guid) return;

        foreach(var x in InProximity) ProximityExit(x.Key);

        NextProximityEnter = guid;

        foreach(var x in InProximity) ProximityEnter(x.Key);
      }
      /// <summary>
      /// The exits run under the old exit selector. The enters then rerun under the unchanged enter
      /// selector.
      /// </summary>
      public void SetNextProximityExit(string guid) {
        if(NextProximityExit == guid) return;

        foreach(var x in InProximity) ProximityExit(x.Key);

        NextProximityExit = guid;

        foreach(var x in InProximity) ProximityEnter(x.Key);
      }

      public bool IsRegistered(string guid) {
        return Events.ContainsKey(guid);
      }

      void OnDestroy() {
        // When mango.MouseLook.ii2LookAt refers to this component, it runs LookAway and clears
        // that field, so the field does not keep referring to a destroyed component.
        if(mango.MouseLook.ii2LookAt == this) {
          LookAway();
          mango.MouseLook.ii2LookAt = null;
        }
      }
    }
}
