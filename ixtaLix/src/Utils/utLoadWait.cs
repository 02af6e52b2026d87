/*
 * Shows a "please wait" window on its own WPF thread and lets any caller set its title and
 * description or close it through static calls on one shared instance. The first CreateForm starts
 * an STA background thread that builds frmLoadWait and then runs a dispatcher loop. Later calls
 * reuse that thread and window. Title, description and the shown flag are stored in fields, so
 * calls made before the thread has built the window still take effect when it does.
 */
using System.Threading;
using System.Windows.Threading;
using ixtaLix.Windows;

namespace ixtaLix.Utils
{
    public class utLoadWait
    {
        private static utLoadWait _instance;

        /// <summary>
        /// Set once and never cleared, so every later CreateForm reuses this thread and its window.
        /// </summary>
        Thread newWindowThread = null;

        private frmLoadWait waitForm;

        // What the window is to show, and whether it is to be open, kept for a window that its
        // thread has not built yet.
        private string _title = "";
        private string _desc = "";
        /// <summary>
        /// Volatile because the caller's thread writes it and the window thread reads it.
        /// </summary>
        private volatile bool _isShown = false;

        public static void CreateWaitForm(string desc)
        {
            // The title is stored before CreateForm, so a newly started thread already finds it in
            // _title.
            Instance.SetTilte("请稍候");
            Instance.CreateForm();
            Instance.SetDescInfo(desc);
        }

        public static void CloseWaitForm()
        {
            Instance.CloseForm();
        }

        public static void SetTitle(string title)
        {
            Instance.SetTilte(title);
        }

        public static void SetDescription(string desc)
        {
            Instance.SetDescInfo(desc);
        }

        public static utLoadWait Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new utLoadWait();
                }
                return _instance;
            }
        }

        private void CreateForm()
        {
            try
            {
                _isShown = true;
                if (this.newWindowThread == null)
                {
                    this.newWindowThread = new Thread(new ThreadStart(this.ThreadStartingPoint));
                    // WPF windows need an STA thread, and marking the thread as background lets
                    // the process exit while the loop still runs.
                    this.newWindowThread.SetApartmentState(ApartmentState.STA);
                    this.newWindowThread.IsBackground = true;
                    this.newWindowThread.Start();
                }
                else
                {
                    // This branch reuses the existing window; any exception here is swallowed by
                    // the empty catch.
                    this.waitForm.OnShow();
                }
            }
            catch { }
        }

        private void ThreadStartingPoint()
        {
            if (this.waitForm == null)
            {
                this.waitForm = new frmLoadWait();
            }
            // Title and description set while the window was being built are shown now, and a
            // close asked for meanwhile keeps it hidden.
            this.waitForm.SetTitle(_title);
            this.waitForm.SetDescription(_desc);
            if (_isShown)
                this.waitForm.Show();
            // Blocks for the thread's lifetime, pumping the window's messages.
            System.Windows.Threading.Dispatcher.Run();
        }

        private void CloseForm()
        {
            try
            {
                // The flag is cleared first, so a window whose thread is still building it is
                // never shown.
                _isShown = false;
                if (this.waitForm != null)
                    this.waitForm.OnClose();
            }
            catch { }
        }

        private void SetTilte(string title)
        {
            // The title is kept even without a window, so one built later picks it up.
            _title = title;
            if (this.waitForm != null)
            {
                try
                {
                    this.waitForm.SetTitle(title);
                }
                catch (System.Exception)
                {
                }
            }
        }

        private void SetDescInfo(string desc)
        {
            _desc = desc;
            if (this.waitForm != null)
            {
                try
                {
                    this.waitForm.SetDescription(desc);
                }
                catch (System.Exception)
                {
                }
            }
        }

        private bool flag = false;
    }

}
