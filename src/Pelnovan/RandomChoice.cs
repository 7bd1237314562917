/*
 * Sends each entry to one randomly chosen numbered output and ends there, with no continuation
 * port. Definition creates outputCount outputs named "0", "1" and so on. The pick uses the integer
 * Random.Range, which excludes its upper bound, so with 4 steps each entry runs one of outputs 0
 * to 3.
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
    public class RandomChoice : Unit {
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

            // The chosen branch runs to its end. The stack is then restored to its state on entry
            // and disposed, and null ends this flow.
            flow.Invoke(multiOutputs[UnityEngine.Random.Range(0, multiOutputs.Count)]);

            nextOutput = (nextOutput + 1) % multiOutputs.Count();

            flow.RestoreStack(stack);
            flow.DisposePreservedStack(stack);

            return null;
        }

        private IEnumerator EnterCoroutine(Flow flow) {
            var stack = flow.PreserveStack();

            // In coroutine mode, the chosen output is yielded and run as part of the coroutine
            // before the stack is restored.
            yield return multiOutputs[UnityEngine.Random.Range(0, multiOutputs.Count)];

            nextOutput = (nextOutput + 1) % multiOutputs.Count();

            flow.RestoreStack(stack);
            flow.DisposePreservedStack(stack);
        }
    }
}
