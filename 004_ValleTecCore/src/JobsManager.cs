/*
 * Declares the delegate types used across the core: background work, its progress and completion,
 * loading status begin, change and end, byte and text data reception, errors, routed error
 * messages, and progress queue completion and continue events.
 */
using System;

namespace ValleTec.Core
{
    /// <summary>
    /// One handler gets the result, a cancel flag and any error together, so success, cancellation
    /// and failure all arrive through the same call.
    /// </summary>
    public delegate void BackgroundThreadCompleted(object result, bool canceled, Exception error);

    public delegate object BackgroundThreadDoWork(BackgroundThread sender, object argument);

    public delegate void BackgroundThreadProgressChanged(double progressPercentage);

    public delegate void BeginLoadingStatusEvent(object sender, LoadingStatusEventArgs args);

    public delegate void ChangeLoadingStatusEvent(object sender, LoadingStatusEventArgs args);

    public delegate void EndLoadingStatusEvent(object sender, LoadingStatusEventArgs args);

    public delegate void ByteDataReceivedHandler(object sender, ByteDataReceivedEventArgs e);

    public delegate void DataReceivedHandler(object sender, DataReceivedEventArgs e);

    public delegate void ErrorReceivedHandler(object sender, Exception e);

    public delegate void ErrorMessageRoutedEventHandler(object sender, ErrorMessageRoutedEventArgs e);

    public delegate void ProgressQueueCompletedEventHandler(object sender, EventArgs e);

    public delegate void ProgressQueueContinueEventHandler(object sender, ContinueEventArgs e);
}
