using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ValleTec.Core;
using Xunit;

namespace ValleTec.Tests.Core
{
    /// <summary>
    /// Runs real jobs and threads and waits on their end events, so each test can take up to its
    /// timeout when an event is never raised.
    /// </summary>
    public class ProgressItemTests
    {
        /// <summary>
        /// A step that records its run in a shared list, copies bytes and can fail or wait.
        /// </summary>
        class StepItem : ProgressItem
        {
            public List<string> Log;
            public string Name;
            public bool Fail;
            public ManualResetEvent Started = new ManualResetEvent(false);
            public bool WaitForCancel;

            public StepItem(List<string> log, string name, double bytes)
            {
                Log = log;
                Name = name;
                m_Title = name;
                m_TotalBytes = bytes;
                // Ending is logged, so the order tests can show it comes after the step's start.
                // It is not logged for a step that throws. The lock is there because the step runs
                // off the test thread.
                Ending += (s, e) => { lock (Log) Log.Add(Name + ":ending"); };
            }

            public override void OnStart()
            {
                base.OnStart();
                lock (Log) Log.Add(Name + ":start");
                // This is set before the failure and the wait, so the cancel test only cancels
                // once the step is inside OnStart.
                Started.Set();
                if (Fail)
                    throw new IOException(Name + " failed");
                // This polls every 10 ms. If Cancel never sets m_ShouldCancel, the step spins
                // until the 60 s limit in Run.
                while (WaitForCancel && !m_ShouldCancel)
                    Thread.Sleep(10);
                // The job's bytes add up from its steps: 100 + 300 = 400 current of 400 total.
                m_CurrentBytes = m_TotalBytes;
            }
        }

        class StepsJob : ProgressItemJob
        {
            public ProgressItem[] Steps;
            protected override void OnStart()
            {
                base.OnStart();
                ProgressItems = Steps;
            }
        }

        /// <summary>
        /// Returns the name of the end event that fired. whileRunning runs on the test thread while
        /// the job is running.
        /// </summary>
        static string Run(Job job, Action whileRunning)
        {
            string result = null;
            var done = new ManualResetEvent(false);
            job.JobCompleted += (s, e) => { result = "completed"; done.Set(); };
            job.JobErroredOut += (s, e) => { result = "errored"; done.Set(); };
            job.JobCanceled += (s, e) => { result = "canceled"; done.Set(); };
            // The handlers are attached before Run, so a job that ends at once still sets done.
            job.Run();
            if (whileRunning != null)
                whileRunning();
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)), "the job raised no event");
            return result;
        }

        [Fact]
        public void ProgressItemJobRunsItsStepsInOrder()
        {
            var log = new List<string>();
            var job = new StepsJob { Steps = new ProgressItem[] { new StepItem(log, "a", 100), new StepItem(log, "b", 300) } };
            Assert.Equal("completed", Run(job, null));
            // Each step starts and ends before the next one starts.
            Assert.Equal(new[] { "a:start", "a:ending", "b:start", "b:ending" }, log);
            Assert.Equal(400, job.TotalBytes);
            Assert.Equal(400, job.CurrentBytes);
            // PercentComplete is a fraction: 400 / 400 = 1, not 100.
            Assert.Equal(1, job.PercentComplete);
        }

        [Fact]
        public void ProgressItemJobStopsAtTheFirstFailingStep()
        {
            var log = new List<string>();
            var job = new StepsJob { Steps = new ProgressItem[] { new StepItem(log, "a", 1) { Fail = true }, new StepItem(log, "b", 1) } };
            Assert.Equal("errored", Run(job, null));
            Assert.Equal("a failed", job.ErrorMessage);
            // The failing step logs no ending, and step b never starts.
            Assert.Equal(new[] { "a:start" }, log);
        }

        [Fact]
        public void CancelStopsTheRunningStepAndSkipsTheRest()
        {
            var log = new List<string>();
            var first = new StepItem(log, "a", 1) { WaitForCancel = true };
            var job = new StepsJob { Steps = new ProgressItem[] { first, new StepItem(log, "b", 1) } };
            Assert.Equal("canceled", Run(job, () =>
            {
                // Cancelling before a has started would not show that the running step stops.
                Assert.True(first.Started.WaitOne(TimeSpan.FromSeconds(30)));
                job.Cancel();
            }));
            Assert.Equal(new[] { "a:start" }, log);
        }

        class ShellItem : ProcessCallerProgressItem
        {
            public List<string> StdOut = new List<string>();
            public ShellItem(string script)
                : base(System.Windows.Threading.Dispatcher.CurrentDispatcher)
            {
                ExeName = "/bin/sh";
                // The script is wrapped in double quotes to reach sh as one argument, so it must
                // not hold a double quote itself.
                Arguments = "-c \"" + script + "\"";
            }

            protected override void OnStdOutReceived(DataReceivedEventArgs e)
            {
                lock (StdOut) StdOut.Add(e.Text);
                base.OnStdOutReceived(e);
            }
        }

        [Fact]
        public void ProcessCallerProgressItemRunsAProcessAndSeesItsOutput()
        {
            // A stderr line with exit code 0 must not fail the item, and it must not appear in
            // StdOut.
            var item = new ShellItem("echo one; echo two; echo warning >&2; exit 0");
            bool ended = false;
            item.Ending += (s, e) => ended = true;
            var job = new StepsJob { Steps = new ProgressItem[] { item } };
            Assert.Equal("completed", Run(job, null));
            Assert.Equal(new[] { "one", "two" }, item.StdOut);
            Assert.Equal(0, item.ExitCode);
            Assert.True(ended);
        }

        [Fact]
        public void ProcessCallerProgressItemFailsOnANonZeroExitCodeWithTheLastErrorLine()
        {
            var item = new ShellItem("echo first problem >&2; echo disk full >&2; exit 3");
            var job = new StepsJob { Steps = new ProgressItem[] { item } };
            Assert.Equal("errored", Run(job, null));
            Assert.Equal(3, item.ExitCode);
            // The error message is the last stderr line, not the first one.
            Assert.Equal("disk full", job.ErrorMessage);
        }

        [Fact]
        public void ProcessCallerProgressItemFailsWhenTheProgramIsMissing()
        {
            // The script is unused here; starting the missing program is what fails.
            var item = new ShellItem("");
            item.ExeName = "/nonexistent/program";
            var job = new StepsJob { Steps = new ProgressItem[] { item } };
            Assert.Equal("errored", Run(job, null));
            Assert.NotNull(job.ErrorMessage);
        }

        [Fact]
        public void ProgressItemBackgroundThreadReportsSuccessAndError()
        {
            var log = new List<string>();
            // A new thread is used for each pass, while both passes share one log.
            foreach (bool fail in new[] { false, true })
            {
                var thread = new ProgressItemBackgroundThread("TestThread");
                string result = null;
                var done = new ManualResetEvent(false);
                thread.ProgressItemSuccess += (s, e) => { result = "success"; done.Set(); };
                thread.ProgressItemError += (s, e) => { result = "error:" + e.ProgressItem.ErrorMessage; done.Set(); };
                thread.ProgressItemCanceled += (s, e) => { result = "canceled"; done.Set(); };
                thread.ProgressItem = new StepItem(log, "x", 10) { Fail = fail };
                thread.Run();
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
                Assert.Equal(fail ? "error:x failed" : "success", result);
                Assert.False(thread.IsBusy);
            }
        }
    }
}
