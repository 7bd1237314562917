/*
 * Two action units that change the inventory kept by State: DispenseItem adds the item named by
 * its Item port and CollectItem removes it, and both then continue straight to exit. The Item port
 * defaults to an empty string.
 */
using Bolt;
using Ludiq;
using UnityEngine;

namespace Pelnovan
{
	[UnitCategory("Pelnovan")]
	public class DispenseItem : ActionBase
	{
		[DoNotSerialize]
		public ValueInput Item { get; private set; }

		protected override void Definition()
		{
			base.Definition();
			Item = ValueInput("Item", string.Empty);
		}

		protected override ControlOutput OnFlow(Flow flow)
		{
			State.AddItem(flow.GetValue<string>(Item));
			return exit;
		}
	}


	[UnitCategory("Pelnovan")]
	public class CollectItem : ActionBase
	{
		[DoNotSerialize]
		public ValueInput Item { get; private set; }

		protected override void Definition()
		{
			base.Definition();
			Item = ValueInput("Item", string.Empty);
		}

		protected override ControlOutput OnFlow(Flow flow)
		{
			State.RemoveItem(flow.GetValue<string>(Item));
			return exit;
		}
	}
}
