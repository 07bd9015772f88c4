namespace KUtility
{
    /// <summary>
    /// A triangle of a terrain cell, named by TModuleCreator.
    /// </summary>
    public class Triangle
    {
    }
}
