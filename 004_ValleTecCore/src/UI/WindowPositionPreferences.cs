using System.Windows;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// The size, place and state of the main window, kept in the settings between runs. Each
    /// property reads and writes its setting directly.
    /// </summary>
    public class WindowPositionPreferences
    {
        public static readonly SettingProperty WindowHeightProperty = SettingProperty.Register("WindowHeight", typeof(double), 600.0);
        public static readonly SettingProperty WindowWidthProperty = SettingProperty.Register("WindowWidth", typeof(double), 800.0);
        public static readonly SettingProperty WindowTopProperty = SettingProperty.Register("WindowTop", typeof(double), 100.0);
        public static readonly SettingProperty WindowLeftProperty = SettingProperty.Register("WindowLeft", typeof(double), 100.0);
        public static readonly SettingProperty WindowStateProperty = SettingProperty.Register("WindowState", typeof(WindowState), WindowState.Normal);

        public double WindowHeight
        {
            get { return (double)SettingManager.GetSettingValue(WindowHeightProperty); }
            set { SettingManager.SetSettingValue(WindowHeightProperty, value); }
        }

        public double WindowWidth
        {
            get { return (double)SettingManager.GetSettingValue(WindowWidthProperty); }
            set { SettingManager.SetSettingValue(WindowWidthProperty, value); }
        }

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
