/*
 * A WPF Slider that tracks a SimplePreviewControl's media position and seeks it. Setting Player,
 * whether from the constructor's search up the visual tree or from outside, binds the slider's
 * range and enabled state to the player and subscribes to its PositionChanged event. While the
 * left mouse button is held, position updates from the player are ignored so they do not pull
 * against the user's drag. On release, the slider's value is written back as the new
 * MediaPosition.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace ValleTec.Encoding.MediaPlayer
{
    public class PlayerSlider : Slider
    {
        public static readonly DependencyProperty PlayerProperty =
            DependencyProperty.Register("Player", typeof(SimplePreviewControl), typeof(PlayerSlider),
            new PropertyMetadata(OnPlayerChanged));

        public SimplePreviewControl Player
        {
            get { return (SimplePreviewControl)GetValue(PlayerProperty); }
            set { SetValue(PlayerProperty, value); }
        }

        /// <summary>
        /// Only a non-null new player is bound. Clearing Player leaves the earlier bindings and
        /// subscription in place.
        /// </summary>
        private static void OnPlayerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SimplePreviewControl player = e.NewValue as SimplePreviewControl;
            if (player != null)
            {
                PlayerSlider slider = d as PlayerSlider;
                if (slider != null)
                    slider.BindPlayer(player);
            }
        }

        private bool m_IsDragging;

        public PlayerSlider()
        {
            DependencyObject obj = this;
            while (obj != null)
            {
                obj = VisualTreeHelper.GetParent(obj);

                if (obj is SimplePreviewControl)
                {
                    Player = obj as SimplePreviewControl;
                    break;
                }
            }

            // Snapping with a tick frequency of 1 moves every value to a whole step. With a
            // Minimum of 0, a drag to 12.6 becomes 13 before it is written to MediaPosition.
            IsSnapToTickEnabled = true;
            TickFrequency = 1;
        }

        private void BindPlayer(SimplePreviewControl player)
        {
            Binding minBinding = new Binding("PositionMin");
            minBinding.Source = player;
            SetBinding(MinimumProperty, minBinding);

            Binding maxBinding = new Binding("PositionMax");
            maxBinding.Source = player;
            SetBinding(MaximumProperty, maxBinding);

            Binding canSeekBinding = new Binding("CanSeek");
            canSeekBinding.Source = player;
            SetBinding(IsEnabledProperty, canSeekBinding);

            player.PositionChanged += Player_PositionChanged;
        }

        void Player_PositionChanged(object sender, RoutedEventArgs e)
        {
            if (!m_IsDragging)
            {
                this.Value = Player.MediaPosition;
            }
        }

        /// <summary>
        /// Preview (tunnelling) handlers fire for presses anywhere on the slider, including the
        /// thumb, before the slider's own handling.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            m_IsDragging = true;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            m_IsDragging = false;
            Player.MediaPosition = this.Value;
        }
    }
}
