/*
 * Defines a SOAP service contract for a remote store of hosts, media files, media groups and
 * users, plus a client class that sends each call over a WCF channel. A caller builds
 * MediaStreamerDBSoapClient for an endpoint and then calls its methods. Each method passes its
 * arguments straight to the channel, which serializes them with XmlSerializer, sends them, and
 * blocks until the reply arrives. Add operations return a Guid for the new record, update and
 * remove operations return a bool, and queries return a DataTable. The client keeps no data of its
 * own, so every call is one synchronous round trip.
 */
namespace MediaStreamerService.MediaStreamerDB {
    using System.Data;
    
    
    /// <summary>
    /// ConfigurationName is the contract name that an endpoint element in the application config
    /// must use. The string-based client constructors find their endpoint by this name, so renaming
    /// it without changing the config breaks endpoint lookup.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://streamservice.pelrolin.com/", ConfigurationName="MediaStreamerDB.MediaStreamerDBSoap")]
    public interface MediaStreamerDBSoap {
        
        /// <summary>
        /// Every operation uses the XmlSerializer format with SupportFaults set, so a SOAP fault
        /// from the service reaches the caller as a FaultException rather than being read as a
        /// normal reply. ReplyAction "*" accepts a reply with any action.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/AddHost", ReplyAction="*")]
        System.Guid AddHost(int licenseid, string localip, int port);
        
        /// <summary>
        /// Identifies the host by its Guid rather than by license id, and changes only the address
        /// and port. The bool is passed back exactly as the service returned it.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/UpdateHost", ReplyAction="*")]
        bool UpdateHost(System.Guid hostid, string localip, int port);
        
        /// <summary>
        /// Queries return an untyped DataTable whose columns are set by the service, so callers
        /// read fields by column name and should check the row count before reading a row. The
        /// flags int goes through unchanged.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/GetHost", ReplyAction="*")]
        System.Data.DataTable GetHost(System.Guid hostid, int flags);
        
        /// <summary>
        /// Takes the same integer license id that AddHost takes, rather than a host Guid, plus the
        /// same flags parameter as GetHost.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/FindHostByLicense", ReplyAction="*")]
        System.Data.DataTable FindHostByLicense(int licenseid, int flags);
        
        /// <summary>
        /// The short form of AddMediaFileEx: it sends only host, media type and path, with no text
        /// fields and no duration.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/AddMediaFile", ReplyAction="*")]
        System.Guid AddMediaFile(System.Guid hostid, int mediatype, string path);
        
        /// <summary>
        /// Adds three free-text fields and a duration in whole seconds to the AddMediaFile
        /// arguments. Both calls return the Guid assigned to the file.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/AddMediaFileEx", ReplyAction="*")]
        System.Guid AddMediaFileEx(System.Guid hostid, int mediatype, string path, string text1, string text2, string text3, int durationInSeconds);
        
        /// <summary>
        /// Keyed by the file Guid alone. Host and media type are not parameters, so this call
        /// cannot change them.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/UpdateMediaFile", ReplyAction="*")]
        bool UpdateMediaFile(System.Guid fileid, string path, string text1, string text2, string text3, int durationInSeconds);
        
        /// <summary>
        /// Lists files by host Guid. GetMediaFile below fetches a single file by its own Guid, and
        /// both take the same flags int.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/GetMediaFiles", ReplyAction="*")]
        System.Data.DataTable GetMediaFiles(System.Guid hostid, int flags);
        
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/GetMediaFile", ReplyAction="*")]
        System.Data.DataTable GetMediaFile(System.Guid fileid, int flags);
        
        /// <summary>
        /// Removal is by file Guid. As with every bool operation here, the client adds no check of
        /// its own to the returned value.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/RemoveMediaFile", ReplyAction="*")]
        bool RemoveMediaFile(System.Guid fileid);
        
        /// <summary>
        /// Sets the index of one file within one group. The plural form below sends many files in a
        /// single round trip.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/UpdateMediaFileGroupIndex", ReplyAction="*")]
        bool UpdateMediaFileGroupIndex(System.Guid fileid, System.Guid groupid, int index);
        
        /// <summary>
        /// fileids and indexes go out as two separate arrays. The client itself neither compares
        /// their lengths nor pairs their elements.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/UpdateMediaFileGroupIndexes", ReplyAction="*")]
        bool UpdateMediaFileGroupIndexes(System.Guid groupid, System.Guid[] fileids, int[] indexes);
        
        /// <summary>
        /// Takes file, group and index in the same order as UpdateMediaFileGroupIndex, so the two
        /// signatures match exactly.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/AddMediaFileToGroup", ReplyAction="*")]
        bool AddMediaFileToGroup(System.Guid fileid, System.Guid groupid, int index);
        
        /// <summary>
        /// Takes only a group Guid and no flags, unlike the other media file queries.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/GetMediaFilesInGroup", ReplyAction="*")]
        System.Data.DataTable GetMediaFilesInGroup(System.Guid groupid);
        
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/RemoveMediaFileFromGroup", ReplyAction="*")]
        bool RemoveMediaFileFromGroup(System.Guid fileid, System.Guid groupid);
        
        /// <summary>
        /// UpdateMediaGroup below takes only a name, so the host and media type given here cannot
        /// be changed through the contract afterwards.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/AddMediaGroup", ReplyAction="*")]
        System.Guid AddMediaGroup(System.Guid hostid, string name, int mediatype);
        
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/UpdateMediaGroup", ReplyAction="*")]
        bool UpdateMediaGroup(System.Guid groupid, string name);
        
        /// <summary>
        /// The second argument here is a media type, not a flags value as in the other host
        /// queries.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/GetMediaGroups", ReplyAction="*")]
        System.Data.DataTable GetMediaGroups(System.Guid hostid, int mediatype);
        
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/RemoveMediaGroup", ReplyAction="*")]
        bool RemoveMediaGroup(System.Guid groupid);
        
        /// <summary>
        /// Receives a password hash string. The client sends the string as given and does no
        /// hashing, so callers must produce it the same way for AddUser and ChangeUserPass.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/AddUser", ReplyAction="*")]
        System.Guid AddUser(System.Guid hostid, string username, string passwordhash);
        
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/ChangeUserPass", ReplyAction="*")]
        bool ChangeUserPass(System.Guid userid, string passwordhash);
        
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/RemoveUser", ReplyAction="*")]
        bool RemoveUser(System.Guid userid);
        
        /// <summary>
        /// Looks up by user name alone, with no host Guid, and the result comes back as a DataTable
        /// rather than as a number.
        /// </summary>
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/GetUserCount", ReplyAction="*")]
        System.Data.DataTable GetUserCount(string username);
        
        [global::System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://streamservice.pelrolin.com/GetUsers", ReplyAction="*")]
        System.Data.DataTable GetUsers(System.Guid hostid);
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class MediaStreamerDBSoapClient : global::System.ServiceModel.ClientBase<MediaStreamerService.MediaStreamerDB.MediaStreamerDBSoap>, MediaStreamerService.MediaStreamerDB.MediaStreamerDBSoap {
        
        /// <summary>
        /// With no arguments, ClientBase loads the single endpoint in the config file whose
        /// contract matches this interface. It throws if there is none, or more than one.
        /// </summary>
        public MediaStreamerDBSoapClient() {
        }
        
        /// <summary>
        /// Selects a named endpoint element, which is needed when the config holds several
        /// endpoints for this contract.
        /// </summary>
        public MediaStreamerDBSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <summary>
        /// Keeps the named endpoint's binding and behaviours but replaces its address. The address
        /// is given as a string here and as an EndpointAddress in the next overload.
        /// </summary>
        public MediaStreamerDBSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MediaStreamerDBSoapClient(string endpointConfigurationName, global::System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Builds the client entirely in code from a binding and an address, with no config lookup.
        /// </summary>
        public MediaStreamerDBSoapClient(global::System.ServiceModel.Channels.Binding binding, global::System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Channel is created by ClientBase on first use. After a communication error the channel
        /// is faulted, and the client has to be aborted and replaced rather than reused.
        /// </summary>
        public System.Guid AddHost(int licenseid, string localip, int port) {
            return base.Channel.AddHost(licenseid, localip, port);
        }
        
        public bool UpdateHost(System.Guid hostid, string localip, int port) {
            return base.Channel.UpdateHost(hostid, localip, port);
        }
        
        public System.Data.DataTable GetHost(System.Guid hostid, int flags) {
            return base.Channel.GetHost(hostid, flags);
        }
        
        public System.Data.DataTable FindHostByLicense(int licenseid, int flags) {
            return base.Channel.FindHostByLicense(licenseid, flags);
        }
        
        public System.Guid AddMediaFile(System.Guid hostid, int mediatype, string path) {
            return base.Channel.AddMediaFile(hostid, mediatype, path);
        }
        
        public System.Guid AddMediaFileEx(System.Guid hostid, int mediatype, string path, string text1, string text2, string text3, int durationInSeconds) {
            return base.Channel.AddMediaFileEx(hostid, mediatype, path, text1, text2, text3, durationInSeconds);
        }
        
        public bool UpdateMediaFile(System.Guid fileid, string path, string text1, string text2, string text3, int durationInSeconds) {
            return base.Channel.UpdateMediaFile(fileid, path, text1, text2, text3, durationInSeconds);
        }
        
        public System.Data.DataTable GetMediaFiles(System.Guid hostid, int flags) {
            return base.Channel.GetMediaFiles(hostid, flags);
        }
        
        public System.Data.DataTable GetMediaFile(System.Guid fileid, int flags) {
            return base.Channel.GetMediaFile(fileid, flags);
        }
        
        public bool RemoveMediaFile(System.Guid fileid) {
            return base.Channel.RemoveMediaFile(fileid);
        }
        
        public bool UpdateMediaFileGroupIndex(System.Guid fileid, System.Guid groupid, int index) {
            return base.Channel.UpdateMediaFileGroupIndex(fileid, groupid, index);
        }
        
        public bool UpdateMediaFileGroupIndexes(System.Guid groupid, System.Guid[] fileids, int[] indexes) {
            return base.Channel.UpdateMediaFileGroupIndexes(groupid, fileids, indexes);
        }
        
        public bool AddMediaFileToGroup(System.Guid fileid, System.Guid groupid, int index) {
            return base.Channel.AddMediaFileToGroup(fileid, groupid, index);
        }
        
        public System.Data.DataTable GetMediaFilesInGroup(System.Guid groupid) {
            return base.Channel.GetMediaFilesInGroup(groupid);
        }
        
        public bool RemoveMediaFileFromGroup(System.Guid fileid, System.Guid groupid) {
            return base.Channel.RemoveMediaFileFromGroup(fileid, groupid);
        }
        
        public System.Guid AddMediaGroup(System.Guid hostid, string name, int mediatype) {
            return base.Channel.AddMediaGroup(hostid, name, mediatype);
        }
        
        public bool UpdateMediaGroup(System.Guid groupid, string name) {
            return base.Channel.UpdateMediaGroup(groupid, name);
        }
        
        public System.Data.DataTable GetMediaGroups(System.Guid hostid, int mediatype) {
            return base.Channel.GetMediaGroups(hostid, mediatype);
        }
        
        public bool RemoveMediaGroup(System.Guid groupid) {
            return base.Channel.RemoveMediaGroup(groupid);
        }
        
        public System.Guid AddUser(System.Guid hostid, string username, string passwordhash) {
            return base.Channel.AddUser(hostid, username, passwordhash);
        }
        
        public bool ChangeUserPass(System.Guid userid, string passwordhash) {
            return base.Channel.ChangeUserPass(userid, passwordhash);
        }
        
        public bool RemoveUser(System.Guid userid) {
            return base.Channel.RemoveUser(userid);
        }
        
        public System.Data.DataTable GetUserCount(string username) {
            return base.Channel.GetUserCount(username);
        }
        
        public System.Data.DataTable GetUsers(System.Guid hostid) {
            return base.Channel.GetUsers(hostid);
        }
    }
}
