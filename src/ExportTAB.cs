using System;
using System.Drawing;
using System.ComponentModel;

namespace selmeria.export
{
	/// <summary>
	/// Summary description for ExportTAB.
	/// </summary>
	[Serializable()]
	[ToolboxBitmap(typeof(ExportTAB), "selmeria.export.ExportTAB.bmp")]
	[ToolboxItem(true)]
	public class ExportTAB : ExportCSV
	{
		/// <summary>
		/// public constructor with parameter (visual design)
		/// </summary>
		public ExportTAB(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
			// Init runs after InitializeComponent, so the defaults set here replace anything the
			// base setup assigned.
			Init();
		}

		/// <summary>
		/// public constructor (programmatically)
		/// </summary>
		public ExportTAB()
		{
			InitializeComponent();
			Init();
		}

		/// <summary>
		/// initialize basic var
		/// </summary>
		protected override void Init()
		{
			base.Init();
			// Tab output uses no quote character and a tab separator, and writes the column names
			// as the first row.
			Quote     = string.Empty;
			Separator = "\t";
			TitleRow  = true;
			DefaultExtension = ".tab";
		}
	}
}
