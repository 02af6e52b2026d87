/*
 * Wraps DevExpress DXMessageBox so the program shows modal dialogs with fixed captions and icons
 * through one-line static calls. Tip, warning and question dialogs share the caption "提示", while
 * errors use "错误"; the three question forms return the MessageBoxResult the user picked, and the
 * others return nothing.
 */
using DevExpress.Xpf.Core;
using System.Windows;

namespace ixtaLix.Utils
{
    /// <summary>
    /// 消息框
    /// </summary>
    public class utMessageBox
    {
        public static void ShowTip(string msg)
        {
            DXMessageBox.Show(msg, "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public static void ShowError(string msg)
        {
            DXMessageBox.Show(msg, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
        }


        public static void ShowWarning(string msg)
        {
            DXMessageBox.Show(msg, "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
        }


        public static MessageBoxResult ShowYesNo(string msg)
        {
            return DXMessageBox.Show(msg, "提示", MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        public static MessageBoxResult ShowYesNoCancel(string msg)
        {
            return DXMessageBox.Show(msg, "提示", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }

        public static MessageBoxResult ShowOKCancel(string msg)
        {
            return DXMessageBox.Show(msg, "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question);
        }
    }
}
