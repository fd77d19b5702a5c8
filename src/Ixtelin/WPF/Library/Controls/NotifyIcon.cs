using System;
using System.IO;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Forms = System.Windows.Forms;

namespace Ixtelin.WPF.Library.Controls
{
    /// <summary>
    /// A tray icon through WinForms' NotifyIcon. It lives in a window's tree, so its context menu
    /// and balloon tips route their commands and events to that window.
    /// </summary>
    public class NotifyIcon : FrameworkElement, IDisposable
    {
        public static readonly RoutedEvent RightMouseClickEvent = EventManager.RegisterRoutedEvent(
            "RightMouseClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotifyIcon));

        public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register(
            "IconSource", typeof(ImageSource), typeof(NotifyIcon), new FrameworkPropertyMetadata(null, OnIconSourceChanged));

        private readonly Forms.NotifyIcon _trayIcon = new Forms.NotifyIcon();
        private Popup _balloon;
        private DispatcherTimer _balloonTimer;

        public NotifyIcon()
        {
            _trayIcon.MouseUp += (s, e) =>
            {
                if (e.Button == Forms.MouseButtons.Right)
                {
                    RaiseEvent(new RoutedEventArgs(RightMouseClickEvent, this));
                    if (ContextMenu != null)
                    {
                        ContextMenu.PlacementTarget = this;
                        ContextMenu.Placement = PlacementMode.MousePoint;
                        ContextMenu.IsOpen = true;
                    }
                }
            };
            _trayIcon.Visible = true;
        }

        public event RoutedEventHandler RightMouseClick
        {
            add { AddHandler(RightMouseClickEvent, value); }
            remove { RemoveHandler(RightMouseClickEvent, value); }
        }

        public bool Visible
        {
            get { return _trayIcon.Visible; }
            set { _trayIcon.Visible = value; }
        }

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        private static void OnIconSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var source = e.NewValue as BitmapSource;
            if (source == null)
            {
                ((NotifyIcon)d)._trayIcon.Icon = null;
                return;
            }
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                using (var bitmap = new System.Drawing.Bitmap(stream))
                {
                    ((NotifyIcon)d)._trayIcon.Icon = System.Drawing.Icon.FromHandle(bitmap.GetHicon());
                }
            }
        }

        /// <summary>
        /// Shows the element in a popup above the tray, replacing the balloon shown before. With a
        /// timeout the popup closes by itself after that many milliseconds.
        /// </summary>
        public void ShowCustomBalloonTip(UIElement balloon, PopupAnimation animation = PopupAnimation.None, int? timeout = null)
        {
            CloseBalloon();
            balloon.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Rect workArea = SystemParameters.WorkArea;
            _balloon = new Popup
            {
                Child = balloon,
                AllowsTransparency = true,
                PopupAnimation = animation,
                Placement = PlacementMode.AbsolutePoint,
                HorizontalOffset = workArea.Right - balloon.DesiredSize.Width,
                VerticalOffset = workArea.Bottom - balloon.DesiredSize.Height,
                StaysOpen = true
            };
            _balloon.IsOpen = true;
            if (timeout.HasValue)
            {
                _balloonTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(timeout.Value) };
                _balloonTimer.Tick += (s, e) => CloseCustomBalloonTip(balloon);
                _balloonTimer.Start();
            }
        }

        public void CloseCustomBalloonTip(UIElement balloon)
        {
            if (_balloon != null && _balloon.Child == balloon)
            {
                CloseBalloon();
            }
        }

        private void CloseBalloon()
        {
            if (_balloonTimer != null)
            {
                _balloonTimer.Stop();
                _balloonTimer = null;
            }
            if (_balloon != null)
            {
                _balloon.IsOpen = false;
                _balloon.Child = null;
                _balloon = null;
            }
        }

        public void Dispose()
        {
            CloseBalloon();
            _trayIcon.Visible = false;
            _trayIcon.Dispose();
        }
    }
}
