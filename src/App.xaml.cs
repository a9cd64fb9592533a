/*
 * The application: it opens MainWindow, and holds the one TestManager that every view and view
 * model shares.
 */
using System.Windows;

namespace ForcePlatform
{
    public partial class App : Application
    {
        public static TestManager TestManager { get; } = new TestManager();
    }
}
