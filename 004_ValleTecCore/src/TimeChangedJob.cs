/*
 * A Job subclass that adds only a settable TimeChanged TimeSpan.
 */
using System;
using System.Windows.Threading;


namespace ValleTec.Core
{
    public class TimeChangedJob : Job
    {
        public TimeSpan TimeChanged { get; set; }


    }
}
