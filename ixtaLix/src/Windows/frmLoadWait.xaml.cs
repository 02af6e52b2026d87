using DevExpress.Xpf.Core;
using ixtaLix.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ixtaLix.Windows
{
    /// <summary>
    /// frmLoadWait.xaml 的交互逻辑
    /// </summary>
    public partial class frmLoadWait
    {
        private delegate void SetTextHandler(string text);
        private delegate void SetTitleHandler(string title);

        public frmLoadWait()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void OnClose()
        {
            // Invoke marshals to the UI thread, so worker threads may call this; it waits until
            // the window is hidden.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.Hide();
            }));
        }

        /// <summary>
        /// 显示
        /// </summary>
        public void OnShow()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.Activate();
                this.Show();
            }));
        }

        public void SetTitle(string title)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                // Send priority runs ahead of queued UI work so the text changes while a long task
                // is running.
                this.Dispatcher.Invoke(DispatcherPriority.Send,
                    new SetTitleHandler(SetTitle), title);
            }
            else
            {
                this.tbTitle.Text = title;
            }
        }

        public void SetDescription(string text)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Send,
                    new SetTextHandler(SetDescription), text);
            }
            else
            {
                this.tbDesc.Text = text;
                // The window is sized to fit the message plus fixed room for the icon and margins;
                // the text is measured now, as ActualWidth still holds the previous text's layout.
                tbDesc.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                this.Width = 50 + tbDesc.DesiredSize.Width + 130;
                // Pumps pending messages so the new text is drawn even when the UI thread is busy.
                WpfApplication.DoEvents();
            }
        }

    }
}
