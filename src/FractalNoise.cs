// DECLARATION ONLY (issue 7 fills it).
public class FractalNoise
{
    public FractalNoise(float H, float lacunarity, float octaves) { }
    public float HybridMultifractal(float x, float y, float offset) { return 0; }
}
