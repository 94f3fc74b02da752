namespace P2
{
	public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
	{
		/// <summary>
		/// Lets the AddField window hand a dropped item to XmlToField; x and y are canvas client
		/// coordinates.
		/// </summary>
		internal void DropField(string sXml, int x, int y)
		{
			XmlToField(sXml, "Add Field", x, y);
		}
	}
}
