/*
 * Shows short-lived popup messages stacked upward from the lower-right corner of the primary
 * screen. ShowMessage creates a transparent window in the bottom slot, puts it first in m_Windows,
 * and starts its fade. UpdatePositions then animates each window to the slot that matches its list
 * index. When a fade completes, the window closes and leaves the list, and the remaining windows
 * are repositioned so they slide down.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace InternetVideoDownloader
{
	class MessageWindowQueue
	{
		/// <summary>
		/// Each message lives 300 ms of movement, then a 300 ms fade-in, 6000 ms fully visible and
		/// a 300 ms fade-out: 6900 ms in total.
		/// </summary>
		protected readonly TimeSpan MOVE_DURATION = TimeSpan.FromMilliseconds(300);
		protected readonly TimeSpan FADE_DURATION = TimeSpan.FromMilliseconds(300);
		protected readonly TimeSpan VISIBLE_DURATION = TimeSpan.FromMilliseconds(6000);
		/// <summary>
		/// Slots are spaced 74 apart, which leaves a 10-unit gap between these 64-high windows.
		/// </summary>
		const double MESSAGE_WINDOW_HEIGHT = 64;
		const double MESSAGE_WINDOW_WIDTH = 256;

		/// <summary>
		/// Index 0 is the newest message and sits in the lowest slot.
		/// </summary>
		private List<MessageWindow> m_Windows = new List<MessageWindow>();

		public void ShowMessage(string msg)
		{
			// On a 1080-high screen the bottom slot's top is 1030 - 64 = 966.
			double screenHeight = SystemParameters.PrimaryScreenHeight - 50;	// 50 for the taskbar
			double screenWidth = SystemParameters.PrimaryScreenWidth - 25;

			MessageWindow window = new MessageWindow();
			window.Message = msg;
			window.Height = MESSAGE_WINDOW_HEIGHT;
			window.Width = MESSAGE_WINDOW_WIDTH;
			window.Top = screenHeight - MESSAGE_WINDOW_HEIGHT;
			window.Left = screenWidth - MESSAGE_WINDOW_WIDTH;
			// Stays invisible until the fade animation raises the opacity.
			window.Opacity = 0;
			window.Visibility = Visibility.Visible;

			// Inserting at the front moves every older window up one slot.
			m_Windows.Insert(0, window);

			AnimateFadeIn(window);
			UpdatePositions();
		}

		private void UpdatePositions()
		{
			double screenHeight = SystemParameters.PrimaryScreenHeight - 50;	// 50 for the taskbar
			double screenWidth = SystemParameters.PrimaryScreenWidth - 25;	// 25 for the scroll bar

			// The top of slot i is screenHeight - (64 + 74*i). With screenHeight 1030 that gives
			// 966, 892 and 818.
			for (int i = 0; i < m_Windows.Count; i++)
			{
				AnimateMove(m_Windows[i],
					new Point(m_Windows[i].Left, m_Windows[i].Top),
					new Point(screenWidth - MESSAGE_WINDOW_WIDTH, screenHeight - (MESSAGE_WINDOW_HEIGHT + 74 * i)));
			}
		}

		private void AnimateFadeIn(MessageWindow window)
		{
			Duration moveDuration = new Duration(MOVE_DURATION);
			// The keyframes span 300 + 6000 + 300 = 6600 ms.
			Duration fadeDuration = new Duration(FADE_DURATION + VISIBLE_DURATION + FADE_DURATION);

			DoubleAnimationUsingKeyFrames fadeOutAnimation = new DoubleAnimationUsingKeyFrames();
			fadeOutAnimation.KeyFrames.Add(new EasingDoubleKeyFrame(0.01, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.0d))));	// Setting this to .01 instead of 0 so that the window will render even though it's faded out here :*(
			fadeOutAnimation.KeyFrames.Add(new EasingDoubleKeyFrame(1.0, KeyTime.FromTimeSpan(FADE_DURATION)));
			fadeOutAnimation.KeyFrames.Add(new EasingDoubleKeyFrame(1.0, KeyTime.FromTimeSpan(FADE_DURATION + VISIBLE_DURATION)));
			fadeOutAnimation.KeyFrames.Add(new EasingDoubleKeyFrame(0.0, KeyTime.FromTimeSpan(FADE_DURATION + VISIBLE_DURATION + FADE_DURATION)));
			// Delays the fade until the 300 ms move has finished.
			fadeOutAnimation.BeginTime = moveDuration.TimeSpan;
			fadeOutAnimation.Duration = fadeDuration;
			fadeOutAnimation.DecelerationRatio = 0.25;
			// Holds the opacity at 0 until the Completed handler closes the window.
			fadeOutAnimation.FillBehavior = FillBehavior.HoldEnd;
			fadeOutAnimation.Completed += new EventHandler
			(
				delegate(object sender, EventArgs e)
				{
					window.Visibility = Visibility.Hidden;
					window.Close();

					// Removing the window and recomputing the slots slides the windows above it
					// down to fill the gap.
					m_Windows.Remove(window);
					UpdatePositions();
				}
			);

			window.BeginAnimation(Window.OpacityProperty, fadeOutAnimation);
		}

		private void AnimateMove(MessageWindow window, Point start, Point end)
		{
			Duration moveDuration = new Duration(MOVE_DURATION);

			// X and Y are animated separately, with the same duration and easing.
			DoubleAnimation animation = new DoubleAnimation();
			animation.From = start.X;
			animation.To = end.X;
			animation.Duration = moveDuration;
			animation.DecelerationRatio = 0.55;
			// Stop lets Left/Top fall back to their set values, which are set to the animated
			// end here, so a later call begins from there.
			animation.FillBehavior = FillBehavior.Stop;
			window.Left = end.X;
			window.BeginAnimation(Window.LeftProperty, animation);

			animation = new DoubleAnimation();
			animation.From = start.Y;
			animation.To = end.Y;
			animation.Duration = moveDuration;
			animation.DecelerationRatio = 0.55;
			animation.FillBehavior = FillBehavior.Stop;
			window.Top = end.Y;
			window.BeginAnimation(Window.TopProperty, animation);
		}

		private void MoveUp(MessageWindow newWindow)
		{
		}
	}
}
