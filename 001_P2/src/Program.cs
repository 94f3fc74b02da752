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
            // The constructor shows the form itself; a refused start has shown its message and set
            // closeForm, so the program ends here.
            MainForm form = new MainForm(args);
            if (!form.closeForm) Application.Run(form);
        }
    }
}
