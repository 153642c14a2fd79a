/*
 * Singleton holding named animation curves set in the inspector; GetCurve returns the first entry
 * whose name matches, by linear search, or null when none does.
 */
using UnityEngine;

public class AnimCurves : QuameVioSingleton<AnimCurves> {
    public Curve[] curves;
    
    public static AnimationCurve GetCurve(CurveName curveName) {
        for (var i = 0; i < Inst.curves.Length; i++)
            if (Inst.curves[i].curveName == curveName) return Inst.curves[i].animCurve;
        return null;
    }

    public enum CurveName {
        None,
        TapAnimX,
        TapAnimY,
        MoveAnimX,
        MoveAnimY
    }
    
    [System.Serializable] public class Curve {
        public CurveName curveName;
        public AnimationCurve animCurve;
    }
}
