using System.Windows;

namespace CPU_Meter
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Startup work is left to StartupUri, which opens MainWindow.
        /// </summary>
        public App()
        {
        }
    }
}
