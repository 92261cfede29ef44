namespace DORVETOR.Properties
{
    /// <summary>
    /// Texts the code uses outside the resource dictionaries.
    /// </summary>
    public static class Resources
    {
        public static string All => "All";
    }
}
