using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace selmeria.export
{
	/// <summary>
	/// Summary description for ExportDIF.
	/// </summary>
	[Serializable()]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(ExportDIF),"selmeria.export.ExportDIF.bmp")]
	public class ExportDIF : ExportBase
	{ 
		private string _tempfile; 
		private System.IO.StreamWriter  sw;
		private bool _AddFieldNamesRow;
		
		/// <summary>
		/// public constructor with parameter (visual design)
		/// </summary>
		public ExportDIF(System.ComponentModel.IContainer container)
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
		public ExportDIF()
		{
			InitializeComponent();
			Init();
		}
		/// <summary>
		/// initialize basic var
		/// </summary>
		protected override void Init()
		{
			// initialize common var
			base.Init();
			// Default extention for supposed exported File
			DefaultExtension = ".dif";
			// Add header
			_AddFieldNamesRow = true;
		}
		
		/// <summary>
		/// redefine the abstract private method used to write the export file header
		/// </summary>
		protected override void WriteHeader()
		{
			
			// The DIF header needs the row count before the rows are written, so everything goes
			// to a temp file first and is copied out in WriteFooter with the count filled in.
			_tempfile = Path.GetTempFileName();
			
			//mark the temp file as temporary to make it faster
			FileInfo tempfile = new FileInfo(_tempfile);
			tempfile.Attributes = FileAttributes.Temporary;
			
			sw = File.AppendText(_tempfile);
			
			string Q = "\"";
			string TABLE  = "TABLE\r\n0,1\r\n{0}";
			string VECTOR = "VECTORS\r\n0,{0}\r\n"+Q+Q;
			string TUPLES = "TUPLES\r\n"+Q+Q;
			string DATA   = "DATA\r\n0,0\r\n"+Q+Q;
			// The vector count is the number of visible columns.
			sw.WriteLine(string.Format(TABLE, (Q+GeneratedBy+Q) ));
			sw.WriteLine(string.Format(VECTOR, ValidColCount() ));
			sw.WriteLine(TUPLES);
			sw.WriteLine(DATA );
			// The name row uses the same layout as data rows but always writes names as strings.
			if(_AddFieldNamesRow){ WriteRow(true, null); } // field naming
		}

		/// <summary>
		/// Allow Exporter to add a row with field names as first
		/// </summary>
		[Category("Output")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("If true a row with field names is added")]
		[DefaultValue(true)]
		[Browsable(true)]
		public bool AddFieldNamesRow
		{
			get{ return _AddFieldNamesRow; }
			set{ _AddFieldNamesRow = value; }
		}           


		/// <summary>
		/// Private Method to put the Row
		/// </summary>
		private void WriteRow(bool fieldrow, DataRow row)
		{
			// this templates suit double and other type
			string Q = "\"";
			string BOT     = "-1,0\r\nBOT";
			string NUMERIC = "0,{0}\r\nV"; // other data
			string STRING  = "1,0\r\n"+Q+"{0}"+Q; // string Data

			// beginning of tuple
			sw.WriteLine( BOT );

			// begin the ligne
			string FieldData;
			// loop on every column
			for(int SourceColIndex=0; SourceColIndex<Source.Columns.Count; SourceColIndex++)
			{
				// Only visible columns are written, matching the VECTORS count in the header.
				if(Source.Columns[SourceColIndex].ExtendedProperties.ContainsKey(kFieldVisible))
				{
					// if we need field row or source row is not null
					if(fieldrow || row != null)
					{
						// get column and clean control codes
						if(fieldrow) { FieldData = FilterNameAscii(ColName(Source.Columns[SourceColIndex]));}
						else         { FieldData = row[SourceColIndex].ToString();}
						FieldData = NoControl( FieldData );
						// write it
						if( IsColNumber( Source.Columns[SourceColIndex] ) && !fieldrow )
						   {
							// Numeric columns use the "0,value" numeric form, with a dot for decimal
							// separator; names and all other data use the quoted string form.
							sw.WriteLine(string.Format(NUMERIC, ChangeDecimal(FieldData) ));
						   }
						else
						   {
							sw.WriteLine(string.Format(STRING, FieldData ));
						   }
					}
				}
			}
		}

		/// <summary>
		/// Private Method to put the Row
		/// </summary>
		protected override void WriteBody( DataRow row )
		{
			WriteRow(false, row);
		}

		/// <summary>
		/// redefine the abstract private method used to put the export file footer
		/// </summary>
		protected override void WriteFooter()
		{
			// EOD
			sw.WriteLine("-1,0\r\nEOD");
			sw.Flush();
			sw.Close();
			var data  = new StreamReader(_tempfile);
			var count = 0;
			string line = "" ;
			
			while(true)
			{
				count++;
				// Line 8 is the tuple count, which belongs right after TUPLES and which the temp
				// file leaves out; it is written here without reading, so the temp file's own
				// line 8 follows it.
				if (count == 8){
					int realrowcount = ExportedCount;
					// The name row counts as a tuple, so it is added to the exported rows.
					if(_AddFieldNamesRow) realrowcount ++;
					line = "0," + realrowcount;}
				else {
				line = data.ReadLine();	
				}
				if (line == null) break;
			// Writing continues until ReadLine returns null at the end of the temp file.
			OutputStream.WriteLine(line);
			}
			data.Close();
			// remove temp file
			File.Delete(_tempfile);
		}
	}
}
