/*
 * Exercises the Job base class through a WorkJob whose OnStart records that it ran and then calls
 * an optional delegate. Each test checks which of the completed, errored and canceled events is
 * raised and what ErrorMessage holds, and one checks that a job can run again after failing.
 */
using System;
using System.Threading;
using ValleTec.Core;
using Xunit;

namespace ValleTec.Tests.Core
{
    public class JobTests
    {
        class WorkJob : Job
        {
            /// <summary>
            /// This is optional work run inside OnStart; throwing from it is how the tests make the
            /// job fail.
            /// </summary>
            public Action Work;
            public bool Ran;
            protected override void OnStart()
            {
                Ran = true;
                if (Work != null)
                    Work();
            }
        }

        /// <summary>
        /// Runs a job and returns which of its three events it raised.
        /// </summary>
        static string RunJob(Job job, bool cancel)
        {
            string result = null;
            var done = new ManualResetEvent(false);
            job.JobCompleted += (s, e) => { result = "completed"; done.Set(); };
            job.JobErroredOut += (s, e) => { result = "errored"; done.Set(); };
            job.JobCanceled += (s, e) => { result = "canceled"; done.Set(); };
            job.Run();
            // Cancel comes right after Run returns, so it may reach the job before or after its
            // work ends.
            if (cancel)
                job.Cancel();
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)), "the job raised no event");
            return result;
        }

        [Fact]
        public void JobRaisesCompleted()
        {
            var job = new WorkJob();
            Assert.Equal("completed", RunJob(job, false));
            Assert.True(job.Ran);
            Assert.Null(job.ErrorMessage);
        }

        [Fact]
        public void JobThatThrowsRaisesErroredWithMessage()
        {
            var job = new WorkJob { Work = () => { throw new InvalidOperationException("broken"); } };
            Assert.Equal("errored", RunJob(job, false));
            // The exception's message becomes the job's ErrorMessage.
            Assert.Equal("broken", job.ErrorMessage);
        }

        [Fact]
        public void JobThatFailedOnceCompletesWhenRunAgain()
        {
            bool fail = true;
            // The lambda reads fail from the enclosing method, so setting it to false changes the
            // second run.
            var job = new WorkJob { Work = () => { if (fail) throw new InvalidOperationException("broken"); } };
            Assert.Equal("errored", RunJob(job, false));
            fail = false;
            Assert.Equal("completed", RunJob(job, false));
            // The second run must clear the message left by the failed first run.
            Assert.Null(job.ErrorMessage);
        }

        [Fact]
        public void JobCanceledWhileRunningRaisesCanceled()
        {
            var started = new ManualResetEvent(false);
            var release = new ManualResetEvent(false);
            var job = new WorkJob { Work = () => { started.Set(); release.WaitOne(); } };
            string result = null;
            var done = new ManualResetEvent(false);
            job.JobCompleted += (s, e) => { result = "completed"; done.Set(); };
            job.JobCanceled += (s, e) => { result = "canceled"; done.Set(); };
            job.Run();
            // Waiting for started makes sure Cancel arrives while OnStart is still running.
            // Release then lets OnStart return, and the job must report canceled rather than
            // completed.
            Assert.True(started.WaitOne(TimeSpan.FromSeconds(30)));
            job.Cancel();
            release.Set();
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
            Assert.Equal("canceled", result);
        }

        [Fact]
        public void RunAndWaitReturnsAfterTheWork()
        {
            // The work sleeps 200 ms so that RunAndWait has something to wait for.
            var job = new WorkJob { Work = () => Thread.Sleep(200) };
            job.RunAndWait();
            Assert.True(job.Ran);
        }
    }
}
