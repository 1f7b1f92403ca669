/*
 * Runs a Windows service that serves media files over a raw TCP socket. It looks each requested
 * file GUID up through the SOAP database client and hands the connection to a response object
 * chosen by format parameter and media type. OnStart opens the database client, picks the port,
 * and starts the listener and a listening thread. It then launches three background workers: a
 * named-pipe control channel for settings and host ID, an hourly host update, and an hourly cache
 * cleanup. Every loop runs while m_KeepRunning is true, and m_ResponseList, guarded by its own
 * lock, tracks responses until they raise ResponseHandled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.ServiceProcess;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using MediaStreamerService.MediaStreamerDB;
using ValleTec.Core;
using System.IO.Pipes;
using System.Web;

namespace MediaStreamerService
{
    /// <summary>
    /// Every worker loop and the listener poll m_KeepRunning, so OnStart must set it before
    /// starting them, and OnStop clears it to end them.
    /// </summary>
    public class MainService : ServiceBase
    {
        #region Members

        /// <summary>
        /// Event log name and source used when OnStart registers the source and by every WriteEntry
        /// call in this class.
        /// </summary>
        public static readonly string LOGTYPE = "Application";
        public static readonly string LOGSOURCE = "123MediaStreamer";
        /// <summary>
        /// Read from the RemoteIP column of the host row in OnStart and passed only to HTSResponse;
        /// stays null when no host row exists.
        /// </summary>
        private string m_RemoteIPAddress;
        /// <summary>
        /// Holds -1 until OnStart assigns the listening port; the same value is reported by each
        /// UpdateHost call and given to HTSResponse.
        /// </summary>
        private int m_Port = -1;
        private bool m_KeepRunning;
        /// <summary>
        /// Collection of service responses in progress.
        /// </summary>
        private List<ServiceResponse> m_ResponseList = new List<ServiceResponse>();
        private TcpListener m_TCPServer;
        /// <summary>
        /// One SOAP client shared by the listener, the pipe worker and the host update worker.
        /// </summary>
        private MediaStreamerDBSoapClient m_DBClient = new MediaStreamerDBSoapClient();
        private BackgroundWorker m_PipeServerThread = new BackgroundWorker();
        private BackgroundWorker m_IPUpdateThread = new BackgroundWorker();
        private BackgroundWorker m_CacheFolderCleanupThread = new BackgroundWorker();
        private IContainer components;

        #endregion

        #region Constructor

        public MainService()
        {
            Properties.Settings.Default.Upgrade();
            // Reading this static member runs PackUriHelper's static setup, which registers the
            // pack URI scheme with Uri before WPF imaging code such as ImageResponse builds URIs.
            var foo = System.IO.Packaging.PackUriHelper.UriSchemePack;
            InitializeComponent();

            // Handlers are attached once here; OnStart only calls RunWorkerAsync, so each worker
            // runs its loop on a thread-pool thread.
            m_IPUpdateThread.DoWork += new DoWorkEventHandler(IPUpdateThread_DoWork);
            m_CacheFolderCleanupThread.DoWork += new DoWorkEventHandler(CacheFolderCleanupThread_DoWork);
            m_PipeServerThread.DoWork += new DoWorkEventHandler(PipeServerThread_DoWork);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Collects one pipe message: in message mode it keeps reading 4096-byte chunks until
        /// IsMessageComplete, so a 10000-byte message takes three reads; in byte mode a single Read
        /// is taken as the whole message. A stop request also ends the loop after the current read.
        /// </summary>
        private byte[] ReadMessage(PipeStream s)
        {
            byte[] buffer = new byte[4096];
            MemoryStream stream = new MemoryStream();
            do
            {
                int i = s.Read(buffer, 0, buffer.Length);
                // Only the i bytes actually read are copied, so a short final chunk adds no
                // leftover buffer contents.
                stream.Write(buffer, 0, i);
            } while (m_KeepRunning && s.ReadMode == PipeTransmissionMode.Message && !s.IsMessageComplete);
            return stream.ToArray();
        }

        /// <summary>
        /// Serves one client at a time on a single-instance pipe: each pass creates the pipe, waits
        /// for a connection, reads an action word and handles it. "setsettings" expects a second
        /// message in key=value&amp;key=value form, and "updatehost" expects a 16-byte GUID.
        /// </summary>
        private void PipeServerThread_DoWork(object sender, DoWorkEventArgs e)
        {
            while (m_KeepRunning)
            {
                NamedPipeServerStream serverControllerPipe = null;

                try
                {
                    //Mono has no message mode pipes: there each read is one message.
                    serverControllerPipe = new NamedPipeServerStream(@"\\.\pipe\123MediaStreamer", PipeDirection.InOut, 1, Type.GetType("Mono.Runtime") != null ? PipeTransmissionMode.Byte : PipeTransmissionMode.Message);
                    serverControllerPipe.WaitForConnection();
                    // ASCIIEncoding.UTF8 resolves to the inherited Encoding.UTF8, so actions and
                    // parameters are decoded as UTF-8 and compared case-sensitively.
                    string action = System.Text.ASCIIEncoding.UTF8.GetString(ReadMessage(serverControllerPipe));
                    if (action == "getsettings")
                    {
                        byte[] data = System.Text.ASCIIEncoding.UTF8.GetBytes(BuildSettingsData());
                        serverControllerPipe.Write(data, 0, data.Length);
                    }
                    else if (action == "setsettings")
                    {
                        string paramString = System.Text.ASCIIEncoding.UTF8.GetString(ReadMessage(serverControllerPipe));
                        SetSettings(BuildParameterDictionary(paramString));
                    }
                    else if (action == "updatehost")
                    {
                        byte[] hostData = ReadMessage(serverControllerPipe);
                        // The Guid byte-array constructor needs exactly 16 bytes; any other length
                        // throws, which lands in the catch and its one-second pause.
                        Guid hostID = new Guid(hostData);
                        // An unchanged host ID is ignored, so only a new ID is saved, reported to
                        // the database and followed by process exit.
                        if (Properties.Settings.Default.HostID != hostID)
                        {
                            Properties.Settings.Default.HostID = hostID;
                            Properties.Settings.Default.Save();
                            m_DBClient.UpdateHost(Properties.Settings.Default.HostID, Util.GetLocalIPAddress(), m_Port);
                            //if we just update the Host ID restart the service to refetch the port number.
                            Environment.Exit(0);
                            break;
                        }
                    }
                }
                catch
                {
                    //Pause before trying again so a pipe that keeps failing doesn't spin.
                    Thread.Sleep(1000);
                }
                // Runs after both success and failure, so every pass releases the single pipe
                // instance before the loop creates the next.
                if (serverControllerPipe != null)
                    serverControllerPipe.Close();
            }
        }

        /// <summary>
        /// Runs CleanCacheFolder once an hour while the service runs; any exception from it is
        /// swallowed so the worker keeps going.
        /// </summary>
        private void CacheFolderCleanupThread_DoWork(object sender, DoWorkEventArgs e)
        {
            while(m_KeepRunning)
            {
                try
                {
                    CleanCacheFolder();
                }
                catch{}
                //Sleep for 1 hour
                for(int i = 0; i < 36000; i++)
                {
                    // 36000 waits of 100 ms make the hour, and checking the flag after each wait
                    // lets OnStop end this worker within about 100 ms.
                    Thread.Sleep(100);
                    if(!m_KeepRunning)
                        break;
                }            
            }
        }

        /// <summary>
        /// Thread that updates the web server that the host's IP is still alive.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPUpdateThread_DoWork(object sender, DoWorkEventArgs e)
        {
            while (m_KeepRunning)
            {
                try
                {
                    // Reports the host ID, the address from Util.GetLocalIPAddress and the
                    // listening port; failures are ignored and retried on the next hourly pass.
                    m_DBClient.UpdateHost(Properties.Settings.Default.HostID, Util.GetLocalIPAddress(), m_Port);
                }
                catch { }
                //Sleep for 1 hour
                for (int i = 0; i < 36000; i++)
                {
                    // Same 36000 x 100 ms wait as the cache worker, so a stop is noticed within
                    // about 100 ms instead of after the full hour.
                    Thread.Sleep(100);
                    if (!m_KeepRunning)
                        break;
                }            
            }
        }

        /// <summary>
        /// Recurses through the Cache Folder and Cleans up when it grows past the maximum folder size.
        /// </summary>
        private void CleanCacheFolder()
        {
            //Don't cleanup the cache if we are doing something that uses it.
            if (m_ResponseList.Count > 0)
                return;

            // Measures the CacheData subfolder, whose name is appended to FixFolderPath's result
            // for the configured cache folder, and compares the size with CacheMaxSize.
            double folderSize = FileUtil.GetFolderSize(FileUtil.FixFolderPath(Properties.Settings.Default.CacheFolder) + "CacheData", true);
            // E.g. with three entries and a size just over the limit, one deletion that brings it
            // under the limit ends the recursion on the next call.
            if (folderSize > Properties.Settings.Default.CacheMaxSize)
            {
                DirectoryInfo currentDirectory = new DirectoryInfo(FileUtil.FixFolderPath(Properties.Settings.Default.CacheFolder) + "CacheData");
                DirectoryInfo[] childDirectories = currentDirectory.GetDirectories();
                FileInfo[] childFiles = currentDirectory.GetFiles();
                // Only the top level of CacheData is considered; each call deletes one entry,
                // whole directory trees included, then recurses to measure again.
                if (childDirectories.Length > 0 || childFiles.Length > 0)
                {
                    DirectoryInfo oldestDirectory = null;
                    if (childDirectories.Length > 0)
                    {
                        oldestDirectory = childDirectories[0];
                        for (int i = 1; i < childDirectories.Length; i++)
                        {
                            // With <= a later entry wins a tie on CreationTime, e.g. two
                            // directories created at the same moment leave the second one chosen.
                            if (DateTime.Compare(childDirectories[i].CreationTime, oldestDirectory.CreationTime) <= 0)
                                oldestDirectory = childDirectories[i];
                        }
                    }
                    FileInfo oldestFile = null;
                    if (childFiles.Length > 0)
                    {
                        oldestFile = childFiles[0];
                        for (int i = 1; i < childFiles.Length; i++)
                        {
                            if (DateTime.Compare(childFiles[i].CreationTime, oldestFile.CreationTime) <= 0)
                                oldestFile = childFiles[i];
                        }
                    }

                    //Delete the oldest directory or file.
                    if (oldestFile != null && oldestDirectory != null)
                    {
                        // When the oldest file and the oldest directory share a CreationTime, the
                        // file is deleted first.
                        if (DateTime.Compare(oldestFile.CreationTime, oldestDirectory.CreationTime) <= 0)
                            File.Delete(oldestFile.FullName);
                        else
                            Directory.Delete(oldestDirectory.FullName, true);
                    }
                    else if (oldestFile != null)
                        File.Delete(oldestFile.FullName);
                    else if (oldestDirectory != null)
                        Directory.Delete(oldestDirectory.FullName, true);

                    //Recurse
                    CleanCacheFolder();
                }
            }
        }

        /// <summary>
        /// Turns a query string into a dictionary, e.g. "format=jpg&amp;maxwidth=640" gives
        /// format→jpg and maxwidth→640. Keys and values lose leading and trailing spaces, slashes,
        /// question marks and equals signs; an empty string yields an empty dictionary.
        /// </summary>
        private static Dictionary<string, string> BuildParameterDictionary(string paramString)
        {
            Dictionary<string, string> paramDictionary = new Dictionary<string, string>();
            
            string[] parameters = paramString.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
            int index = 0;
            for (int i = 0; i < parameters.Length; i++)
            {
                index = parameters[i].IndexOf('=');
                // A part with no '=' stops parsing, so the parts after it are dropped, e.g.
                // "a=1&b&c=3" yields only a.
                if (index == -1)
                    break;
                string key = parameters[i].Substring(0,index).Trim(new char[] { ' ', '/', '?', '=' });
                // The value substring starts at the first '=', which the trim then removes;
                // "a=b=c" gives key a and value "b=c".
                string value = parameters[i].Substring(index).Trim(new char[] { ' ', '/', '?', '=' });
                // Add throws on a repeated key, so "a=1&a=2" fails the whole parse and the
                // caller's catch handles it.
                paramDictionary.Add(key, value);
            }
            return paramDictionary;
        }

        private void InitializeComponent()
        {
            this.ServiceName = "123MediaStreamer";
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// When implemented in a derived class, executes when a Start command is sent to the service by the Service Control Manager (SCM) or when the operating system starts (for a service that starts automatically). Specifies actions to take when the service starts.
        /// </summary>
        /// <param name="args">Data passed by the start command.</param>
        protected override void OnStart(string[] args)
        {
            //try using the service log first.
            try
            {
                // Creating an event source needs sufficient rights; a failure is ignored, and
                // later WriteEntry calls still name this source.
                if (!EventLog.SourceExists(LOGSOURCE))
                {
                    EventLog.CreateEventSource(LOGSOURCE, LOGTYPE);
                }
            }
            catch { }
 
            try
            {
                // Set before any thread starts so their while loops do not exit on the first
                // check.
                m_KeepRunning = true;
                TempManager.Init();
                DataTable hostTable;
                //Open the shared db client before the listener and the update thread can both use it at once.
                m_DBClient.Open();
                //If the host id is empty use the default port.
                if (Properties.Settings.Default.HostID == Guid.Empty)
                    m_Port = 12321;
                else//Get the port number from the db
                {
                    // An empty host ID, or a host ID with no row in the database, falls back to
                    // port 12321; otherwise the row supplies Port and RemoteIP.
                    hostTable = m_DBClient.GetHost(Properties.Settings.Default.HostID, 0);
                    if (hostTable.Rows.Count > 0)
                    {
                        // The Port column must hold an int, since the unboxing cast throws
                        // otherwise and the catch below stops the service.
                        m_Port = (int)hostTable.Rows[0]["Port"];
                        m_RemoteIPAddress = (string)hostTable.Rows[0]["RemoteIP"];
                    }
                    else
                        m_Port = 12321;
                }
                
                // The listener is started before ListenForSocket runs, since AcceptSocket needs a
                // started listener.
                m_TCPServer = new TcpListener(m_Port);
                m_TCPServer.Start();
                Thread socketThread = new Thread(ListenForSocket);
                socketThread.Start();
                // The three workers start only after the port is known, because the host update
                // and the pipe's updatehost both report m_Port.
                m_IPUpdateThread.RunWorkerAsync();
                m_CacheFolderCleanupThread.RunWorkerAsync();
                m_PipeServerThread.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // Any failure during startup is logged and the service stops itself instead of
                // running half started.
                EventLog.WriteEntry(LOGSOURCE, "An Exception Occurred duing OnStart:" + ex.Message);
                this.Stop();
            }
        }

        /// <summary>
        /// When implemented in a derived class, executes when a Stop command is sent to the service by the Service Control Manager (SCM). Specifies actions to take when a service stops running.
        /// </summary>
        protected override void OnStop()
        {
            // The flag is cleared and every response in progress gets OnCancel while holding the
            // list lock, the same lock ServiceResponse_ResponseHandled takes to remove finished
            // responses.
            lock (m_ResponseList)
            {
                m_KeepRunning = false;
                for (int i = 0; i < m_ResponseList.Count; i++)
                {
                    m_ResponseList[i].OnCancel();
                }
            }
            // Stopping the listener makes a blocked AcceptSocket throw; ListenForSocket swallows
            // it and exits because m_KeepRunning is now false.
            m_TCPServer.Stop();
            TempManager.DeInit();
        }

        /// <summary>
        /// Releases the resources used by the service.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Listens for a new incoming socket.
        /// </summary>
        public void ListenForSocket()
        {
            while (m_KeepRunning)
            {
                // Any exception not caught further in, such as one from AcceptSocket after OnStop,
                // is swallowed, and the loop checks m_KeepRunning again.
                try
                {
                    // Blocks until a client connects; the request is read with one Receive of at
                    // most 4096 bytes and decoded as ASCII, so only the request line in that first
                    // chunk matters.
                    Socket s = m_TCPServer.AcceptSocket();
                    if (s.Connected)
                    {
                        byte[] buffer = new byte[4096];
                        s.Receive(buffer, buffer.Length, SocketFlags.None);
                        string ret = System.Text.Encoding.ASCII.GetString(buffer);                       
                        string[] lines = ret.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        // The first line is split on spaces into method, URL and HTTP version,
                        // e.g. "GET /0f8fad5b-d9cb-469f-a165-70867728950e?format=jpg HTTP/1.1";
                        // fewer than three parts closes the socket without a reply.
                        string[] headers = lines[0].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        if (headers.Length < 3)
                        {
                            s.Close();
                            continue;
                        }
                        string type = headers[0];
                        string url = headers[1];
                        string httpVersion = headers[2];
                        // The URL is percent-decoded before the GUID and query are separated.
                        url = HttpUtility.UrlDecode(url);
                        if (type.ToLower() != "get")
                        {
                            //No other calls allowed at the moment.
                            BuildFileNotFoundResponse(url, httpVersion, s, m_ResponseList);
                        }
                        else
                        {
                            // Everything before '?' is the file GUID and everything after is the
                            // parameter string; without '?' the whole URL is the GUID and the
                            // parameters are empty.
                            int index = url.IndexOf("?");
                            if (index == -1)
                                index = url.Length;
                            Guid fileGuid = Guid.Empty;
                            // Trimming strips the leading slash, so only the GUID text reaches
                            // Guid.TryParse.
                            string fileGuidString = url.Substring(0, index).Trim(new char[] { ' ', '/', '?', '=' });

                            if (!Guid.TryParse(fileGuidString, out fileGuid))
                            {
                                EventLog.WriteEntry(LOGSOURCE, string.Format("Failed to parse the fileGuid. URL - {0}. ", fileGuidString));
                                BuildFileNotFoundResponse(url, httpVersion, s, m_ResponseList);
                            }
                            else
                            {
                                string paramString = url.Substring(index).Trim(new char[] { ' ', '/', '?', '=' });

                                try
                                {
                                    Dictionary<string, string> paramDictionary = BuildParameterDictionary(paramString);
                                    DataTable mediaFileTable = m_DBClient.GetMediaFile(fileGuid, 0);
                                    // A missing database row and a path that no longer exists on
                                    // disk both get the not-found response.
                                    if (mediaFileTable.Rows.Count == 0 || !File.Exists((string)mediaFileTable.Rows[0]["Path"]))
                                        BuildFileNotFoundResponse(url, httpVersion, s, m_ResponseList);
                                    else
                                    {
                                        // No format parameter, or format=original, sends the
                                        // stored file through OriginalFileResponse whatever its
                                        // media type.
                                        if (!paramDictionary.ContainsKey("format") || paramDictionary["format"] == "original")
                                        {
                                            OriginalFileResponse oResponse = new OriginalFileResponse();
                                            oResponse.ResponseHandled += ServiceResponse_ResponseHandled;
                                            oResponse.FilePath = (string)mediaFileTable.Rows[0]["Path"];
                                            oResponse.Parameters = paramDictionary;
                                            oResponse.URL = url;
                                            oResponse.HttpVersion = httpVersion;
                                            oResponse.ConnectedSocket = s;
                                            // Each response is subscribed to ResponseHandled and
                                            // added to the list under the lock before OnStart, so
                                            // one that finishes during OnStart still finds itself
                                            // in the list to be removed.
                                            lock (m_ResponseList) { m_ResponseList.Add(oResponse); }                                            
                                            oResponse.OnStart();

                                        }
                                        else
                                        {
                                            // MediaType 0 goes to HTSResponse when format is "hts"
                                            // and to VideoResponse otherwise, 1 goes to
                                            // AudioResponse, and any other value to ImageResponse.
                                            int mediaType = (int)mediaFileTable.Rows[0]["MediaType"];
                                            if (mediaType == 0)
                                            {
                                                if (paramDictionary["format"] == "hts")
                                                {
                                                    HTSResponse hResponse = new HTSResponse();
                                                    hResponse.ResponseHandled += ServiceResponse_ResponseHandled;
                                                    hResponse.FilePath = (string)mediaFileTable.Rows[0]["Path"];
                                                    hResponse.Parameters = paramDictionary;
                                                    hResponse.URL = url;
                                                    hResponse.FileGuid = fileGuid;
                                                    hResponse.HttpVersion = httpVersion;
                                                    hResponse.ConnectedSocket = s;
                                                    // Only the HTS response also receives the file GUID,
                                                    // the listening port and the remote address read in
                                                    // OnStart.
                                                    hResponse.Port = m_Port;
                                                    hResponse.IPAddress = m_RemoteIPAddress;
                                                    lock (m_ResponseList) { m_ResponseList.Add(hResponse); }
                                                    hResponse.OnStart();
                                                }
                                                else
                                                {
                                                    VideoResponse vResponse = new VideoResponse();
                                                    vResponse.ResponseHandled += ServiceResponse_ResponseHandled;
                                                    vResponse.FilePath = (string)mediaFileTable.Rows[0]["Path"];
                                                    vResponse.Parameters = paramDictionary;
                                                    vResponse.URL = url;
                                                    vResponse.HttpVersion = httpVersion;
                                                    vResponse.ConnectedSocket = s;
                                                    lock (m_ResponseList) { m_ResponseList.Add(vResponse); }
                                                    vResponse.OnStart();
                                                }

                                            }
                                            else if (mediaType == 1)
                                            {
                                                AudioResponse aResponse = new AudioResponse();
                                                aResponse.ResponseHandled += ServiceResponse_ResponseHandled;
                                                aResponse.FilePath = (string)mediaFileTable.Rows[0]["Path"];
                                                aResponse.Parameters = paramDictionary;
                                                aResponse.URL = url;
                                                aResponse.HttpVersion = httpVersion;
                                                aResponse.ConnectedSocket = s;
                                                lock (m_ResponseList) { m_ResponseList.Add(aResponse); }
                                                aResponse.OnStart();
                                            }
                                            else
                                            {
                                                ImageResponse iResponse = new ImageResponse();
                                                iResponse.ResponseHandled += ServiceResponse_ResponseHandled;
                                                iResponse.FilePath = (string)mediaFileTable.Rows[0]["Path"];
                                                iResponse.Parameters = paramDictionary;
                                                iResponse.URL = url;
                                                iResponse.HttpVersion = httpVersion;
                                                iResponse.ConnectedSocket = s;
                                                lock (m_ResponseList) { m_ResponseList.Add(iResponse); }
                                                iResponse.OnStart();
                                            }

                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    // Errors from parsing the parameters, the database query or
                                    // building a response are logged and answered with a not-found
                                    // response on the same socket.
                                    EventLog.WriteEntry(LOGSOURCE, "Error occured while trying to create the response. Error - " + ex.Message);
                                    //Send back a 404 error.
                                    BuildFileNotFoundResponse(url, httpVersion, s, m_ResponseList);
                                }
                            }                            
                        }
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Called when the service response has finished.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServiceResponse_ResponseHandled(object sender, EventArgs e)
        {
            // Unsubscribing and removing under the lock leaves the list holding only responses
            // still running, which is what OnStop cancels and what CleanCacheFolder counts before
            // touching the cache.
            lock (m_ResponseList)
            {
                ServiceResponse response = sender as ServiceResponse;
                if (response != null)
                {
                    response.ResponseHandled -= ServiceResponse_ResponseHandled;
                    m_ResponseList.Remove(response);
                }
            }

        }

        /// <summary>
        /// Builds a FileNotFoundResponse instance.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="httpVersion"></param>
        /// <param name="socket"></param>
        /// <param name="responseList"></param>
        private void BuildFileNotFoundResponse(string url, string httpVersion, Socket socket, List<ServiceResponse> responseList)
        {
            // Follows the same subscribe, add under lock, then OnStart order as the other
            // responses, using the list passed in; every call in this class passes m_ResponseList.
            FileNotFoundResponse fnfResponse = new FileNotFoundResponse();
            fnfResponse.ResponseHandled += ServiceResponse_ResponseHandled;
            fnfResponse.URL = url;
            fnfResponse.HttpVersion = httpVersion;
            fnfResponse.ConnectedSocket = socket;
            lock (responseList) { responseList.Add(fnfResponse); }
            fnfResponse.OnStart();
        }

        /// <summary>
        /// Builds a string in XML format of the service settings data.
        /// </summary>
        /// <returns></returns>
        public string BuildSettingsData()
        {
            // Produces the same elements as GetSettingsResponse; the pipe worker sends this text
            // back for a "getsettings" action.
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("<MediaStreamerServiceSettings>");
            
            //Video settings
            builder.AppendLine(GetXmlOption("VideoInternalVideoBitrate", Properties.Settings.Default.VideoInternalVideoBitrate.ToString()));
            builder.AppendLine(GetXmlOption("VideoInternalAudioBitrate", Properties.Settings.Default.VideoInternalAudioBitrate.ToString()));
            builder.AppendLine(GetXmlOption("VideoInternalResolution", Properties.Settings.Default.VideoInternalResolution.ToString()));

            builder.AppendLine(GetXmlOption("VideoExternalVideoBitrate", Properties.Settings.Default.VideoExternalVideoBitrate.ToString()));
            builder.AppendLine(GetXmlOption("VideoExternalAudioBitrate", Properties.Settings.Default.VideoExternalAudioBitrate.ToString()));
            builder.AppendLine(GetXmlOption("VideoExternalResolution", Properties.Settings.Default.VideoExternalResolution.ToString()));

            //Music Options
            builder.AppendLine(GetXmlOption("MusicInternalBitrate", Properties.Settings.Default.MusicInternalBitrate.ToString()));
            builder.AppendLine(GetXmlOption("MusicInternalSampleRate", Properties.Settings.Default.MusicInternalSampleRate.ToString()));
            builder.AppendLine(GetXmlOption("MusicExternalBitrate", Properties.Settings.Default.MusicExternalBitrate.ToString()));
            builder.AppendLine(GetXmlOption("MusicExternalSampleRate", Properties.Settings.Default.MusicExternalSampleRate.ToString()));

            //Photo/Image Options

            builder.AppendLine(GetXmlOption("PhotoInternalFormat", Properties.Settings.Default.PhotoInternalFormat.ToString()));
            builder.AppendLine(GetXmlOption("PhotoInternalMaxWidth", Properties.Settings.Default.PhotoInternalMaxWidth.ToString()));
            builder.AppendLine(GetXmlOption("PhotoInternalMaxHeight", Properties.Settings.Default.PhotoInternalMaxHeight.ToString()));

            builder.AppendLine(GetXmlOption("PhotoExternalFormat", Properties.Settings.Default.PhotoExternalFormat.ToString()));
            builder.AppendLine(GetXmlOption("PhotoExternalMaxWidth", Properties.Settings.Default.PhotoExternalMaxWidth.ToString()));
            builder.AppendLine(GetXmlOption("PhotoExternalMaxHeight", Properties.Settings.Default.PhotoExternalMaxHeight.ToString()));

            builder.AppendLine(GetXmlOption("CacheFolder", Properties.Settings.Default.CacheFolder));
            // CacheMaxSize is written under the name CacheSize, the key SetSettings reads back, so
            // a settings round trip keeps the value.
            builder.AppendLine(GetXmlOption("CacheSize", Properties.Settings.Default.CacheMaxSize.ToString()));

            builder.AppendLine("</MediaStreamerServiceSettings>");
            return builder.ToString();
        }

            public string GetXmlOption(string name, string value)
        {
            // Wraps value in an element named by name, e.g. ("CacheSize", "500") gives
            // <CacheSize>500</CacheSize>.
            return string.Format("<{0}>{1}</{0}>", name, value);
        }

        /// <summary>
        /// Parses the dictionary of parameters that were submitted and update the settings file.
        /// </summary>
        /// <param name="parameters"></param>
        public void SetSettings(Dictionary<string, string> parameters)
        {
            // Only keys that are present change a setting, matched case-sensitively against these
            // exact names; numeric values go through Int32.Parse, or Int64.Parse for CacheSize.
            if (parameters.ContainsKey("VideoInternalVideoBitrate"))
                Properties.Settings.Default.VideoInternalVideoBitrate = Int32.Parse(parameters["VideoInternalVideoBitrate"]);
            if (parameters.ContainsKey("VideoInternalAudioBitrate"))
                Properties.Settings.Default.VideoInternalAudioBitrate = Int32.Parse(parameters["VideoInternalAudioBitrate"]);

            if (parameters.ContainsKey("VideoExternalVideoBitrate"))
                Properties.Settings.Default.VideoExternalVideoBitrate = Int32.Parse(parameters["VideoExternalVideoBitrate"]);
            if (parameters.ContainsKey("VideoExternalAudioBitrate"))
                Properties.Settings.Default.VideoExternalAudioBitrate = Int32.Parse(parameters["VideoExternalAudioBitrate"]);

            if (parameters.ContainsKey("MusicInternalBitrate"))
                Properties.Settings.Default.MusicInternalBitrate = Int32.Parse(parameters["MusicInternalBitrate"]);
            if (parameters.ContainsKey("MusicInternalSampleRate"))
                Properties.Settings.Default.MusicInternalSampleRate = Int32.Parse(parameters["MusicInternalSampleRate"]);
            if (parameters.ContainsKey("MusicExternalBitrate"))
                Properties.Settings.Default.MusicExternalBitrate = Int32.Parse(parameters["MusicExternalBitrate"]);
            if (parameters.ContainsKey("MusicExternalSampleRate"))
                Properties.Settings.Default.MusicExternalSampleRate = Int32.Parse(parameters["MusicExternalSampleRate"]);

            if (parameters.ContainsKey("PhotoInternalFormat"))
                Properties.Settings.Default.PhotoInternalFormat = Int32.Parse(parameters["PhotoInternalFormat"]);
            if (parameters.ContainsKey("PhotoInternalMaxWidth"))
                Properties.Settings.Default.PhotoInternalMaxWidth = Int32.Parse(parameters["PhotoInternalMaxWidth"]);
            if (parameters.ContainsKey("PhotoInternalMaxHeight"))
                Properties.Settings.Default.PhotoInternalMaxHeight = Int32.Parse(parameters["PhotoInternalMaxHeight"]);

            if (parameters.ContainsKey("PhotoExternalFormat"))
                Properties.Settings.Default.PhotoExternalFormat = Int32.Parse(parameters["PhotoExternalFormat"]);
            if (parameters.ContainsKey("PhotoExternalMaxWidth"))
                Properties.Settings.Default.PhotoExternalMaxWidth = Int32.Parse(parameters["PhotoExternalMaxWidth"]);
            if (parameters.ContainsKey("PhotoExternalMaxHeight"))
                Properties.Settings.Default.PhotoExternalMaxHeight = Int32.Parse(parameters["PhotoExternalMaxHeight"]);

            if (parameters.ContainsKey("CacheFolder"))
                Properties.Settings.Default.CacheFolder = parameters["CacheFolder"];

            if (parameters.ContainsKey("CacheSize"))
                Properties.Settings.Default.CacheMaxSize = Int64.Parse(parameters["CacheSize"]);


            // HostID is accepted here though BuildSettingsData does not publish it; new Guid
            // throws on text that is not a GUID.
            if (parameters.ContainsKey("HostID"))
                Properties.Settings.Default.HostID = new Guid(parameters["HostID"]);

            if (parameters.ContainsKey("VideoInternalResolution"))
                Properties.Settings.Default.VideoInternalResolution = Int32.Parse(parameters["VideoInternalResolution"]);
            if (parameters.ContainsKey("VideoExternalResolution"))
                Properties.Settings.Default.VideoExternalResolution = Int32.Parse(parameters["VideoExternalResolution"]);


            // Nothing is persisted unless every parse above succeeds; a throwing parse leaves
            // earlier assignments changed in memory but skips this Save.
            Properties.Settings.Default.Save();
        }

        #endregion
    }


}
