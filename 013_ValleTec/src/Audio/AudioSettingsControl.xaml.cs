/*
 * Edits audio encoding settings through combo boxes declared in the XAML part of the class: output
 * format, bitrate in kilobits, sample rate, and WAV or FLAC bit-size choices. Each read of the
 * Settings property builds a new AudioEncodeSettings from the current control state, and each
 * write spreads the given settings back over the controls. Changing the format leaves exactly one
 * of IsWavMode, IsFlacMode and IsBitrateMode true, and other elements can bind to these flags.
 */
using System.Windows;
using System.Windows.Controls;


namespace ValleTec.Audio
{
    /// <summary>
    /// Interaction logic for AudioSettingsControl.xaml
    /// </summary>
    public partial class AudioSettingsControl : UserControl
    {
        /// <summary>
        /// Held in kilobits per second; Settings converts to and from bits with a factor of 1000.
        /// </summary>
        public static readonly DependencyProperty BitrateProperty = DependencyProperty.Register("Bitrate", typeof(int), typeof(AudioSettingsControl), new PropertyMetadata(192));

        public int Bitrate
        {
            get { return (int)GetValue(BitrateProperty); }
            set { SetValue(BitrateProperty, value); }
        }

        public static readonly DependencyProperty ShowSampleRateProperty = DependencyProperty.Register("ShowSampleRate", typeof(bool), typeof(AudioSettingsControl), new PropertyMetadata(true));

        public bool ShowSampleRate
        {
            get { return (bool)GetValue(ShowSampleRateProperty); }
            set { SetValue(ShowSampleRateProperty, value); }
        }

        public static readonly DependencyProperty IsWavModeProperty = DependencyProperty.Register("IsWavMode", typeof(bool), typeof(AudioSettingsControl));

        public bool IsWavMode
        {
            get { return (bool)GetValue(IsWavModeProperty); }
            set { SetValue(IsWavModeProperty, value); }
        }

        public static readonly DependencyProperty IsFlacModeProperty = DependencyProperty.Register("IsFlacMode", typeof(bool), typeof(AudioSettingsControl));

        public bool IsFlacMode
        {
            get { return (bool)GetValue(IsFlacModeProperty); }
            set { SetValue(IsFlacModeProperty, value); }
        }

        public static readonly DependencyProperty IsBitrateModeProperty = DependencyProperty.Register("IsBitrateMode", typeof(bool), typeof(AudioSettingsControl));

        public bool IsBitrateMode
        {
            get { return (bool)GetValue(IsBitrateModeProperty); }
            set { SetValue(IsBitrateModeProperty, value); }
        }

        public static readonly DependencyProperty ShowFormatProperty = DependencyProperty.Register("ShowFormat", typeof(bool), typeof(AudioSettingsControl));

        public bool ShowFormat
        {
            get { return (bool)GetValue(ShowFormatProperty); }
            set { SetValue(ShowFormatProperty, value); }
        }

        public AudioSettingsControl()
        {
            InitializeComponent();

            // The sample-rate list is filled after InitializeComponent has created the combo box,
            // and index 0 is selected so the Settings getter has an item to cast from the start.
            m_AudioSampling.Items.Add(44100);
            m_AudioSampling.Items.Add(48000);
            
            m_AudioSampling.SelectedIndex = 0;
        }

        public AudioEncodeSettings Settings
        {
            get
            {
                AudioEncodeSettings settings = new AudioEncodeSettings();
                // The format combo's index is cast straight to AudioFileFormat, so its item order
                // must match the enum's order.
                settings.SetAudioFileFormat((AudioFileFormat)m_FormatComboBox.SelectedIndex);
                settings.Bitrate = Bitrate * 1000;
                // SelectedItem is a boxed int taken from the list filled in the constructor.
                settings.SamplingRate = (int)m_AudioSampling.SelectedItem;
                settings.WavMode = m_WavBitSize.SelectedIndex;
                settings.FlacMode = m_FlacBitSize.SelectedIndex;

                return settings;
            }
            set
            {
                m_FormatComboBox.SelectedIndex = (int)value.GetAudioFileFormat();
                // Integer division drops any remainder, so 128500 bits becomes 128 and reads back
                // as 128000.
                Bitrate = value.Bitrate / 1000;
                // Only 48000 selects the second entry; every other rate, including ones not in the
                // list, selects 44100.
                if (value.SamplingRate == 48000)
                {
                    m_AudioSampling.SelectedIndex = 1;
                }
                else
                {
                    m_AudioSampling.SelectedIndex = 0;
                }

                m_WavBitSize.SelectedIndex = value.WavMode;
                m_FlacBitSize.SelectedIndex = value.FlacMode;
            }
        }

        private void FormatComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // All three flags are cleared first so that only one stays true: WAV and FLAC set
            // their own flag, and any other format sets IsBitrateMode.
            IsWavMode = false;
            IsFlacMode = false;
            IsBitrateMode = false;

            if (m_FormatComboBox.SelectedIndex == (int)AudioFileFormat.WAV)
            {
                IsWavMode = true;
                return;
            }

            if (m_FormatComboBox.SelectedIndex == (int)AudioFileFormat.FLAC)
            {
                IsFlacMode = true;
                return;
            }           

            IsBitrateMode = true;
        }
    }
}
