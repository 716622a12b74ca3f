namespace DRADAVAN
{
    /// <summary>
    /// Result of the XML document, settings table and callsign lookup functions.
    /// </summary>
    public enum AppErrorCode
    {
        APP_OK,
        APP_Error,
        APP_Error_Exception,
        APP_Error_NoURL,
        APP_Error_NoDocument,
        APP_Error_NoFilename,
        APP_Error_NoSearchKey_QRZ,
        APP_Error_NoUserID_QRZ,
        APP_Error_NoPassword_QRZ
    }

    /// <summary>
    /// Which text of a node XML.XML_GetNodeText returns.
    /// </summary>
    public enum XmlNodeTextOption
    {
        XNTO_Default,
        XNTO_FirstText,
        XNTO_AllText,
        XNTO_InnerText,
        XNTO_InnerXml,
        XNTO_FirstChildValue,
        XNTO_FirstChildInnerText,
        XNTO_FirstChildInnerXml
    }
}
