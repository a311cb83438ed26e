/*
 * Asset pairing a sprite with a curve that starts flat at 0.5 from 0 to 1.
 */
using UnityEngine;

[ CreateAssetMenu( menuName = "Data/GraphCurveData" ) ]
public class GraphCurveData : ScriptableObject {

    public Sprite sprite;

    [AnimationCurveClamp]
    public AnimationCurve curve = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(1f, 0.5f));
}
