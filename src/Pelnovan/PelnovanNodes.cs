/*
 * Defines Bolt visual-scripting units and a Timeline subtitle track. Teleport and GrantAchievement
 * run at once and continue through exit. Zoom is a coroutine unit: it pushes a game-state layer,
 * animates a camera toward a target and back over several frames, then pops the layer before exit.
 * On the Timeline side, SubtitleTrack clips are SubtitleData assets, each of which creates a
 * SubtitleDataPlayable from its settings. The SubtitleMixer created for each track blends the
 * active clips every frame into the string and color of the bound UI Text.
 */
using Bolt;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using System.Runtime.CompilerServices;
using System;
using System.IO;
using Ludiq;

namespace Pelnovan {
  [UnitCategory("Pelnovan")]
  public class Teleport : ActionBase
  {
      [DoNotSerialize] // Turn off default value boxing to prevent requirement of parameterless constructor in serializer.
      private ValueInput Teleportee;

      [DoNotSerialize] // Turn off default value boxing to prevent requirement of parameterless constructor in serializer.
      private ValueInput Destination;

      [DoNotSerialize] // Turn off default value boxing to prevent requirement of parameterless constructor in serializer.
      private ValueInput SetPosition;

      [DoNotSerialize] // Turn off default value boxing to prevent requirement of parameterless constructor in serializer.
      private ValueInput SetRotation;

      /// <summary>
      /// Position copying defaults to on and rotation copying to off, so an unchanged unit moves
      /// the teleportee without turning it.
      /// </summary>
      protected override void Definition() {
          base.Definition();
          Teleportee = ValueInput(nameof(Teleportee), default(GameObject));
          Destination = ValueInput(nameof(Destination), default(GameObject));
          SetPosition = ValueInput(nameof(SetPosition), true);
          SetRotation = ValueInput(nameof(SetRotation), false);
      }

      protected override ControlOutput OnFlow(Flow flow) {
          UnityEngine.GameObject teleportee = flow.GetValue<UnityEngine.GameObject>(Teleportee);
          UnityEngine.GameObject destination = flow.GetValue<UnityEngine.GameObject>(Destination);
          bool setPosition = flow.GetValue<bool>(SetPosition);
          bool setRotation = flow.GetValue<bool>(SetRotation);

          // Neither object is null-checked, so both inputs must be connected whenever either flag
          // is on; with both flags off the unit only passes control on.
          if (setPosition) {
              teleportee.transform.position = destination.transform.position;
          }
          if (setRotation) {
              teleportee.transform.rotation = destination.transform.rotation;
          }

          return exit;
      }
  }

  [UnitCategory("Pelnovan")]
  public class Zoom : ActionBase2 {
      [DoNotSerialize] // Turn off default value boxing to prevent requirement of parameterless constructor in serializer.
      private ValueInput CharacterController;

      [DoNotSerialize] // Turn off default value boxing to prevent requirement of parameterless constructor in serializer.
      private ValueInput Camera;

      [DoNotSerialize] // Turn off default value boxing to prevent requirement of parameterless constructor in serializer.
      private ValueInput Target;

      [DoNotSerialize] // Turn off default value boxing to prevent requirement of parameterless constructor in serializer.
      private ValueInput ZoomInDuration;

      [DoNotSerialize] // Turn off default value boxing to prevent requirement of parameterless constructor in serializer.
      private ValueInput WaitDuration;

      [DoNotSerialize] // Turn off default value boxing to prevent requirement of parameterless constructor in serializer.
      private ValueInput ZoomOutDuration;

      [DoNotSerialize] // Turn off default value boxing to prevent requirement of parameterless constructor in serializer.
      private ValueInput StartingDistance;

      protected override void Definition() {
          base.Definition();
          CharacterController = ValueInput(nameof(CharacterController), default(UnityEngine.CharacterController));
          Camera = ValueInput(nameof(Camera), default(UnityEngine.GameObject));
          Target = ValueInput(nameof(Target), default(UnityEngine.GameObject));
          ZoomInDuration = ValueInput(nameof(ZoomInDuration), 0.6f);
          WaitDuration = ValueInput(nameof(WaitDuration), 0.5f);
          ZoomOutDuration = ValueInput(nameof(ZoomOutDuration), 1.0f);
          StartingDistance = ValueInput(nameof(StartingDistance), 0.2f);
      }

      /// <summary>
      /// The camera's pose when the coroutine starts is both where the zoom-in begins and where the
      /// zoom-out ends, so the camera comes back to it.
      /// </summary>
      public static IEnumerator StartZoomOut(
          Flow flow,
          UnityEngine.CharacterController player,
          UnityEngine.GameObject camera,
          UnityEngine.GameObject target,
          float zoomInDuration,
          float duration,
          float inactiveDuration,
          float startingDistance
      ) {
        var currentTime = 0f;
          var targetPosition = target.transform.position;
          var targetRotation = target.transform.rotation;

          var finalPosition = camera.transform.position;
          var finalRotation = camera.transform.rotation;

          // This push is undone only by the PopState after the zoom-out, through its own handle,
          // so the layer held in the PelnovanInteractable's oldState stays.
          FlatGameEnv oldEnv = null;
          State.PushState(new GameEnv(null, false, null, false, null, null, null), ref oldEnv);

          // The close-up pose stops short of the target, because startingDistance is the fraction
          // of the way back toward the camera. For example, a target at z=10, a camera at z=0 and
          // startingDistance 0.2 give a close-up at z=8, and rotations are blended by the same
          // fraction.
          targetPosition = Vector3.Lerp(targetPosition, finalPosition, startingDistance);
          targetRotation = Quaternion.Lerp(targetRotation, finalRotation, startingDistance);

          // Zoom in
          currentTime = 0f;
          do {
              currentTime += Time.deltaTime;
              // Clamping makes the last frame land exactly on t = 1, so the camera reaches the
              // close-up pose before the loop ends; at 60 fps a 0.6 s zoom-in takes about 36
              // frames.
              currentTime = Mathf.Min(currentTime, zoomInDuration);
              camera.transform.position = Vector3.Lerp(finalPosition, targetPosition, currentTime / zoomInDuration);
              camera.transform.rotation = Quaternion.Lerp(finalRotation, targetRotation, currentTime / zoomInDuration);
              yield return null;
          } while (currentTime < zoomInDuration);

          // Wait inactive
          currentTime = 0f;
          // Like the other phases, this do-while yields at least one frame, and the time is not
          // clamped because nothing is interpolated while waiting.
          do {
              currentTime += Time.deltaTime;
              yield return null;
          } while (currentTime < inactiveDuration);

          // Zoom out
          currentTime = 0f;
          do {
              currentTime += Time.deltaTime;
              currentTime = Mathf.Min(currentTime, duration);
              // The same interpolation runs in reverse, from the close-up back to the pose
              // captured at the start.
              camera.transform.position = Vector3.Lerp(targetPosition, finalPosition, currentTime / duration);
              camera.transform.rotation = Quaternion.Lerp(targetRotation, finalRotation, currentTime / duration);
              yield return null;
          } while (currentTime < duration);

          // Pops the layer pushed above through the same oldEnv handle, after the camera has
          // returned.
          State.PopState(ref oldEnv);
      }

      /// <summary>
      /// Reads every port once, before any frame of the zoom, so later changes to the inputs don't
      /// affect a zoom that is already running.
      /// </summary>
      protected override IEnumerator OnFlow(Flow flow) {
          var player = flow.GetValue<UnityEngine.CharacterController>(CharacterController);
          var camera = flow.GetValue<UnityEngine.GameObject>(Camera);
          var target = flow.GetValue<UnityEngine.GameObject>(Target);
          var zoomInDuration = flow.GetValue<float>(ZoomInDuration);
          var zoomOutDuration = flow.GetValue<float>(ZoomOutDuration);
          var waitDuration = flow.GetValue<float>(WaitDuration);
          var startingDistance = flow.GetValue<float>(StartingDistance);

          yield return StartZoomOut(flow, player, camera, target, zoomInDuration, zoomOutDuration, waitDuration, startingDistance);
          yield return exit;
      }
  }

  [UnitCategory("Pelnovan")]
  public class GrantAchievement : ActionBase {
      /// <summary>
      /// Set in the unit's header in the graph editor rather than through a value port, so a given
      /// unit always grants the same achievement name.
      /// </summary>
      [Inspectable, UnitHeaderInspectable("AchievementToGrant")]
      public string AchievementToGrant;

      protected override void Definition() {
          base.Definition();
      }

      protected override ControlOutput OnFlow(Flow flow) {
          SteamManager.GrantAchivement(AchievementToGrant);

          return exit;
      }
  }

  [Serializable]
  public class SubtitleDataPlayable : PlayableBehaviour {
    public string text = "A Subtitle";
    public Color color = Color.white;
  }

  [Serializable]
  public class SubtitleData : PlayableAsset, ITimelineClipAsset {
    /// <summary>
    /// subtitleData is passed as the template, so each playable created for a clip starts from that
    /// clip's text and color.
    /// </summary>
    public override Playable CreatePlayable(PlayableGraph graph, GameObject go) {
        return ScriptPlayable<SubtitleDataPlayable>.Create(graph, subtitleData);
    }

    /// <summary>
    /// Blending lets clips overlap and crossfade, which the mixer turns into a text switch and an
    /// alpha fade; Extrapolation lets a clip's state extend past its ends.
    /// </summary>
    public ClipCaps clipCaps {
        get { return ClipCaps.Blending | ClipCaps.Extrapolation; }
    }
    public SubtitleDataPlayable subtitleData = new SubtitleDataPlayable();
  }

  public class SubtitleMixer : PlayableBehaviour {
      public override void ProcessFrame (Playable handle, FrameData info, object playerData) {
          // Returns early when the track is bound to nothing or to an object that is not a Text,
          // and leaves any Text untouched.
          Text trackBinding = playerData as Text;
          if (trackBinding == null) {
              return;
          }
          // Starts from empty and fully transparent, so if no clip is playing this frame the Text
          // is cleared and hidden.
          var text = string.Empty;
          var color = new Color(0, 0, 0, 0);
          var inputCount = handle.GetInputCount();
          for (int i = 0; i < inputCount; i++) {
              Playable inputPlayableHandle = handle.GetInput(i);
              var weight = handle.GetInputWeight(i);
              if (inputPlayableHandle.IsValid() && inputPlayableHandle.GetPlayState() == PlayState.Playing && weight > 0)
              {
                  // The cast relies on the track accepting only SubtitleData clips, whose
                  // playables are ScriptPlayable<SubtitleDataPlayable>.
                  var inputPlayable = (ScriptPlayable<SubtitleDataPlayable>)inputPlayableHandle;
                  SubtitleDataPlayable inputBehaviour = inputPlayable.GetBehaviour();
                  if (inputBehaviour != null) {
                      // Only a clip holding more than half the weight sets the text and RGB; at an
                      // exact 0.5/0.5 crossfade neither clip does, and if several clips qualify,
                      // the later input wins.
                      if (weight > 0.5) {
                            text = inputBehaviour.text;
                            color.r = inputBehaviour.color.r;
                            color.g = inputBehaviour.color.g;
                            color.b = inputBehaviour.color.b;
                      }
                      // Alpha ramps from 0 at weight 0.5 to the clip's full alpha at weight 1. For
                      // example, alpha 1 at weight 0.75 gives 1*2*(0.75-0.5) = 0.5, while weight
                      // 0.3 adds nothing, so a crossfade passes through a fully transparent
                      // midpoint.
                      color.a += inputBehaviour.color.a * 2 * (Mathf.Max(0.5f, weight) - 0.5f);
                  }
              }
          }
          trackBinding.text = text;
          trackBinding.color = color;
      }
  }

  [TrackColor(0.9f, 0.4f, 0.1f)]
  [TrackClipType(typeof(SubtitleData))]
  [TrackBindingType(typeof(Text))]
  public class SubtitleTrack : TrackAsset {
      /// <summary>
      /// Creates one mixer with one input per clip on the track, and Timeline feeds each clip's
      /// playable and weight into these inputs.
      /// </summary>
      public override Playable CreateTrackMixer (PlayableGraph graph, GameObject go, int inputCount) {
        return ScriptPlayable<SubtitleMixer>.Create(graph, inputCount);
      }
  }
}
