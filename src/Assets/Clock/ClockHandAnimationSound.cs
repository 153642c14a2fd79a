using UnityEngine;

// On the paper clock's minute hand, off until the clock has fallen: plays its sounds while the hand turns.
public class ClockHandAnimationSound : MonoBehaviour {
    public string startSound;
    public string stopSound;

    float lastAngle;
    bool turning;

    void OnEnable() {
        lastAngle = transform.localEulerAngles.z;
    }

    void Update() {
        var angle = transform.localEulerAngles.z;
        var moved = Mathf.Abs(Mathf.DeltaAngle(angle, lastAngle)) > 0.01f;
        lastAngle = angle;

        if (moved == turning) return;

        turning = moved;
        Singleton<AudioManager>.Instance.TriggerEvent(turning ? startSound : stopSound, gameObject);
    }
}
