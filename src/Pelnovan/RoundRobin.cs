/*
 * Sends successive entries to the numbered outputs in turn, and ends the flow after the chosen
 * branch. With 3 steps, entries go to 0, 1, 2, 0, 1 and so on.
 */
using Bolt;
using Ludiq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Pelnovan {
    [UnitCategory("Pelnovan")]
    public class RoundRobin : Unit {
        /// <summary>
        /// Index of the output the next entry takes. It is a field of the unit, so every flow
        /// entering this unit advances the same counter.
        /// </summary>
        private int nextOutput = 0;

        [DoNotSerialize]
        [PortLabelHidden]
        public ControlInput enter { get; private set; }

        [DoNotSerialize]
        public ReadOnlyCollection<ControlOutput> multiOutputs { get; private set; }

        [Inspectable, InspectorLabel("Steps"), UnitHeaderInspectable("Steps")]
        public int outputCount = 4;

        protected override void Definition() {
            enter = ControlInputCoroutine("enter", Enter, EnterCoroutine);

            var outputList = new List<ControlOutput>();
            multiOutputs = outputList.AsReadOnly();

            for(int i = 0; i < outputCount; i++) {
                var output = ControlOutput(i.ToString());
                Succession(enter, output);
                outputList.Add(output);
            }
        }

        private ControlOutput Enter(Flow flow) {
            var stack = flow.PreserveStack();

            flow.Invoke(multiOutputs[nextOutput]);

            // The index advances after the branch has run. For example, with 3 steps it goes 2 to
            // (2 + 1) % 3 = 0.
            nextOutput = (nextOutput + 1) % multiOutputs.Count();

            flow.RestoreStack(stack);
            flow.DisposePreservedStack(stack);

            return null;
        }

        private IEnumerator EnterCoroutine(Flow flow) {
            var stack = flow.PreserveStack();

            // The coroutine path yields the output at the current index and advances the index in
            // the same way as Enter.
            yield return multiOutputs[nextOutput];

            nextOutput = (nextOutput + 1) % multiOutputs.Count();

            flow.RestoreStack(stack);
            flow.DisposePreservedStack(stack);
        }
    }
}
