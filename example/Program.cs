// DECLARATION ONLY (issue 8 fills it).
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
