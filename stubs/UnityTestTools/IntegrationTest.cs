// Stand-in for Unity Test Tools' IntegrationTest (an editor testing add-on): a scene's test behaviour reports its pass here.
public static class IntegrationTest
{
    public static bool Passed { get; private set; }

    public static void Pass()
    {
        Passed = true;
    }
}
