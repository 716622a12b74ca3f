namespace DRADAVAN
{
    /// <summary>
    /// State of a UDP or TCP link, as TCPIP.Show_IP_Status names it.
    /// </summary>
    public enum IP_Status
    {
        IP_Inactive,
        IP_UDP_Active,
        IP_TCP_Active,
        IP_TCP_Connected,
        IP_Error,
        IP_Unknown
    }

    /// <summary>
    /// Receives the text that a link received; it runs on the link's own thread.
    /// </summary>
    public delegate void ReceiveRoutine(string theString);

    /// <summary>
    /// Tells that a link changed; the caller reads the link's Message and IPStatus.
    /// </summary>
    public delegate void NotifyRoutine();
}
