using System;
using System.Windows.Forms;

namespace Designer
{
    static partial class Program
    {
        /// <summary>
        /// The start of the designer UI. Start (Program.Start.cs) connects it to the host and runs
        /// the message loop.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Start();
        }

        static partial void Start();
    }
}
