using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;

namespace selmeria.export
{
	/// <summary>
	/// Summary description for ExportCSV.
	/// </summary>
	[Serializable()]
	[ToolboxBitmap(typeof(ExportCSV), "selmeria.export.ExportCSV.bmp")]
	[ToolboxItem(true)]
	public class ExportCSV : ExportBase
	{
		private string _Quote;
		private string _Separator;
		private bool _TitleRow;
		private bool _PadData;

		/// <summary>
		/// public constructor with parameter (visual design)
		/// </summary>
		public ExportCSV(System.ComponentModel.IContainer container)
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
		public ExportCSV()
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
			// Quoted fields separated by commas, with no title row and no padding; ExportTAB and
			// ExportTXT change these in their own Init.
			DefaultExtension = ".csv";
			Quote     = "\"";
			Separator = ",";
			TitleRow  = false;
			PadData   = false;
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("\"")]
		[Browsable(true)]
		[Description("Quote written around each field (empty = none)")]
		[Category("Output")]
		public string Quote
		{
			get { return _Quote; }
			// Not trimmed, like Separator; null is stored as empty.
			set { _Quote = (value != null ? value : string.Empty); }
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(",")]
		[Browsable(true)]
		[Description("Separator written between fields")]
		[Category("Output")]
		public string Separator
		{
			get { return _Separator; }
			// Not trimmed, so a blank separator such as ExportTXT's single space is kept.
			set { _Separator = (value != null ? value : string.Empty); }
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(false)]
		[Browsable(true)]
		[Description("If true a row with field names is added")]
		[Category("Output")]
		public bool TitleRow
		{
			get { return _TitleRow; }
			set { _TitleRow = value; }
		}

		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(false)]
		[Browsable(true)]
		[Description("If true fields are padded to the column size (numbers right-aligned)")]
		[Category("Output")]
		public bool PadData
		{
			get { return _PadData; }
			set { _PadData = value; }
		}

		/// <summary>
		/// Writes one line with a field for each visible column: the column names when row is
		/// null, else the row's values.
		/// </summary>
		private void WriteRow(DataRow row)
		{
			// The first character of Quote is doubled inside values; with no quote VerifQuote
			// trims the text instead.
			char q = (_Quote.Length > 0 ? _Quote[0] : (char)0);
			string Line = string.Empty;
			bool First = true;
			foreach(DataColumn col in Source.Columns)
			{
				if(!col.ExtendedProperties.ContainsKey(kFieldVisible)) { continue; }
				string FieldData = string.Empty;
				if(row == null) { FieldData = ColName(col); }
				else if(!(row[col] is DBNull)) { FieldData = NoControl(row[col].ToString()); }
				FieldData = VerifQuote(FieldData, q, q);
				if(_PadData) { FieldData = Pad(FieldData, ColSize(col), IsColNumber(col)); }
				Line += (First ? string.Empty : _Separator) + _Quote + FieldData + _Quote;
				First = false;
			}
			OutputStream.WriteLine(Line);
		}

		/// <summary>
		/// redefine a private method used to write the beginning of file
		/// </summary>
		protected override void WriteHeader()
		{
			if(_TitleRow) { WriteRow(null); }
		}

		/// <summary>
		/// redefine a private method used to put a row in the export file
		/// </summary>
		protected override void WriteBody(DataRow row)
		{
			WriteRow(row);
		}
	}
}
