/*
 * Defines visual-scripting units for sound. PlaySound starts a clip as a one-shot on an
 * AudioSource and can hold the flow until the clip's length has elapsed. StopSound stops a source,
 * and WaitSound holds the flow until a source stops playing. CrossfadeSound only declares four
 * fade value ports with defaults. Each action resolves its AudioSource the same way: it prefers
 * the explicit port value, otherwise looks on the GameObject port, and throws ArgumentException
 * when neither gives one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bolt;
using Ludiq;
using UnityEngine;

namespace Pelnovan
{
	/// <summary>
	/// Declares only value inputs and no control ports; defaults are 0 seconds for both fades, full
	/// volume for fading in and silence for fading out.
	/// </summary>
	[UnitCategory("Pelnovan")]
	public class CrossfadeSound : Unit
	{
		[DoNotSerialize]
		public ValueInput FadeInTime { get; private set; }

		[DoNotSerialize]
		public ValueInput FadeInVolume { get; private set; }

		[DoNotSerialize]
		public ValueInput FadeOutTime { get; private set; }

		[DoNotSerialize]
		public ValueInput FadeOutVolume { get; private set; }

		protected override void Definition()
		{
			FadeInTime = ValueInput("FadeInTime", 0.0f);
			FadeInVolume = ValueInput("FadeInVolume", 1.0f);
			FadeOutTime = ValueInput("FadeOutTime", 0.0f);
			FadeOutVolume = ValueInput("FadeOutVolume", 0.0f);
		}
	}

	[UnitCategory("Pelnovan")]
	public class PlaySound : Unit
	{
		/// <summary>
		/// Definition reads this to choose between a coroutine enter port and a plain one, so
		/// toggling it reshapes the unit's ports.
		/// </summary>
		[Inspectable]
		[UnitHeaderInspectable("Wait to finish")]
		public bool WaitToFinish;

		/// <summary>
		/// When false, Definition creates no fade ports and the four fade properties stay null.
		/// </summary>
		[Inspectable]
		[UnitHeaderInspectable("Fade Controls")]
		public bool DoFade;

		[DoNotSerialize]
		[PortLabelHidden]
		public ControlInput enter { get; private set; }

		[DoNotSerialize]
		[PortLabelHidden]
		public ControlOutput exit { get; private set; }

		[DoNotSerialize]
		[NullMeansSelf]
		public ValueInput GameObject;

		[DoNotSerialize]
		public ValueInput AudioSource;

		[DoNotSerialize]
		public ValueInput AudioClip;


		[DoNotSerialize]
		public ValueInput FadeInTime { get; private set; }

		[DoNotSerialize]
		public ValueInput FadeInVolume { get; private set; }

		[DoNotSerialize]
		public ValueInput FadeOutTime { get; private set; }

		[DoNotSerialize]
		public ValueInput FadeOutVolume { get; private set; }

		protected override void Definition()
		{
			// A coroutine input is needed to wait for the clip; the plain input runs Play and
			// continues to exit within the same call.
			enter = WaitToFinish ? ControlInputCoroutine("enter", OnFlowCoroutine) : ControlInput("enter", OnFlow);
			exit = ControlOutput("exit");
			Succession(enter, exit);
			// NullMeansSelf makes an unconnected GameObject port resolve to the object that owns
			// the graph.
			GameObject = ValueInput<GameObject>("GameObject", null).NullMeansSelf();
			AudioSource = ValueInput<AudioSource>("AudioSource", null);
			AudioClip = ValueInput<AudioClip>("AudioClip", null);

			if (DoFade)
			{
				FadeInTime = ValueInput("FadeInTime", 0.0f);
				FadeInVolume = ValueInput("FadeInVolume", 1.0f);
				FadeOutTime = ValueInput("FadeOutTime", 0.0f);
				FadeOutVolume = ValueInput("FadeOutVolume", 0.0f);
			}
		}

		AudioClip Play(Flow flow)
		{
			// Get the input AudioClip and AudioSource from the graph
			var gameObject = flow.GetValue<GameObject>(GameObject);
			// An explicit AudioSource wins; otherwise one is taken from the GameObject, and a new
			// component is added if it has none.
			var audioSource = flow.GetValue<AudioSource>(AudioSource) ?? gameObject.GetOrAddComponent<AudioSource>();
			var audioClip = flow.GetValue<AudioClip>(AudioClip);

			// If no AudioSource is both provided and could be found, throw an exception
			if (audioSource == null)
			{
				throw new ArgumentException("Unable to find audio source");
			}

			// Tell the AudioSource to play the AudioClip
			audioSource.PlayOneShot(audioClip);
			return audioClip;
		}

		protected System.Collections.IEnumerator OnFlowCoroutine(Flow flow)
		{
			var audioClip = Play(flow);
			// Time.time is read right after PlayOneShot, so a 2.5 s clip started at Time.time 10
			// lets the wait end once Time.time reaches 12.5.
			var clipEndTime = Time.time + audioClip.length;

			yield return new WaitUntil(() => Time.time >= clipEndTime);
			yield return exit;
		}

		protected ControlOutput OnFlow(Flow flow)
		{
			Play(flow);

			return exit;
		}
	}

	[UnitCategory("Pelnovan")]
	public class StopSound : ActionBase
	{
		[DoNotSerialize]
		private ValueInput GameObject;

		[DoNotSerialize]
		private ValueInput AudioSource;

		protected override void Definition()
		{
			base.Definition();
			GameObject = ValueInput<GameObject>("GameObject", null);
			AudioSource = ValueInput<AudioSource>("AudioSource", null);
		}

		protected override ControlOutput OnFlow(Flow flow)
		{
			// Get the input AudioSource from the graph
			var gameObject = flow.GetValue<GameObject>(GameObject);
			// Unlike PlaySound, this only looks up an existing AudioSource and adds none, so an
			// object without one reaches the exception below.
			var audioSource = flow.GetValue<AudioSource>(AudioSource) ?? gameObject.GetComponent<AudioSource>();

			// If no AudioSource is both provided and could be found, throw an exception
			if (audioSource == null)
			{
				throw new ArgumentException("Unable to find audio source");
			}

			// Tell the AudioSource to stop
			audioSource.Stop();
			return exit;
		}
	}

	[UnitCategory("Pelnovan")]
	public class WaitSound : ActionBase2
	{
		[DoNotSerialize]
		private ValueInput GameObject;

		[DoNotSerialize]
		private ValueInput AudioSource;

		protected override void Definition()
		{
			base.Definition();
			GameObject = ValueInput<GameObject>("GameObject", null);
			AudioSource = ValueInput<AudioSource>("AudioSource", null);
		}

		protected override System.Collections.IEnumerator OnFlow(Flow flow)
		{
			// Get the input AudioSource from the graph
			var gameObject = flow.GetValue<GameObject>(GameObject);
			var auds = flow.GetValue<AudioSource>(AudioSource) ?? gameObject.GetComponent<AudioSource>();

			// If no AudioSource is both provided and could be found, throw an exception
			if (auds == null)
			{
				throw new ArgumentException("Unable to find audio source");
			}

			// Wait until the AudioSource stops playing, its clip or a one-shot
			yield return new WaitUntil(() => !auds.isPlaying);
			yield return exit;
		}
	}

}
