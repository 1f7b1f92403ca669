/*
 * Maps a slider position to one of nine fixed audio bitrates, in bits per second or, when
 * IsKiloBitMode is set, in kilobits per second. Moving the thumb makes OnValueChanged look up the
 * table entry at that index and write it to AudioBitrate. Setting AudioBitrate from outside first
 * coerces it to a table entry, then moves the thumb to that entry's index. The mode flag decides
 * which table each lookup uses.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ValleTec.Audio
{
    public class AudioBitrateSlider : Slider
    {
        public static readonly DependencyProperty IsKiloBitModeProperty = DependencyProperty.Register("IsKiloBitMode", typeof(bool), typeof(AudioBitrateSlider));

        public bool IsKiloBitMode
        {
            get { return (bool)GetValue(IsKiloBitModeProperty); }
            set { SetValue(IsKiloBitModeProperty, value); }
        }

        public static readonly DependencyProperty AudioBitrateProperty = DependencyProperty.Register("AudioBitrate", typeof(double), typeof(AudioBitrateSlider), new PropertyMetadata(192000.0, new PropertyChangedCallback(OnAudioBitrateChanged), new CoerceValueCallback(OnCoerceAudioBitrate)));

        public double AudioBitrate
        {
            get { return (double)GetValue(AudioBitrateProperty); }
            set { SetValue(AudioBitrateProperty, value); }
        }

        /// <summary>
        /// Both tables hold the same nine rates in the same order, so one slider index means the
        /// same rate in either unit.
        /// </summary>
        static double[] bitrateTable = { 48000, 64000, 80000, 96000, 128000, 160000, 192000, 256000, 320000 };
        static double[] kiloBitrateTable = { 48, 64, 80, 96, 128, 160, 192, 256, 320 };

        private static void OnAudioBitrateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(d!=null)
                d.CoerceValue(AudioBitrateProperty);

            if (e.NewValue == e.OldValue)
                return;

            var slider = d as Slider;

            if(slider!=null)
            {
                int index = 0;
                double[] table = null;
                
                if((bool)d.GetValue(IsKiloBitModeProperty))
                {
                    table = kiloBitrateTable;
                }
                else
                {
                    table = bitrateTable;
                }

                // IndexOf finds the coerced value's position so the thumb lands on the matching
                // step; setting Value here re-enters OnValueChanged, which writes back the same
                // bitrate.
                index = Array.IndexOf(table, e.NewValue);
                if (index >= 0 && index < bitrateTable.Length)
                {
                    slider.Value = index;
                }
            }
        }

        /// <summary>
        /// Rounds the requested value up to the first table entry at or above it: 100000 in bits
        /// mode passes 48000 through 96000 and returns 128000. A value above every entry falls back
        /// to the first entry, and a value that cannot be cast to double is treated as 192000.
        /// </summary>
        private static object OnCoerceAudioBitrate(DependencyObject d, object value)
        {
            double val = 192000.0;

            try
            {
                val = (double)value;                
            }
            catch 
            {
            }

            double closestValue = double.PositiveInfinity;
            double currentValue = 0;

            double[] table = null;

            if ((bool)d.GetValue(IsKiloBitModeProperty))
            {
                table = kiloBitrateTable;
            }
            else
            {
                table = bitrateTable;
            }

            for (int i = 0; i < table.Length; i++)
            {
                currentValue = Math.Abs(table[i] - val);

                if (currentValue < closestValue)
                    closestValue = currentValue;

                if (table[i] >= val)
                    return table[i];
            }

            return table[0];
        }

        public AudioBitrateSlider()
        {
            this.Minimum = 0;
            this.Maximum = 9;
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);

            double[] bitrateTableBits = null;

            if (IsKiloBitMode)
            {
                bitrateTableBits = kiloBitrateTable;
            }
            else
            {
                bitrateTableBits = bitrateTable;
            }

            // A fractional position is truncated, so 2.7 selects index 2 (80000 or 80); positions
            // outside the table leave AudioBitrate as it was.
            if (newValue >= 0 && newValue < bitrateTableBits.Length)
            {
                this.AudioBitrate = bitrateTableBits[(int)newValue];
            }

        }
    }
}
