// Plain stand-in for Internet Explorer automation (SHDocVw): it opens no window; it appends
// "InternetExplorer <url>" to stubs.log in the working folder.
using System.IO;

namespace SHDocVw
{
    public class InternetExplorer
    {
        public bool Visible { get; set; }

        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData)
        {
            File.AppendAllText("stubs.log", "InternetExplorer " + URL + "\n");
        }

        public void Quit()
        {
            Visible = false;
        }
    }
}
