/*
 * A ScriptableObject asset holding one AnimationCurve, created from the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CurveData", menuName = "ScriptableObjects/CurveData", order = 1)]
public class SingleCurveData : ScriptableObject
{
    public AnimationCurve Curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.25f, 0.3f), new Keyframe(0.5f, 1f));
}
