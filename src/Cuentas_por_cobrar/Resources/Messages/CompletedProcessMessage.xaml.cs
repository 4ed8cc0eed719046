/*
 * Shows a toast-style window in the lower-right corner of the work area. It fades in, waits the
 * given number of seconds, then fades out and closes itself. Positioning, the fade-in and the
 * timer all start in a Loaded handler that is attached before Show.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Cuentas_por_cobrar.Resources.Messages
{
    /// <summary>
    /// Interaction logic for CompletedProcessMessage.xaml
    /// </summary>
    public partial class CompletedProcessMessage : Window
    {
        public CompletedProcessMessage(string message)
        {
            InitializeComponent();
            NotificationText.Text = message;
        }

        public void ShowNotification(int durationInSeconds)
        {
            this.Loaded += (s, e) =>
            {
                // Posición
                var workingArea = SystemParameters.WorkArea;
                // Leaves a 10-unit gap from the right and bottom edges of the work area, which
                // excludes the taskbar.
                this.Left = workingArea.Right - this.Width - 10;
                this.Top = workingArea.Bottom - this.Height - 10;

                var fadeInAnimation = (Storyboard)this.Resources["FadeInAnimation"];
                fadeInAnimation.Begin(this);

                var timer = new System.Windows.Threading.DispatcherTimer
                {
                    Interval = TimeSpan.FromSeconds(durationInSeconds)
                };

                timer.Tick += (sender, args) =>
                {
                    // The timer is stopped first so the fade-out and close are started only once.
                    timer.Stop();
                    var fadeOutAnimation = (Storyboard)this.Resources["FadeOutAnimation"];
                    // Completed is attached before Begin so the window closes only after the
                    // fade-out has finished.
                    fadeOutAnimation.Completed += (o, eventArgs) => this.Close();
                    fadeOutAnimation.Begin(this);
                };

                timer.Start();
            };

            this.Show();
        }
    }
}
