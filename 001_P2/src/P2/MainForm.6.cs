/*
 * Static members shared by all MainForm instances: a trace switch, a slot for one AddField form, a
 * per-user registry path, the culture and string comparison to apply, and a date-format list.
 * Culture and comparison are fixed so that formatting and matching give the same result on every
 * machine.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.StyleFormatConditions;
using System.Collections;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using Microsoft.Win32;
using DevExpress.XtraTab;
using DevExpress.XtraBars;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace P2
{
    #region public class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region internal static TraceSwitch TraceLevelSwitch = new TraceSwitch("Zalvario", "Configurator");
        /// <summary>
        /// Switch named "Zalvario" with description "Configurator"; its level comes from the
        /// application configuration file. With no entry there, the level is Off.
        /// </summary>
        internal static TraceSwitch TraceLevelSwitch = new TraceSwitch("Zalvario", "Configurator");
        #endregion

        #region internal static AddField AddFieldForm = null;
        /// <summary>
        /// Static, so all MainForm instances share one reference; it starts null.
        /// </summary>
        internal static AddField AddFieldForm = null;
        #endregion

        #region internal static string MyRegistryKey = @"HKEY_CURRENT_USER\Software\Zalvario\Configurator";
        /// <summary>
        /// The path begins with the hive name, the form Registry.GetValue and SetValue take.
        /// </summary>
        internal static string MyRegistryKey = @"HKEY_CURRENT_USER\Software\Zalvario\Configurator";
        #endregion

        #region internal static CultureInfo appCulture = CultureInfo.InvariantCulture;
        /// <summary>
        /// Invariant culture formats numbers the same on every machine, e.g. 1.5 as "1.5", never
        /// "1,5".
        /// </summary>
        internal static CultureInfo appCulture = CultureInfo.InvariantCulture;
        #endregion

        #region internal static StringComparison appStringComparison = StringComparison.Ordinal;
        internal static StringComparison appStringComparison = StringComparison.Ordinal;
        #endregion

        #region internal static ArrayList DateFormatList = new ArrayList();
        /// <summary>
        /// Untyped and initially empty; each element read needs a cast.
        /// </summary>
        internal static ArrayList DateFormatList = new ArrayList();
        #endregion
    }
    #endregion
}
