namespace MediaStreamerService
{
    /// <summary>
    /// The file response when the requested file can not be found.
    /// </summary>
    internal class FileNotFoundResponse : ServiceResponse
    {
        /// <summary>
        /// The request handler for the application, this will send back an error message with content.
        /// </summary>
        public override void OnHandleResponse()
        {
            base.OnHandleResponse();

            string statusCode = "404 Not Found";
            // The body is sent without a Content-Length, so the client reads until the socket
            // closes.
            this.SendHeader("text/html", null, statusCode);
            this.SendToBrowser("Cannot find the file specified.");
        }
    }
}
