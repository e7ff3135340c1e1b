using UnityEngine;

// Hybrid multifractal over 2D gradient (Perlin) noise: octaves of noise at growing frequencies
// (by lacunarity) and falling amplitudes (by H), each weighted by the sum so far, so that
// rough places grow rougher and smooth ones stay smooth.
public class FractalNoise
{
    static readonly int[] perm = Permutation();

    readonly float[] amplitudes;
    readonly float lacunarity;
    readonly float octaves;

    public FractalNoise(float H, float lacunarity, float octaves)
    {
        this.lacunarity = lacunarity;
        this.octaves = octaves;
        amplitudes = new float[(int)octaves + 1];
        for (int i = 0; i < amplitudes.Length; i++)
            amplitudes[i] = Mathf.Pow(lacunarity, -i * H);
    }

    public float HybridMultifractal(float x, float y, float offset)
    {
        float result = (Noise(x, y) + offset) * amplitudes[0];
        float weight = result;
        int i = 1;
        for (; i < (int)octaves && weight > 0.001f; i++)
        {
            x *= lacunarity;
            y *= lacunarity;
            float signal = (Noise(x, y) + offset) * amplitudes[i];
            result += Mathf.Min(weight, 1f) * signal;
            weight = Mathf.Min(weight, 1f) * signal;
        }
        // The fraction of an octave left adds that share of one more.
        float rest = octaves - (int)octaves;
        if (rest > 0)
            result += rest * Noise(x * lacunarity, y * lacunarity) * amplitudes[i];
        return result;
    }

    static int[] Permutation()
    {
        int[] p = new int[512];
        System.Random random = new System.Random(1);
        for (int i = 0; i < 256; i++)
            p[i] = i;
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int t = p[i];
            p[i] = p[j];
            p[j] = t;
        }
        for (int i = 0; i < 256; i++)
            p[i + 256] = p[i];
        return p;
    }

    // Gradient noise: zero at each lattice point, blending the slopes of its four corners.
    static float Noise(float x, float y)
    {
        int xi = Mathf.FloorToInt(x), yi = Mathf.FloorToInt(y);
        float fx = x - xi, fy = y - yi;
        xi &= 255;
        yi &= 255;
        float u = Fade(fx), v = Fade(fy);
        float a = Mathf.Lerp(Slope(perm[perm[xi] + yi], fx, fy), Slope(perm[perm[xi + 1] + yi], fx - 1, fy), u);
        float b = Mathf.Lerp(Slope(perm[perm[xi] + yi + 1], fx, fy - 1), Slope(perm[perm[xi + 1] + yi + 1], fx - 1, fy - 1), u);
        return Mathf.Lerp(a, b, v);
    }

    static float Fade(float t)
    {
        return t * t * t * (t * (t * 6 - 15) + 10);
    }

    // The dot product with the corner's gradient, one of 16 directions around the circle.
    static float Slope(int hash, float x, float y)
    {
        float angle = (hash & 15) * (Mathf.PI / 8);
        return Mathf.Cos(angle) * x + Mathf.Sin(angle) * y;
    }
}
