// Stands in for DevExpress's PDF viewer: a plain control that keeps the loaded PDF and shows how many
// pages it has.
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.XtraPdfViewer
{
	public class PdfViewer : Control
	{
		readonly Label info = new() { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

		public PdfViewer() => Controls.Add(info);

		public byte[] DocumentBytes { get; private set; }
		public int PageCount { get; private set; }

		// The caller keeps the stream: it is copied, not disposed.
		public void LoadDocument(Stream stream)
		{
			var ms = new MemoryStream();
			stream.CopyTo(ms);
			DocumentBytes = ms.ToArray();
			PageCount = Regex.Matches(Encoding.Latin1.GetString(DocumentBytes), @"/Type\s*/Page(?![A-Za-z])").Count;
			info.Text = $"PDF document, {PageCount} page(s)";
		}
	}
}
