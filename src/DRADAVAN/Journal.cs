namespace DRADAVAN
{
    /// <summary>
    /// The application journal that Globals creates at load time and hands on.
    /// </summary>
    public class Journal
    {
    }
}
