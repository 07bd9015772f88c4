namespace KUtility
{
    /// <summary>
    /// The area of a terrain cell, named by TModuleCreator.
    /// </summary>
    public class MyRect
    {
    }
}
