// Plain stand-in for Internet Explorer automation (SHDocVw): it opens no window; it records where
// it was sent in LocationURL and appends "InternetExplorer <url>" to stubs.log in the working
// folder.
using System.IO;

namespace SHDocVw
{
    public class InternetExplorer
    {
        public bool Visible { get; set; }

        public string LocationURL { get; private set; }

        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData)
        {
            LocationURL = URL.ToString();
            File.AppendAllText("stubs.log", "InternetExplorer " + LocationURL + "\n");
        }

        public void Quit()
        {
            Visible = false;
        }
    }
}
