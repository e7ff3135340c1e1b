/*
 * Gives smooth, time-driven pseudo-random values from one shared FractalNoise, created on first
 * use; speed scales how fast the sampled point moves with Time.time.
 */
using UnityEngine;
 
public class SmoothRandom
{
    static FractalNoise s_Noise;
 
	public static Vector3 GetVector3(float speed)
    {
		float t = Time.time * 0.01f * speed;
        return new Vector3(Get().HybridMultifractal(t, 15.73f, 0.58f),
					       Get().HybridMultifractal(t, 63.94f, 0.58f),
                           Get().HybridMultifractal(t, 0.2f, 0.58f));
    }
 
    public static float Get(float speed)
    {
		float t = Time.time * 0.01f * speed;

	    // The extra factor of 0.01 makes this move 100 times slower than GetVector3 at the same
	    // speed.
	    return Get().HybridMultifractal(t * 0.01f, 15.7f, 0.65f);
    }
    
    static FractalNoise Get()
    {
        if (s_Noise == null)
            s_Noise = new FractalNoise(1.27f, 2.04f, 8.36f);
        return s_Noise;
    }
}
