// Stand-in for the streamer's SOAP database web service (namespace http://streamservice.pelrolin.com/),
// an outside server that is not in the tree. It serves over SOAP 1.1 the three operations that
// 012_MediaStreamerService calls through its generated client (src/MediaStreamerDB/MediaStreamerDBSoap.cs):
// GetMediaFile, GetHost and UpdateHost, with DataTable results written as schema + diffgram the way
// an ASMX service writes them. Its data are two text files:
//   media files list: one line per file, "<file guid> <media type> <path>" (media type 0 video,
//                     1 audio, 2 image); lines starting with # are skipped.
//   hosts list:       one line per host, "<host guid> <port> <remote ip> <local ip>"; a line may be
//                     written by hand with only the guid and the port. UpdateHost adds or rewrites
//                     the host's line with the caller's address as the remote ip.
namespace MediaStreamerDB
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Serves GetMediaFile, GetHost and UpdateHost over SOAP 1.1 from the media files and hosts lists.
    /// </summary>
    public class MediaStreamerDBServer
    {
        public const string SERVICENAMESPACE = "http://streamservice.pelrolin.com/";
        private const string SOAPNAMESPACE = "http://schemas.xmlsoap.org/soap/envelope/";

        private string m_MediaFilesPath;
        private string m_HostsPath;
        private HttpListener m_Listener;
        private Thread m_ListenThread;
        private object m_HostsLock = new object();

        /// <summary>
        /// Initializes a new instance of the MediaStreamerDBServer class.
        /// </summary>
        /// <param name="mediaFilesPath">The media files list.</param>
        /// <param name="hostsPath">The hosts list.</param>
        public MediaStreamerDBServer(string mediaFilesPath, string hostsPath)
        {
            m_MediaFilesPath = mediaFilesPath;
            m_HostsPath = hostsPath;
        }

        /// <summary>
        /// Starts answering on the given url prefix, for example http://127.0.0.1:18731/.
        /// </summary>
        public void Start(string prefix)
        {
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add(prefix);
            m_Listener.Start();
            m_ListenThread = new Thread(Listen);
            m_ListenThread.IsBackground = true;
            m_ListenThread.Start();
        }

        /// <summary>
        /// Stops answering.
        /// </summary>
        public void Stop()
        {
            m_Listener.Close();
        }

        private void Listen()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    break;
                }
                ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string operation = "";
            byte[] body;
            int status = 200;
            try
            {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
                ns.AddNamespace("soap", SOAPNAMESPACE);
                XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);
                operation = call.LocalName;
                object result;
                if (operation == "GetMediaFile")
                    result = GetMediaFile(new Guid(Argument(call, "fileid")), XmlConvert.ToInt32(Argument(call, "flags")));
                else if (operation == "GetHost")
                    result = GetHost(new Guid(Argument(call, "hostid")), XmlConvert.ToInt32(Argument(call, "flags")));
                else if (operation == "UpdateHost")
                    result = UpdateHost(new Guid(Argument(call, "hostid")), Argument(call, "localip"), XmlConvert.ToInt32(Argument(call, "port")), context.Request.RemoteEndPoint.Address.ToString());
                else
                    throw new NotSupportedException("Unknown operation " + operation);
                body = WriteEnvelope(operation, result);
            }
            catch (Exception ex)
            {
                status = 500;
                body = WriteFault(ex.Message);
            }
            Console.WriteLine("{0} {1} {2}", DateTime.Now.ToString("s"), operation, status);

            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private static string Argument(XmlElement call, string name)
        {
            foreach (XmlNode node in call.ChildNodes)
            {
                if (node.LocalName == name)
                    return node.InnerText;
            }
            throw new ArgumentException("Missing argument " + name);
        }

        /// <summary>
        /// Looks the file up in the media files list: a table with Path and MediaType, empty when unknown.
        /// </summary>
        public DataTable GetMediaFile(Guid fileid, int flags)
        {
            DataTable table = new DataTable("MediaFile");
            table.Columns.Add("Path", typeof(string));
            table.Columns.Add("MediaType", typeof(int));
            foreach (string[] fields in ReadList(m_MediaFilesPath, 3))
            {
                if (new Guid(fields[0]) == fileid)
                {
                    table.Rows.Add(fields[2], int.Parse(fields[1]));
                    break;
                }
            }
            return table;
        }

        /// <summary>
        /// Looks the host up in the hosts list: a table with Port and RemoteIP, empty when unknown.
        /// </summary>
        public DataTable GetHost(Guid hostid, int flags)
        {
            DataTable table = new DataTable("Host");
            table.Columns.Add("Port", typeof(int));
            table.Columns.Add("RemoteIP", typeof(string));
            lock (m_HostsLock)
            {
                foreach (string[] fields in ReadList(m_HostsPath, 4))
                {
                    if (new Guid(fields[0]) == hostid)
                    {
                        table.Rows.Add(int.Parse(fields[1]), fields.Length > 2 ? fields[2] : "");
                        break;
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Records the host's port and addresses in the hosts list.
        /// </summary>
        public bool UpdateHost(Guid hostid, string localip, int port, string remoteip)
        {
            lock (m_HostsLock)
            {
                List<string> lines = new List<string>();
                foreach (string[] fields in ReadList(m_HostsPath, 4))
                {
                    if (new Guid(fields[0]) != hostid)
                        lines.Add(string.Join(" ", fields));
                }
                lines.Add(string.Format("{0} {1} {2} {3}", hostid, port, remoteip, localip));
                File.WriteAllLines(m_HostsPath, lines.ToArray());
            }
            return true;
        }

        private static List<string[]> ReadList(string path, int fieldCount)
        {
            List<string[]> list = new List<string[]>();
            if (!File.Exists(path))
                return list;
            foreach (string line in File.ReadAllLines(path))
            {
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#"))
                    continue;
                list.Add(trimmed.Split(new char[] { ' ', '\t' }, fieldCount, StringSplitOptions.RemoveEmptyEntries));
            }
            return list;
        }

        private static byte[] WriteEnvelope(string operation, object result)
        {
            return WriteSoap(delegate (XmlWriter writer)
            {
                writer.WriteStartElement(operation + "Response", SERVICENAMESPACE);
                writer.WriteStartElement(operation + "Result", SERVICENAMESPACE);
                if (result is IXmlSerializable)
                    ((IXmlSerializable)result).WriteXml(writer);
                else
                    writer.WriteString(XmlConvert.ToString((bool)result));
                writer.WriteEndElement();
                writer.WriteEndElement();
            });
        }

        private static byte[] WriteFault(string message)
        {
            return WriteSoap(delegate (XmlWriter writer)
            {
                writer.WriteStartElement("soap", "Fault", SOAPNAMESPACE);
                writer.WriteElementString("faultcode", "soap:Client");
                writer.WriteElementString("faultstring", message);
                writer.WriteEndElement();
            });
        }

        private static byte[] WriteSoap(Action<XmlWriter> writeBody)
        {
            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("soap", "Envelope", SOAPNAMESPACE);
                writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
                writer.WriteStartElement("soap", "Body", SOAPNAMESPACE);
                writeBody(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return stream.ToArray();
        }
    }
}
