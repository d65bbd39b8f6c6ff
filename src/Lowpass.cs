/*
 * One-pole low-pass filter: each output keeps fraction a of the previous output and adds fraction
 * b of the input.
 */
using System;

public class LowPass
{
    double a;
    double b;
    double z;

	public LowPass(double smoothingTimeInMs, double samplingRate)
    {
		a = Math.Exp(-2 * Math.PI / (smoothingTimeInMs * 0.001 * samplingRate));
        b = 1.0 - a;
        z = 0;
    }

    public double Process(double v)
    {
        return z = v * b + z * a;
    }
}
