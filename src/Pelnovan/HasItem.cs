/*
 * Branches a flow on State.HasItem for the item named in the unit header. Entering continues
 * through Yes when the item is held and through No otherwise, and both outputs are declared as
 * successors of enter.
 */
using Bolt;
using Ludiq;
using UnityEngine;
using UnityEngine.Events;

namespace Pelnovan {
    [UnitCategory("Pelnovan")]
    public class HasItem : Unit {
        [DoNotSerialize]
        [PortLabelHidden]
        public ControlInput enter { get; private set; }

        [Inspectable, UnitHeaderInspectable("Item")]
		public string Item;

        [DoNotSerialize]
		public ControlOutput Yes { get; private set; }
		public ControlOutput No { get; private set; }

        protected override void Definition() {
            enter = ControlInput("enter", x => {
				return State.HasItem(Item) ? Yes : No;
			});
			Yes = ControlOutput("Yes");
			No = ControlOutput("No");
            Succession(enter, Yes);
            Succession(enter, No);
        }
    }
}
