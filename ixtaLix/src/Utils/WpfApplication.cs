using System.Windows.Threading;

namespace ixtaLix.Utils
{
    /// <summary>
    /// 处理界面消息
    /// </summary>
    public static class WpfApplication
    {
        /// <summary>
        /// Runs the messages waiting on this thread's dispatcher, so that a window changed during a long job is
        /// drawn at once.
        /// </summary>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(f => { ((DispatcherFrame)f).Continue = false; return null; }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
