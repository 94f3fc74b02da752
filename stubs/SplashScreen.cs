// Stand-in for WPF's System.Windows.SplashScreen (Mono's WindowsBase one throws): the image in a borderless centred window.
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace System.Windows
{
    public class SplashScreen
    {
        readonly string resourceName;
        Form form;

        public SplashScreen(string resourceName) { this.resourceName = resourceName; }

        /// <summary>
        /// Looks the image up among the entry assembly's resources by the name's file part
        /// ("Resources/splash.jpg" -> a manifest name ending "splash.jpg"); none gives an empty box.
        /// autoClose closes it when the message loop first goes idle.
        /// </summary>
        public void Show(bool autoClose)
        {
            Assembly asm = Assembly.GetEntryAssembly();
            string file = Path.GetFileName(resourceName);
            string res = asm == null ? null : asm.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(file, StringComparison.OrdinalIgnoreCase));
            Image image = res == null ? null : Image.FromStream(asm.GetManifestResourceStream(res));
            form = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = false,
                TopMost = true, BackgroundImage = image, ClientSize = image == null ? new Size(300, 150) : image.Size };
            form.Show();
            form.Refresh();
            if (autoClose) Application.Idle += AutoClose;
        }

        void AutoClose(object sender, EventArgs e) { Close(TimeSpan.Zero); }

        /// <summary>Closes at once (no fade).</summary>
        public void Close(TimeSpan fadeoutDuration)
        {
            Application.Idle -= AutoClose;
            if (form == null) return;
            Image image = form.BackgroundImage;
            form.Close();
            form.Dispose();
            if (image != null) image.Dispose();
            form = null;
        }
    }
}
