using System;
using System.Windows.Forms;

namespace P2
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The constructor shows the form itself (or flags it to close when started wrongly).
            Application.Run(new MainForm(args));
        }
    }
}
