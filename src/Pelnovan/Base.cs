/*
 * Two abstract bases for single-path action units. ActionBase calls a synchronous OnFlow when
 * enter fires, and ActionBase2 runs OnFlow as a coroutine. In both, a subclass returns or yields
 * exit to continue, and an overriding Definition must call the base first so enter and exit exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Bolt;
using Ludiq;

namespace Pelnovan
{
    public abstract class ActionBase : Unit
    {

        [DoNotSerialize]
        [PortLabelHidden]
        public ControlInput enter { get; private set; }

        [DoNotSerialize]
        [PortLabelHidden]
        public ControlOutput exit { get; private set; }

        protected override void Definition()
        {
            enter = ControlInput("enter", OnFlow);
            exit = ControlOutput("exit");
            // Declares that enter leads to exit, so the graph treats exit as reachable from enter.
            Succession(enter, exit);
        }

        protected abstract ControlOutput OnFlow(Flow flow);
    }

    public abstract class ActionBase2 : Unit
    {
        [DoNotSerialize]
        [PortLabelHidden]
        public ControlInput enter { get; private set; }

        [DoNotSerialize]
        [PortLabelHidden]
        public ControlOutput exit { get; private set; }

        protected override void Definition()
        {
            enter = ControlInputCoroutine("enter", OnFlow);
            exit = ControlOutput("exit");
            Succession(enter, exit);
        }

        protected abstract IEnumerator OnFlow(Flow flow);
    }
}
