/*
 * Publishes global wind values each frame: the wind direction as CurrentForce, the clock's minute
 * angle, and the turbulence multipliers. turnForce reacts to how fast the minute hand is turned
 * and decays toward zero.
 */
using UnityEngine;

public class WindAndForce : QuameVioSingleton<WindAndForce> {
    public Clock clock;

    [Range(-1, 1)]
    public float windDir;
    [Range(-1, 1)]
    public float turnForce;
    [Range(0, 10)]
    public float turbulence;

    public static float CurrentForce;

    float oldAngle;
    float smoothDelta;

    public static float ClockAngle;

    private void Update()
    {
        float minuteAngle = clock.MinuteAngle;
        float diff = minuteAngle - oldAngle;

        // A jump larger than 2160 is taken as a wrap across a 4320 span. For example, moving from
        // 4300 to 20 gives a raw difference of −4280, which becomes 20 + (4320 − 4300) = 40.
        if (Mathf.Abs(diff) > 60 * 36) {
            if (clock.minuteAngle > 60 * 36) {
                diff = clock.MinuteAngle - oldAngle - (60 * 36 * 2);
            }
            else {
                diff = clock.MinuteAngle + ((60 * 36 * 2) - oldAngle);
            }
        }

        smoothDelta = Mathf.Lerp(smoothDelta, diff, Time.deltaTime * 10);
        oldAngle = clock.MinuteAngle;

        turnForce = Mathf.Clamp(turnForce + smoothDelta * -0.15f, -1, 1);
        turnForce = Mathf.Lerp(turnForce, 0, Time.deltaTime * 10);

        CurrentForce = windDir;
        ClockAngle = clock.MinuteAngle;

        TurbulenceMulti = QuameVioSingleton<WindAndForce>.Inst.turbulence + 1;
        FoliageMulti = QuameVioSingleton<WindAndForce>.Inst.turbulence * 3 + 1;
    }

    public static float TurbulenceMulti = 1;
    public static float FoliageMulti = 1;
}
