/// <summary>
/// Turns spectrum arrays into magnitudes. Values are read as interleaved real and imaginary pairs
/// starting at index 2, so the first pair is skipped. There are float and double overloads, plus a
/// helper that widens floats to doubles.
/// </summary>
public static class Util
{
	/*Returns the magnitude of a set of frequency data over the audio spectrum*/
	public static float[] SpectrumMagnitude(float[] spectrum)
	{
		// The output length is (n - 2) / 2 with integer division. Ten values give four magnitudes,
		// from indexes 2–9, and an odd length drops the last value. Lengths 1 to 3 give an empty
		// result, and an empty input gives a size of -1, which throws.
		float[] fMagnitude = new float[(spectrum.Length - 2) / 2];
		for (int i = 0; i < fMagnitude.Length; ++i)
		{
			// For i = 0 the pair read is indexes 2 and 3, for i = 1 it is 4 and 5, and so on.
			int idx = i * 2 + 2;
			fMagnitude[i] = UnityEngine.Mathf.Sqrt(spectrum[idx] * spectrum[idx] + spectrum[idx + 1] * spectrum[idx + 1]);
		}
		return fMagnitude;
	}

	public static float[] SpectrumMagnitude(double[] spectrum)
	{
		float[] fMagnitude = new float[(spectrum.Length - 2) / 2];
		for (int i = 0; i < fMagnitude.Length; ++i)
		{
			int idx = i * 2 + 2;
			float re = (float)spectrum[idx];
			float im = (float)spectrum[idx + 1];
			fMagnitude[i] = UnityEngine.Mathf.Sqrt(re * re + im * im);
		}
		return fMagnitude;
	}

	public static double[] FloatsToDoubles(float[] input)
	{
		double[] res = new double[input.Length];
		for (int i = 0; i < input.Length; i++)
		{
			res[i] = input[i];
		}
		return res;
	}
}
