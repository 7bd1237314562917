/*
 * Defines outputCount numbered outputs plus a next output, all declared as successors of enter.
 * Both the direct and coroutine entry paths run one chosen branch first and then continue through
 * next. The flow stack is preserved around the chosen branch and put back before next is taken.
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
    /// <summary>
    /// Sends each entry to one randomly picked numbered output, then to next. With 4 steps the
    /// pick is 0 to 3, because the integer Random.Range excludes its upper bound.
    /// </summary>
    [UnitCategory("Pelnovan")]
    public class Parallel : Unit {
        /// <summary>
        /// Advanced by one modulo the output count on each entry. The pick below comes from
        /// Random.Range and does not read it.
        /// </summary>
        private int nextOutput = 0;

        [DoNotSerialize]
        [PortLabelHidden]
        public ControlInput enter { get; private set; }

        [DoNotSerialize]
        public ReadOnlyCollection<ControlOutput> multiOutputs { get; private set; }

        [DoNotSerialize]
        public ControlOutput next { get; private set; }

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
            next = ControlOutput("next");
            Succession(enter, next);
        }

        private ControlOutput Enter(Flow flow) {
            // The stack is captured before the branch runs and restored afterwards, so next
            // continues from the stack as it was on entry. The preserved copy is disposed only
            // after the restore.
            var stack = flow.PreserveStack();

            // flow.Invoke runs the chosen branch to its end before this method returns next.
            flow.Invoke(multiOutputs[UnityEngine.Random.Range(0, multiOutputs.Count)]);

            nextOutput = (nextOutput + 1) % multiOutputs.Count();

            flow.RestoreStack(stack);
            flow.DisposePreservedStack(stack);

            return next;
        }

        private IEnumerator EnterCoroutine(Flow flow) {
            var stack = flow.PreserveStack();

            // In coroutine mode, the chosen output is yielded first and next second, so the branch
            // is followed before the flow moves on.
            yield return multiOutputs[UnityEngine.Random.Range(0, multiOutputs.Count)];

            nextOutput = (nextOutput + 1) % multiOutputs.Count();

            flow.RestoreStack(stack);
            flow.DisposePreservedStack(stack);

            yield return next;
        }
    }
}
