using System;
using System.Windows.Forms;

namespace Designer
{
    static class Program
    {
        /// <summary>
        /// The start of the designer UI.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
