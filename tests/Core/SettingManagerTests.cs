using System;
using ValleTec.Core;
using Xunit;

namespace ValleTec.Tests.Core
{
    public class SettingManagerTests
    {
        /// <summary>
        /// Each default differs from the value set below, so only a stored value can make the test
        /// pass.
        /// </summary>
        static readonly SettingProperty BytesProperty = SettingProperty.Register("TestsSettingBytes", typeof(byte[]), new byte[] { 1 });
        static readonly SettingProperty LanguageProperty = SettingProperty.Register("TestsSettingLanguage", typeof(SupportedLanguage), SupportedLanguage.English);
        static readonly SettingProperty DelayProperty = SettingProperty.Register("TestsSettingDelay", typeof(double), 0.7);

        /// <summary>
        /// Runs in a new application domain, which starts with no settings loaded, like a new run
        /// of the program.
        /// </summary>
        static void ReadSettings()
        {
            AppDomain.CurrentDomain.SetData("bytes", SettingManager.GetSettingValue(BytesProperty));
            AppDomain.CurrentDomain.SetData("language", SettingManager.GetSettingValue(LanguageProperty));
            AppDomain.CurrentDomain.SetData("delay", SettingManager.GetSettingValue(DelayProperty));
        }

        [Fact]
        public void SettingsPersistBetweenRuns()
        {
            // The values change with the clock, so a value stored by an earlier run is unlikely to
            // match.
            byte[] bytes = new byte[] { 0x66, 0x72, (byte)DateTime.Now.Second };
            double delay = 1.25 + DateTime.Now.Millisecond;
            SettingManager.SetSettingValue(BytesProperty, bytes);
            SettingManager.SetSettingValue(LanguageProperty, SupportedLanguage.German);
            SettingManager.SetSettingValue(DelayProperty, delay);

            // The same ApplicationBase lets the new domain load the same assemblies.
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            AppDomain run = AppDomain.CreateDomain("SecondRun", null, setup);
            try
            {
                run.DoCallBack(ReadSettings);
                Assert.Equal(bytes, (byte[])run.GetData("bytes"));
                Assert.Equal(SupportedLanguage.German, (SupportedLanguage)run.GetData("language"));
                Assert.Equal(delay, (double)run.GetData("delay"));
            }
            finally
            {
                // Unloading in finally ends the domain even when an assert fails.
                AppDomain.Unload(run);
            }
        }
    }
}
