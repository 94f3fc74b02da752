using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace P2
{
	class SaveStbzFile
	{
		/// <summary>
		/// Writes the images as one XML comment: an "Images" line, then one "name|PNG as base64"
		/// line per image. ReadStubFile.ReadXML reads it back.
		/// </summary>
		public static string ExportImagesToXMLComment(Dictionary<string, Image> images)
		{
			StringBuilder sb = new StringBuilder("<!--Images");
			foreach (KeyValuePair<string, Image> im in images)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					im.Value.Save(ms, ImageFormat.Png);
					sb.Append("\n").Append(im.Key).Append("|").Append(Convert.ToBase64String(ms.ToArray()));
				}
			}
			return sb.Append("\n-->").ToString();
		}
	}
}
