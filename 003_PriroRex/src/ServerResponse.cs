/*
 * Wraps a server reply as an integer type and a message, read from the responseType and
 * responseMessage children of the XML root or passed in directly. In the XML constructors, a
 * missing or non-integer type or a missing message becomes type 0 with a client-side message.
 * LicenseUi and LicenseUiLauncher treat -1 as failure and any other type as success.
 */
using UnityEngine;
using System.Xml.Linq;
using System;

public class ServerResponse
{
    private string responseMessage;
    private int responseType;
    private XDocument xml;
    /// <summary>
    /// Any parse exception, including one from null input, gives type 0. The two checks are
    /// independent, so a bad type with a present message keeps the server's message: a responseType
    /// of "x" with a responseMessage of "ok" gives 0 and "ok".
    /// </summary>
    public ServerResponse(string xmlcode)
    {
        try
        {
            xml = XDocument.Parse(xmlcode);
            if (xml.Root.Element("responseType") == null || !int.TryParse(xml.Root.Element("responseType").Value, out responseType))
            {
                responseType = 0;
                responseMessage = "Client: Invalid Server Response Type";
            }
            if (xml.Root.Element("responseMessage") == null)
            {
                responseType = 0;
                responseMessage = "Client: Invalid Server Response Message";
            }
            else
            {
                responseMessage = xml.Root.Element("responseMessage").Value;
            }
        }
        catch (System.Exception e)
        {
            responseType = 0;
            responseMessage = "Client: Invalid Server Response";
        }
    }
    /// <summary>
    /// No exception handling here. Because of else-if, a bad type is not overwritten by the
    /// message: the same "x"/"ok" input gives 0 and "Client: Invalid Server Response".
    /// </summary>
    public ServerResponse(XDocument xml)
    {
        this.xml = xml;
        if (xml.Root.Element("responseType") == null || !int.TryParse(xml.Root.Element("responseType").Value, out responseType))
        {
            responseType = 0;
            responseMessage = "Client: Invalid Server Response";
        }
        else if (xml.Root.Element("responseMessage") == null)
        {
            responseType = 0;
            responseMessage = "Client: Invalid Server Response";
        }
        else
        {
            responseMessage = xml.Root.Element("responseMessage").Value;
        }
    }
    public ServerResponse(int type, string msg)
    {
        responseType = type;
        responseMessage = msg;
    }
    public string ResponseMessage
    {
        get
        {
            return responseMessage;
        }
    }
    public int ResponseType
    {
        get
        {
            return responseType;
        }
    }
    /// <summary>
    /// Returns the root element, not the document.
    /// </summary>
    public XElement XML
    {
        get
        {
            return xml.Root;
        }
    }
}
