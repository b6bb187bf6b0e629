// Stand-in for the alglib numeric library (not served): the real FFT, handed on to MathNet.Numerics.
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

public static class alglib
{
	public struct complex
	{
		public double x, y;
	}

	/// <summary>Forward transform of real data, unscaled, every one of its n outputs.</summary>
	public static void fftr1d(double[] a, out complex[] f)
	{
		Complex[] c = new Complex[a.Length];
		for (int i = 0; i < a.Length; i++) c[i] = new Complex(a[i], 0);
		Fourier.Forward(c, FourierOptions.Matlab);
		f = new complex[a.Length];
		for (int i = 0; i < a.Length; i++) f[i] = new complex { x = c[i].Real, y = c[i].Imaginary };
	}
}
