namespace talreRel {
    using System.Windows;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {
        /// <summary>
        /// The main window opens via StartupUri in App.xaml, not here.
        /// </summary>
        public App() {
        }
    }
}
