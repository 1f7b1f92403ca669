/*
 * Exposes the main window's height, width, position and state as properties that read and write
 * through SettingManager. Each get returns the value set in this run, else the stored one, else
 * the default registered here. Each set writes the settings file at once.
 */
using System.Windows;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// The size, place and state of the main window, kept in the settings between runs.
    /// </summary>
    public class WindowPositionPreferences
    {
        /// <summary>
        /// The registered type must match the cast in the getter, because a stored text is
        /// converted back to this type before it is returned.
        /// </summary>
        public static readonly SettingProperty WindowHeightProperty = SettingProperty.Register("WindowHeight", typeof(double), 720.0);
        public static readonly SettingProperty WindowWidthProperty = SettingProperty.Register("WindowWidth", typeof(double), 1024.0);
        public static readonly SettingProperty WindowTopProperty = SettingProperty.Register("WindowTop", typeof(double), double.NaN);
        public static readonly SettingProperty WindowLeftProperty = SettingProperty.Register("WindowLeft", typeof(double), double.NaN);
        /// <summary>
        /// Stored as the enum's name through its type converter and parsed back on the next run.
        /// </summary>
        public static readonly SettingProperty WindowStateProperty = SettingProperty.Register("WindowState", typeof(WindowState), WindowState.Normal);

        public double WindowHeight
        {
            get { return (double)SettingManager.GetSettingValue(WindowHeightProperty); }
            // No validate callback is registered, so any double is stored, and setting all five
            // properties writes the file five times.
            set { SettingManager.SetSettingValue(WindowHeightProperty, value); }
        }

        public double WindowWidth
        {
            get { return (double)SettingManager.GetSettingValue(WindowWidthProperty); }
            set { SettingManager.SetSettingValue(WindowWidthProperty, value); }
        }

        /// <summary>
        /// NaN lets the system place the window.
        /// </summary>
        public double WindowTop
        {
            get { return (double)SettingManager.GetSettingValue(WindowTopProperty); }
            set { SettingManager.SetSettingValue(WindowTopProperty, value); }
        }

        public double WindowLeft
        {
            get { return (double)SettingManager.GetSettingValue(WindowLeftProperty); }
            set { SettingManager.SetSettingValue(WindowLeftProperty, value); }
        }

        public WindowState WindowState
        {
            get { return (WindowState)SettingManager.GetSettingValue(WindowStateProperty); }
            set { SettingManager.SetSettingValue(WindowStateProperty, value); }
        }
    }
}
