/*
 * Runs a start, stop or restart of a named Windows service as a Job, using ServiceController with
 * a 10-second wait, then may send a host ID to the running service over a local named pipe.
 * OnStart does nothing after the base start when ServiceName is blank. A failed service action is
 * logged, copied into ErrorMessage and ends the run before the pipe step. The three static helpers
 * follow one pattern: connect, check the current status, act and wait for the target status, wrap
 * any error in a localized message, and close the controller.
 */
using System;

namespace ValleTec.Core
{
    /// <summary>
    /// Set the three properties before the job starts; with the defaults, no service is touched and
    /// no host ID is sent.
    /// </summary>
    public class WindowsServiceJob : Job
    {
        #region Enums

        /// <summary>
        /// Holds the requested action, and after a successful restart also the resulting state,
        /// because OnStart rewrites Restart to Start.
        /// </summary>
        public enum ServiceStatus
        {
            Start,
            Stop,
            Restart
        }

        #endregion Enums

        #region Properties

        public ServiceStatus Status { get; set; }

        public string ServiceName { get; set; }

        /// <summary>
        /// Sent to the service only when it is not Guid.Empty and Status is Start after the service
        /// action.
        /// </summary>
        public Guid HostID { get; set; }

        #endregion Properties

        #region Constructor

        public WindowsServiceJob()
            : base()
        {
            Status = ServiceStatus.Restart;
            ServiceName = "";

            HostID = Guid.Empty;
        }

        #endregion Constructor

        protected override void OnStart()
        {
            // The base start runs before any check, even when ServiceName is blank.
            base.OnStart();

            if (String.IsNullOrWhiteSpace(ServiceName))
                return;

            if (Status == ServiceStatus.Start)
            {
                try
                {
                    // 10000 is the wait in milliseconds passed on to WaitForStatus.
                    StartWindowsService(ServiceName, 10000);
                }
                catch (Exception ex)
                {
                    Logger.WriteLine(ex);
                    // The error is kept on the job, and the return skips the host ID step.
                    ErrorMessage = ex.Message;
                    return;
                }
            }
            else if (Status == ServiceStatus.Stop)
            {
                try
                {
                    StopWindowsService(ServiceName, 10000);
                }
                catch (Exception ex)
                {
                    Logger.WriteLine(ex);
                    ErrorMessage = ex.Message;
                    return;
                }
            }
            else if (Status == ServiceStatus.Restart)
            {
                try
                {
                    RestartWindowsService(ServiceName, 10000);

                    // A successful restart sets Status to Start, so the host ID block below runs
                    // and any later run of this job starts the service instead of restarting it.
                    Status = ServiceStatus.Start;
                }
                catch (Exception ex)
                {
                    Logger.WriteLine(ex);
                    ErrorMessage = ex.Message;
                    return;
                }
            }

            //Update settings in service
            if (Status == ServiceStatus.Start && HostID != Guid.Empty)
            {
                try
                {
                    // Targets a fixed pipe on the local machine; Connect below waits up to 5000 ms
                    // and throws if no server answers.
                    var pipeClient = new System.IO.Pipes.NamedPipeClientStream(@"\\.\pipe\123MediaStreamer");

                    var builder = new System.Text.StringBuilder();
                    // The payload is one key=value pair: HostID followed by the GUID in its
                    // default hyphenated form.
                    builder.Append(string.Format(@"{0}={1}", "HostID", HostID));

                    pipeClient.Connect(5000);
                    // ReadMode can only be set on a connected pipe, so this must follow Connect.
                    pipeClient.ReadMode = System.IO.Pipes.PipeTransmissionMode.Message;

                    //Set settings
                    var bufferMessage = System.Text.Encoding.UTF8.GetBytes("setsettings");
                    // The command word is written before the payload, as a separate write.
                    pipeClient.Write(bufferMessage, 0, bufferMessage.Length);

                    var buffer = System.Text.Encoding.UTF8.GetBytes(builder.ToString());
                    pipeClient.Write(buffer, 0, buffer.Length);

                    pipeClient.Close();
                }
                catch (Exception ex)
                {
                    // Pipe failures are only logged and leave ErrorMessage unchanged, so the
                    // service action still counts as done.
                    Logger.WriteLine("Failed to send Host ID to Service. ERR - " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns at once if the service is already Running. Any failure is rethrown as an
        /// Exception whose localized message is filled with the service name as {0} and the cause's
        /// message as {1}, with the cause kept as InnerException.
        /// </summary>
        public static void StartWindowsService(string serviceName, int timeoutMilliseconds)
        {
            System.ServiceProcess.ServiceController serviceController = null;
            try
            {
                // Tryint to connect to service

                serviceController = new System.ServiceProcess.ServiceController(serviceName);
                if (serviceController.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                    return;

                serviceController.Start();
                // Waits at most timeoutMilliseconds; a timeout throws and is wrapped below.
                serviceController.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(timeoutMilliseconds));
            }
            catch (Exception e)
            {
                throw new Exception(string.Format(Lang.GetText("TEXT_CORE_ERROR_FAILEDTOSTARTSERVICE"), serviceName, e.Message), e);
            }
            finally
            {
                // Closes the controller on every path, including the early return when no action
                // is needed.
                if (serviceController != null)
                    serviceController.Close();
            }
        }

        /// <summary>
        /// Mirrors StartWindowsService: it returns at once if the service is already Stopped, and
        /// otherwise stops it and waits for Stopped, wrapping any failure the same way.
        /// </summary>
        public static void StopWindowsService(string serviceName, int timeoutMilliseconds)
        {
            System.ServiceProcess.ServiceController serviceController = null;
            try
            {
                // Tryint to connect to service

                serviceController = new System.ServiceProcess.ServiceController(serviceName);
                if (serviceController.Status == System.ServiceProcess.ServiceControllerStatus.Stopped)
                    return;

                serviceController.Stop();
                serviceController.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(timeoutMilliseconds));
            }
            catch (Exception e)
            {
                throw new Exception(string.Format(Lang.GetText("TEXT_CORE_ERROR_FAILEDTOSTOPSERVICE"), serviceName, e.Message), e);
            }
            finally
            {
                if (serviceController != null)
                    serviceController.Close();
            }
        }

        /// <summary>
        /// Stops the service first only when it is Running, so a service in any other state goes
        /// straight to Start.
        /// </summary>
        public static void RestartWindowsService(string serviceName, int timeoutMilliseconds)
        {
            System.ServiceProcess.ServiceController serviceController = null;
            try
            {
                // Tryint to connect to service

                serviceController = new System.ServiceProcess.ServiceController(serviceName);
                if (serviceController.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    System.Threading.Thread.Sleep(100);

                    serviceController.Stop();
                    serviceController.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(timeoutMilliseconds));
                    // Refresh drops the status cached before the stop, so Start works from the
                    // service's current state.
                    serviceController.Refresh();
                }

                serviceController.Start();
                // Each wait gets the full timeout, so a restart may wait up to twice
                // timeoutMilliseconds: 20 seconds for the 10000 passed by OnStart.
                serviceController.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(timeoutMilliseconds));
            }
            catch (Exception e)
            {
                throw new Exception(string.Format(Lang.GetText("TEXT_CORE_ERROR_FAILEDTORESTARTSERVICE"), serviceName, e.Message), e);
            }
            finally
            {
                if (serviceController != null)
                    serviceController.Close();
            }
        }
    }
}
