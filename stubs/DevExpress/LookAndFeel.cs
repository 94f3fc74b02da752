// Stand-in for DevExpress WinForms (look and feel, skins, utils, data), written from the callers in this repo.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.LookAndFeel
{
	public class DefaultLookAndFeel : Component
	{
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
	}

	public class UserLookAndFeel
	{
		string skin = "DevExpress Style";
		static Color? current;
		public string SkinName
		{
			get { return skin; }
			set
			{
				Color c;
				if (value == null || !Skins.SkinManager.Colors.TryGetValue(value, out c)) return;
				skin = value;
				current = c;
				foreach (Form f in Application.OpenForms) Paint(f, c);
			}
		}

		internal static void PaintSkin(Form f) { if (current != null) Paint(f, current.Value); }

		static void Paint(Control p, Color c)
		{
			if (p is Form || p is XtraBars.Ribbon.RibbonControl || p is XtraBars.Ribbon.RibbonStatusBar) p.BackColor = c;
			foreach (Control k in p.Controls) Paint(k, c);
		}
	}
}

namespace DevExpress.Skins
{
	public static class SkinManager
	{
		internal static readonly Dictionary<string, Color> Colors = new Dictionary<string, Color>
		{
			{ "DevExpress Style", Color.FromArgb(240, 240, 240) }, { "Office 2010 Blue", Color.FromArgb(207, 221, 238) },
			{ "Office 2010 Black", Color.FromArgb(130, 130, 130) }, { "Office 2010 Silver", Color.FromArgb(233, 237, 241) },
			{ "Seven Classic", Color.FromArgb(218, 227, 240) },
		};
		public static ICollection<string> SkinNames { get { return Colors.Keys; } }
	}
}

namespace DevExpress.UserSkins
{
	public static class BonusSkins
	{
		public static void Register()
		{
			var c = Skins.SkinManager.Colors;
			c["Caramel"] = Color.FromArgb(236, 223, 199);
			c["Money Twins"] = Color.FromArgb(198, 215, 233);
			c["Coffee"] = Color.FromArgb(232, 224, 210);
			c["Springtime"] = Color.FromArgb(220, 240, 210);
		}
	}
}

namespace DevExpress.Utils
{
	public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.Data
{
	public enum ColumnSortOrder { None, Ascending, Descending }
}
