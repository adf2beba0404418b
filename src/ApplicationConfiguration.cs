/*
 * Sets Windows Forms visual styles and GDI default text rendering; must run before any window
 * exists.
 */
using System.Windows.Forms;

namespace EvvoTia
{
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
