// Stand-in for UnityCar's Drivetrain: engine rpm, gears (0 reverse, 1 neutral, 2.. forward),
// automatic shifting and stalling. Drive() turns throttle into a push on the car, in m/s².
using System;
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
    public float maxPower = 150f, maxTorque = 260f, shiftUpRPM = 5500f, shiftDownRPM = 2500f, shiftTime = 0.3f;
    public float idleRPM = 800f, maxRPM = 7000f, mass = 1300f, wheelRadius = 0.33f, finalDriveRatio = 3.4f;
    public float[] gearRatios = { -3.2f, 0f, 3.6f, 2.2f, 1.5f, 1.1f, 0.85f };
    public bool canStall, automatic = true, autoClutch = true;
    public int gear = 1;
    public float rpm, throttle, clutch;
    public bool startEngine, running;

    public void Stop() { running = false; rpm = 0f; }

    public float Drive(float speed, float dt)
    {
        if (startEngine && !running) { running = true; rpm = idleRPM; }
        if (!running) { rpm = 0f; return 0f; }
        float ratio = gearRatios[gear] * finalDriveRatio;
        bool engaged = gear != 1 && (autoClutch || clutch < 0.5f);
        float wheel_rpm = Math.Abs(speed * ratio / (2f * (float)Math.PI * wheelRadius) * 60f);
        if (!engaged)
        {
            rpm = Mathf.Lerp(rpm, idleRPM + throttle * (maxRPM - idleRPM) * 0.7f, dt * 3f);
            return 0f;
        }
        if (!autoClutch && canStall && wheel_rpm < idleRPM * 0.5f && throttle < 0.3f) { Stop(); return 0f; }
        rpm = Math.Max(wheel_rpm, idleRPM);
        if (automatic && gear >= 2)
        {
            if (rpm > shiftUpRPM && gear < gearRatios.Length - 1) gear++;
            else if (rpm < shiftDownRPM && gear > 2) gear--;
        }
        if (rpm >= maxRPM) return 0f;
        float torque = Math.Min(maxTorque, maxPower * 7120f / Math.Max(rpm, 1000f)) * throttle;
        return torque * ratio / wheelRadius / mass;
    }
}
