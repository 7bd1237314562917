/*
 * Declares a Fade unit with in and out colours and times on top of the coroutine action base; its
 * OnFlow yields exit straight away.
 */
using System.Collections.Generic;
using Bolt;
using Ludiq;
using UnityEngine;

namespace Pelnovan
{
	[UnitCategory("Pelnovan")]
	public class Fade : ActionBase2
	{
		[DoNotSerialize]
		public ValueInput TimeIn { get; private set; }

		[DoNotSerialize]
		public ValueInput ColorIn { get; private set; }

		[DoNotSerialize]
		public ValueInput TimeOut { get; private set; }

		[DoNotSerialize]
		public ValueInput ColorOut { get; private set; }

		protected override void Definition()
		{
			base.Definition();
			ColorIn = ValueInput("ColorIn", Color.white);
			// The literal 0 makes both time ports int-typed rather than float.
			TimeIn = ValueInput("TimeIn", 0);
			ColorOut = ValueInput("ColorOut", Color.black);
			TimeOut = ValueInput("TimeOut", 0);
		}

		protected override System.Collections.IEnumerator OnFlow(Flow flow)
		{
			yield return exit;
		}
	}
}
