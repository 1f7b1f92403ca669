// Stand-in for the streamer's SOAP database web service: starts MediaStreamerDBServer and runs until
// the process is ended. Arguments (all optional):
//   --url <prefix>    address to answer on, default http://127.0.0.1:18731/ (the endpoint in
//                     012_MediaStreamerService/App.config is <prefix>MediaStreamerDB.asmx)
//   --files <path>    the media files list, default MediaFiles.txt
//   --hosts <path>    the hosts list, default Hosts.txt
namespace MediaStreamerDB
{
    using System;
    using System.Threading;

    static class Program
    {
        static void Main(string[] args)
        {
            string url = "http://127.0.0.1:18731/";
            string files = "MediaFiles.txt";
            string hosts = "Hosts.txt";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--url")
                    url = args[i + 1];
                else if (args[i] == "--files")
                    files = args[i + 1];
                else if (args[i] == "--hosts")
                    hosts = args[i + 1];
            }

            MediaStreamerDBServer server = new MediaStreamerDBServer(files, hosts);
            server.Start(url);
            Console.WriteLine("MediaStreamerDB stand-in on {0} (files {1}, hosts {2})", url, files, hosts);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
