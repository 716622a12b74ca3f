using DRADAVAN;

namespace ObneVia
{
    /// <summary>
    /// The station's main window: the basic application menu and status area.
    /// </summary>
    public class MainForm : BasicApp
    {
        public MainForm()
        {
            Initialize();
        }
    }
}
