/*
 * Base for Bolt event units that always register and listen on their graph's machine under a hook
 * name that each subclass must supply, since the default getter throws.
 */
using UnityEngine;
using Bolt;
using Ludiq;

namespace Pelnovan.Hacks {
    public abstract class MachineEventUnit<TArgs> : EventUnit<TArgs>
    {
        protected sealed override bool register => true;

        public override EventHook GetHook(GraphReference reference)
        {
            return new EventHook(hookName, reference.machine, null);
        }

        protected virtual string hookName
        {
            get { throw new InvalidImplementationException($"Missing event hook for '{this}'."); }
        }
    }
}
