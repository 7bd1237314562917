/*
 * Stores two editable animation curves as an asset: one rises from 0 to 1 over a unit span, the
 * other falls from 1 to 0 by 0.2.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName ="MovementDataCurve", menuName ="ScriptableObjects/SpawnManagerScriptableObject",order =1)]
public class MovementCurveData : ScriptableObject
{
    public AnimationCurve moveAccelCurve = new AnimationCurve(new Keyframe(0, 0, 0, 5), new Keyframe(1, 1));
    public AnimationCurve moveDecelCurve = new AnimationCurve(new Keyframe(0, 1, 0, -10), new Keyframe(0.2f, 0));
}
