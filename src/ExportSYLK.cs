using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace selmeria.export
{
	/// <summary>
	/// Summary description for ExportSYLK.
	/// </summary>
	[Serializable()]
	[ToolboxBitmap(typeof(ExportSYLK), "selmeria.export.ExportSYLK.bmp")]
	[ToolboxItem(true)]
	public class ExportSYLK : ExportBase
	{
		/// <summary>
		/// public constructor with parameter (visual design)
		/// </summary>
		public ExportSYLK(System.ComponentModel.IContainer container)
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
		public ExportSYLK()
		{
			InitializeComponent();
			Init();
		}

		/// <summary>
		/// initialize basic var
		/// </summary>
		protected override void Init()
		{
			// Call base
			base.Init ();

			// default values
			DefaultExtension = ".slk";
			// force ANSI character set
			CharEncoding = ExportBase.Encoding.ANSI;
		}

		/// <summary>
		/// redefine the abstract private method used to write the export file header
		/// </summary>
		protected override void WriteHeader()
		{
			// put header
			OutputStream.WriteLine("ID;PENAXOSEXPORT");
			// put some suff need by Excel (format)
			OutputStream.WriteLine("P;Pdd/mm/yyyy\\ hh:mm:ss");
			// write column info
			int Col = 1; // column count
			foreach(DataColumn C in Source.Columns)
			{
				if(C.ExtendedProperties.ContainsKey(kFieldVisible))
				{
					if(!C.ExtendedProperties.ContainsKey("XLEN"))
					{
						// XLEN starts at the column name length and grows in WriteBody; it later
						// sets the column width in the footer.
						C.ExtendedProperties.Add("XLEN", FilterNameAscii(ColName(C)).Length);
					}
					else
					{
						// A stale XLEN left on the column by an export that failed is reset to
						// the column name length too.
						C.ExtendedProperties["XLEN"] = FilterNameAscii(ColName(C)).Length;
					}
					// Column names go in row Y1, so data rows start at Y2, which is ExportedCount
					// + 1.
					OutputStream.WriteLine("F;SDM4;FG0L;X" + Col + ";Y1");
					OutputStream.WriteLine("C;N;K\"" + FilterNameAscii(ColName(C)) + "\"");
					Col ++;
				}
			}
		}

		/// <summary>
		/// redefine the abstract private method used to put a row in the export file
		/// </summary>
		protected override void WriteBody( DataRow row )
		{
			int Col = 1; // column count
			string FieldData;
			bool MySYLKDataValid;
			int MyRow;
			for(int SourceColIndex=0; SourceColIndex<Source.Columns.Count; SourceColIndex++)
			{
				if(!Source.Columns[SourceColIndex].ExtendedProperties.ContainsKey(kFieldVisible)){continue;}
				// Null values write no cell but still advance Col, so later cells stay in their
				// own columns.
				if(row[SourceColIndex] is DBNull) {Col ++; continue;}
				FieldData = NoControl(row[SourceColIndex].ToString()).Trim();
				// ExportedCount is taken as the 1-based number of the current data row; plus one
				// skips the name row, so the first row lands on Y2.
				MyRow = ExportedCount + 1;
				MySYLKDataValid=false;
				switch(Source.Columns[SourceColIndex].DataType.ToString())
				{
					case "System.Boolean":
						FieldData = (row[SourceColIndex].ToString().ToUpper());
						break;
					case "System.DateTime":
						DateTime MyDate = Convert.ToDateTime(row[SourceColIndex]);
						// Dates are written as OLE Automation serial numbers with a date format
						// record, so the spreadsheet shows them as dates rather than text.
						double MyOADate= MyDate.ToOADate();
						FieldData = ChangeDecimal(MyOADate.ToString("G"));
						OutputStream.WriteLine("F;P0;FG0G;X" + Col.ToString("g") + ";Y" + MyRow.ToString("g"));
						OutputStream.WriteLine("C;N;K" + FieldData);
						MySYLKDataValid=true;
						break;
					case "System.Decimal":
					case "System.Double":
					case "System.Single":
						// Decimal format ?
						double MyDouble = Convert.ToDouble(row[SourceColIndex]);
						// ChangeDecimal is applied to the "g" text of the number before it is
						// written as an unquoted numeric cell.
						FieldData = ChangeDecimal(MyDouble.ToString("g"));
						OutputStream.WriteLine("C;X" + Col.ToString("g") + ";Y" + MyRow.ToString("g") + ";K" + FieldData);
						MySYLKDataValid=true;
						break;
					case "System.Int16":
					case "System.Int32":
					case "System.Int64":
					case "System.Byte":
					case "System.SByte":
					case "System.UInt16":
					case "System.UInt32":
					case "System.UInt64":
						long MyLong = Convert.ToInt64(row[SourceColIndex]);
						FieldData = MyLong.ToString("g");
						OutputStream.WriteLine("C;X" + Col.ToString("g") + ";Y" + MyRow.ToString("g") + ";K" + FieldData);
						MySYLKDataValid=true;
						break;
					case "System.String":
					case "System.Char":
					default:
						// Text values pass through VerifQuote with ';' because ';' separates
						// fields in a SYLK record.
						FieldData = VerifQuote( NoControl(row[SourceColIndex].ToString()), ';', ';');
						break;
				}
				// Put Cell
				if (!(MySYLKDataValid))
						{
							// Put Cell
							if (FieldData.Length >0) {OutputStream.WriteLine("C;X" + Col.ToString("g") + ";Y" + MyRow.ToString("g") + ";K\"" + FieldData + "\"");}
						}
				// Keeps the widest value seen per column; this cast needs XLEN to have been set in
				// WriteHeader for every visible column.
				if(FieldData.Length > (int)Source.Columns[SourceColIndex].ExtendedProperties["XLEN"])
				{
					Source.Columns[SourceColIndex].ExtendedProperties["XLEN"] = FieldData.Length;
				}
						// Inc counter
						Col ++;
			}
		}

		/// <summary>
		/// redefine the abstract private method used to put the export file footer
		/// </summary>
		protected override void WriteFooter()
		{
			// Size the sheet
			OutputStream.WriteLine("F;SDM4;FG0L;X1;Y" + (ExportedCount+2));
			// To notice the generator of the spreadsheet
			OutputStream.WriteLine("C;N;K\"" + GeneratedBy + " " + DateTime.Now + "\"");
			// To notice the printing area
			OutputStream.WriteLine("B;Y" + (ExportedCount + 1) + ";X" + ValidColCount());
			// Seting Column Width
			int CurrentColInSource = 1;
			int NeededWidth;
			foreach(DataColumn C in Source.Columns)
			{
				if(!C.ExtendedProperties.ContainsKey(kFieldVisible)) {continue;}
				NeededWidth = (int)C.ExtendedProperties["XLEN"];
				// Widths are capped at 255 characters.
				if(NeededWidth > 255) {NeededWidth = 255;} // Excel limitation
				// Each visible column gets a width record "F;Wn n width", numbered from 1 in the
				// same order as the cells.
				OutputStream.WriteLine("F;W"  + CurrentColInSource.ToString("g")+" "+CurrentColInSource.ToString("g")+" "+ NeededWidth.ToString("g"));
				CurrentColInSource ++;
			}
			// End of SYLK Document
			OutputStream.WriteLine("E");
			// XLEN is removed so a later export of the same table starts from the column name
			// length again.
			foreach(DataColumn c in Source.Columns)
			{
				if(c.ExtendedProperties.ContainsKey("XLEN")) {c.ExtendedProperties.Remove("XLEN");}
			}
		}
	}
}
