namespace ExtentionMethod
{
    /// <summary>
    /// Home of the project's extension methods; none are in use.
    /// </summary>
    public static class ExtentionMethods
    {
    }
}
