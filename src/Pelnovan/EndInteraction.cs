using Bolt;
using Ludiq;
using UnityEngine;
using UnityEngine.Events;

namespace Pelnovan {
    public class EndInteraction : Unit {

        [DoNotSerialize]
        [PortLabelHidden]
        private ControlInput In;

        protected override void Definition() {
            // Pops the state that StartInteraction saved, and requires a PelnovanInteractable on
            // the graph's own GameObject.
            In = ControlInput("In", flow => {
              State.PopState(ref flow.stack.gameObject.GetComponent<PelnovanInteractable>().oldState);
              return null;
            });
		}
    }
}
