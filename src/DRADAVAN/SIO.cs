using System;
using System.IO.Ports;

namespace DRADAVAN
{
    /// <summary>
    /// Serial port settings as the settings file holds them: the names of the System.IO.Ports
    /// values. Encoding empty or unknown text throws, so that the caller's default applies.
    /// </summary>
    public static class SIO
    {
        public static Handshake Handshake_Encode(string theText)
        {
            return (Handshake)Enum.Parse(typeof(Handshake), theText);
        }

        public static Parity Parity_Encode(string theText)
        {
            return (Parity)Enum.Parse(typeof(Parity), theText);
        }

        public static StopBits StopBits_Encode(string theText)
        {
            return (StopBits)Enum.Parse(typeof(StopBits), theText);
        }

        public static string Handshake_Decode(Handshake theHandshake)
        {
            return theHandshake.ToString();
        }

        public static string Parity_Decode(Parity theParity)
        {
            return theParity.ToString();
        }

        public static string StopBits_Decode(StopBits theStopBits)
        {
            return theStopBits.ToString();
        }
    }
}
