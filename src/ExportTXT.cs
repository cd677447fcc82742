using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace selmeria.export
{
	/// <summary>
	/// Summary description for ExportTXT.
	/// </summary>
	[Serializable()]
	[ToolboxBitmap(typeof(ExportTXT), "selmeria.export.ExportTXT.bmp")]
	[ToolboxItem(true)]
	public class ExportTXT : ExportCSV
	{
		private string _Title;

		/// <summary>
		/// public constructor with parameter (visual design)
		/// </summary>
		public ExportTXT(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
			Init();
		}

		/// <summary>
		/// public constructor (programmatically)
		/// </summary>
		public ExportTXT()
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
			// Fields are padded and separated by one space so columns line up in plain text; no
			// quotes are written.
			Quote     = string.Empty;
			Separator = " ";
			PadData   = true;
			TitleRow  = true;
			DefaultExtension = ".txt";
			_Title    = string.Empty;
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[Browsable(true)]
		[Description("Title added at top of file")]
		[Category("Output")]
		public string Title
		{
			get { return _Title; }
			// A null title is stored as empty and other titles are trimmed, so an all-blank title
			// writes no title line.
			set { _Title = (value != null ? value.Trim() : string.Empty); }
		}


		/// <summary>
		/// redefine a private method used to write the beginning of file
		/// </summary>
		protected override void WriteHeader()
		{
			// write title
			if (_Title != string.Empty) { OutputStream.WriteLine(_Title); }
			// call inherited method
			base.WriteHeader();
		}

		/// <summary>
		/// redefine a private method used to write the end of file
		/// </summary>
		protected override void WriteFooter()
		{
			// write info footer
			OutputStream.WriteLine(GeneratedBy + " - " + DateTime.Now.ToString());
		}
	}
}
