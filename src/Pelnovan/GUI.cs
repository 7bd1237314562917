/*
 * Dialogue units that hand control to scene UI and wait on it. ShowMessage types each message
 * through a component found on the MessageText object. ShowChoice waits on a DialogHandler task
 * and branches on its result, and AskPassword reads text through a TextInputHandler and branches
 * on whether it matches a password. Each looks up its UI by object name every time it runs, and
 * each runs as a coroutine so the graph pauses until the UI answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bolt;
using Ludiq;
using UnityEngine;

namespace Pelnovan
{
	[UnitCategory("Pelnovan")]
	public class ShowMessage : ActionBase2
	{

		[Inspectable]
		[UnitHeaderInspectable("Speaker")]
		public string Speaker;

		[Inspectable]
		[UnitHeaderInspectable("AutomaticTimeOut")]
		public float AutomaticTimeOut;

		[Inspectable]
		[InspectorTextArea]
		public string[] Messages = new string[1];

		protected override System.Collections.IEnumerator OnFlow(Flow flow)
		{
			if (Messages != null)
			{
				var messaging = GameObject.Find("MessageText").GetComponent<mango.Message>();

				for (var i = 0; i < Messages.Length; i++)
				{
					var message = Messages[i] ?? "";
					// True for every message but the last; with three messages it is true, true,
					// false.
					var notEndOfList = i != (Messages.Length - 1);

					// Yielding the started coroutine makes each message finish before the next one
					// begins.
					yield return messaging.StartCoroutine(messaging.PelnovanTypeMessage(this, message, notEndOfList, Speaker ?? "", AutomaticTimeOut));
				}
			}

			yield return exit;
		}
	}


	[UnitCategory("Pelnovan")]
	public class ShowChoice : Unit
	{

		[DoNotSerialize]
		[PortLabelHidden]
		public System.Collections.ObjectModel.ReadOnlyCollection<ControlOutput> ChoiceOutputs { get; private set; }

		[DoNotSerialize]
		[PortLabelHidden]
		public ControlInput enter { get; private set; }

		[DoNotSerialize]
		public ControlOutput After { get; private set; }

		[Inspectable]
		[InspectorTextArea]
		public string[] Options = new string[] { "Yes", "No" };

		[Inspectable]
		[InspectorTextArea]
		public string Prompt;

		protected override void Definition()
		{
			enter = ControlInputCoroutine("enter", OnFlow);
			var choiceOutputs = new List<ControlOutput>();
			// AsReadOnly wraps the list rather than copying it, so outputs added in the loop below
			// still appear through ChoiceOutputs.
			ChoiceOutputs = choiceOutputs.AsReadOnly();


			if (Options != null)
			{
				for (var i = 0; i < Options.Length; i++)
				{
					var co = ControlOutput("Choice " + i);
					choiceOutputs.Add(co);
					Succession(enter, co);
				}
			}
			After = ControlOutput("After");
		}

		protected System.Collections.IEnumerator OnFlow(Flow flow)
		{
			var dialog = GameObject.Find("Dialog").GetComponent<DialogHandler>();

			// Only the first two options reach the dialog, so Options needs at least two entries.
			var task = dialog.PelnovanShow(Prompt, Options[0], Options[1]);
			yield return new WaitUntil(() => task.IsCompleted);

			// The dialog's result is one-based: a result of 1 selects Choice 0.
			var result = task.Result - 1;
			if (result < 0 || result >= ChoiceOutputs.Count)
			{
				throw new IndexOutOfRangeException("Pelnovan: ShowChoice: Result is " + result + " but should be between [0, " + ChoiceOutputs.Count + ")");
			}

			// The chosen branch is run first, then After.
			yield return ChoiceOutputs[result];
			yield return After;
		}
	}


	[UnitCategory("Pelnovan")]
	public class AskPassword : Unit
	{

		[DoNotSerialize]
		[PortLabelHidden]
		public ControlInput enter { get; private set; }

		[DoNotSerialize]
		public System.Collections.ObjectModel.ReadOnlyCollection<ControlOutput> Correct { get; private set; }

		[DoNotSerialize]
		public ControlOutput Wrong { get; private set; }

		[DoNotSerialize]
		public ControlOutput After { get; private set; }

		[Inspectable]
		[InspectorTextArea]
		public string[] Passwords = new string[1];

		[Inspectable]
		[InspectorTextArea]
		public string Prompt;

		[Inspectable]
		public string Keys;

		protected override void Definition()
		{
			enter = ControlInputCoroutine("enter", OnFlow);
			var correctOutputs = new List<ControlOutput>();
			Correct = correctOutputs.AsReadOnly();

			if (Passwords != null)
			{
				for (var i = 0; i < Passwords.Length; i++)
				{
					var co = ControlOutput("Correct " + i);
					correctOutputs.Add(co);
					Succession(enter, co);
				}
			}



			Wrong = ControlOutput("Wrong");
			After = ControlOutput("After");
			Succession(enter, Wrong);
			Succession(enter, After);
		}

		protected System.Collections.IEnumerator OnFlow(Flow flow)
		{
			var textInput = GameObject.Find("Text Input").GetComponent<TextInputHandler>();

			// Each character of Keys gets its own key, e.g. "12" gives "1" and "2".
			var task = textInput.GetInput(Keys.Select(c => c.ToString()).ToArray());
			yield return new WaitUntil(() => task.IsCompleted);

			for (var i = 0; i < Passwords.Length; i++)
			{
				// Uses ordinal, case-sensitive string equality; with duplicate passwords the
				// lowest index wins.
				if (Passwords[i] == task.Result)
				{
					yield return Correct[i]; yield return After;
					// Stops here so a match never also fires Wrong.
					yield break;
				}
			}

			yield return Wrong; yield return After;
		}

	}
}
