using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Text;

namespace selmeria.export
{
	/// <summary>
	/// Summary description for ExportRTF.
	/// </summary>
	[Serializable()]
	[ToolboxBitmap(typeof(ExportRTF), "selmeria.export.ExportRTF.bmp")]
	[ToolboxItem(true)]
	public class ExportRTF : ExportBase
	{
		// store margin computed in that 
		private int  _LeftMargin;
		private int  _RightMargin;
		private int  _TopMargin;
		private int  _BottomMargin;
		// rtf title
		private string		_Title;
		// rtf footer
		private string		_footer;
		// option for heading (field name) row
		private bool		_AddFieldNamesRow;
		// option for row number column
		private bool		_RowNumber;

		// common variables for RTF documment
		private string kRTFHeader1 = "{\\rtf1\\ansi\\ansicpg1252\\uc1\\deff0\\deflang1033\\deflangfe1033{\\fonttbl{\\f0\\froman\\fcharset0\\fprq2{\\*\\panose 02020603050405020304}Times New Roman;}{\\f1\\fswiss\\fcharset0\\fprq2{\\*\\panose 020b0604020202020204}Arial;}}" 
			+ "{\\colortbl;\\red0\\green0\\blue0;\r\n\\red0\\green0\\blue255;\\red0\\green255\\blue255;\\red0\\green255\\blue0;\\red255\\green0\\blue255;\\red255\\green0\\blue0;\\red255\\green255\\blue0;\\red255\\green255\\blue255;\\red0\\green0\\blue128;"
			+ "\\red0\\green128\\blue128;\\red0\\green128\\blue0;\\red128\\green0\\blue128;\r\n\\red128\\green0\\blue0;\\red128\\green128\\blue0;\\red128\\green128\\blue128;\\red192\\green192\\blue192;}"
			+ "{\\stylesheet{\\nowidctlpar\\widctlpar\\adjustright\\fs20\\cgrid\\snext0 Normal;}{\\s1\\keepn\\nowidctlpar\\widctlpar\\outlinelevel0\\adjustright\\b\\f1\\fs28\\cgrid\r\n\\sbasedon0\\snext0 heading 1;}{\\*\\cs10\\additive Default Paragraph Font;}}"
			+ "{\\info{\\nofcharsws0}{\\vern71}}\\widowctrl\\ftnbj\\aenddoc\\hyphcaps0\\formshade\\viewkind4\\viewscale109\\viewzk2\\pgbrdrhead\\pgbrdrfoot\\fet0\\sectd\\linex0\\endnhere\\sectdefaultcl \r\n";

		private string kRTFHeader2 = "{\\*\\pnseclvl1\\pnucrm\\pnstart1\\pnindent720\\pnhang\r\n{\\pntxta .}}{\\*\\pnseclvl2\\pnucltr\\pnstart1\\pnindent720\\pnhang{\\pntxta .}}{\\*\\pnseclvl3\\pndec\\pnstart1\\pnindent720\\pnhang{\\pntxta .}}{\\*\\pnseclvl4\\pnlcltr\\pnstart1\\pnindent720\\pnhang{\\pntxta )}}{\\*\\pnseclvl5\\pndec\\pnstart1\\pnindent720\\pnhang{\\pntxtb (}\r\n{\\pntxta )}}{\\*\\pnseclvl6\\pnlcltr\\pnstart1\\pnindent720\\pnhang{\\pntxtb (}{\\pntxta )}}{\\*\\pnseclvl7\\pnlcrm\\pnstart1\\pnindent720\\pnhang{\\pntxtb (}{\\pntxta )}}{\\*\\pnseclvl8\\pnlcltr\\pnstart1\\pnindent720\\pnhang{\\pntxtb (}{\\pntxta )}}{\\*\\pnseclvl9\r\n\\pnlcrm\\pnstart1\\pnindent720\\pnhang{\\pntxtb (}{\\pntxta )}}\\pard";
		private string kRTFTitle   = "\\plain\\s1\\keepn\\nowidctlpar\\widctlpar\\outlinelevel0\\adjustright\\b\\f1\\fs28\\cgrid {";
		private string kRTFTitle2  = "}\\fs16\\par\\par";

		/// <summary>
		/// public constructor with parameter (visual design)
		/// </summary>
		public ExportRTF(System.ComponentModel.IContainer container)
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
		public ExportRTF()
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
			DefaultExtension = ".rtf";
			// RTF setup default object
			_LeftMargin      = 851;
			_RightMargin     = 851;
			_TopMargin       = 851;
			_BottomMargin    = 851;
			_Title           = string.Empty;
			_AddFieldNamesRow= true;
			_RowNumber       = true;
			_footer          = string.Empty;
		} // end Init Private Method

		/// <summary>
		/// Left margin in twips
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[Browsable(true)]
		[Description("Left margin expressed in twips")]
		[DefaultValue(851)]
		[Category("Layout")]
		public int LeftMargin
		{
			get{return _LeftMargin;}
			// Negative margins are stored as 0; values are in twips, and 851 is about 1.5 cm.
			set{_LeftMargin = (value > -1 ? value: 0 );}
		}

		/// <summary>
		/// Right margin in twips
		/// </summary>
		[Description("Right margin expressed in twips")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(851)]
		[Browsable(true)]
		[Category("Layout")]
		public int RightMargin
		{
			get{return _RightMargin;}
			set{_RightMargin = (value > -1 ? value: 0 );}
		}
            
		/// <summary>
		/// Top margin in twips
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Top margin expressed in twips")]
		[DefaultValue(851)]
		[Category("Layout")]
		[Browsable(true)]
		public int TopMargin
		{
			get{return _TopMargin;}
			set{_TopMargin = (value > -1 ? value: 0 );}
		}

		/// <summary>
		/// Bottom margin in twips
		/// </summary>
		[Browsable(true)]
		[Description("Bottom margin expressed in twips")]
		[DefaultValue(851)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Layout")]
		public int BottomMargin
		{
			get{return _BottomMargin;}
			set{_BottomMargin = (value > -1 ? value: 0 );}
		}


		/// <summary>
		/// Title of Rtf document
		/// </summary>
		[Description("Title added at top of file")]
		[DefaultValue("")]
		[Browsable(true)]
		[Category("Output")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string Title
		{
			get { return _Title; }
			set { _Title = (value != null ? value.Trim() : string.Empty); }
		}

		/// <summary>
		/// Footer of Rtf document
		/// </summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Category("Output")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Footer added at file bottom")]
		public string Footer
		{
			get { return _footer; }
			set { _footer = (value != null ? value.Trim() : string.Empty); }
		}

		/// <summary>
		/// Allow Exporter to add a row with field names as first
		/// </summary>
		[Category("Layout")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Browsable(true)]
		[Description("If true a row with field names is added")]
		[DefaultValue(true)]
		public bool AddFieldNamesRow
		{
			get{ return _AddFieldNamesRow; }
			set{ _AddFieldNamesRow = value; }
		}                      

		/// <summary>
		/// Allow Exporter to add a row number column
		/// </summary>
		[Browsable(true)]
		[Category("Layout")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("If true a column with row number is added")]
		[DefaultValue(true)]
		public bool RowNumber
		{
			get{ return _RowNumber; }
			set{ _RowNumber = value; }
		}

		/// <summary>
		/// A modified CleanCtrl for RTF by replacing tab and lf by codes
		/// </summary>
		private string CleanCodes(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach(char c in s)
			{
				if (c == '\t')
				{
					// The space ends the control word, so a letter or digit after the tab stays text
					sb.Append("\\tab ");
				}
				else if (c == '\n')
				{
					sb.Append("\\par");
					sb.Append("\r\n");
				}
				else if (c > 31)
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Check for char need to be masked for RTF
		/// </summary>
		private string CheckRTF(string s)
		{
			// Backslash is escaped first; escaping braces first would double the backslashes added
			// before them.
			string n = VerifQuote( s, '\\', '\\');
			n = VerifQuote(n, '{', '\\');
			return VerifQuote(n, '}', '\\');
		}

		/// <summary>
		/// convert char more than 127 (ascii) to RTF usable \'00 format
		/// </summary>
		private string ConvertHiChars(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach(char c in s)
			{
				// Each char above 0x7F becomes \'hh from its code taken as a two-digit hex value;
				// for example 'é' (233) becomes \'e9. Codes above 255 become \uN? with N the code
				// as a signed 16-bit number, as announced by \uc1 in the header.
				if (c > 0xFF)
				{
					sb.Append("\\u" + (short)c + "?");
				}
				else if (c > 0x7F)
				{
					sb.Append("\\'" + String.Format("{0:x2}", (int)c).ToLower());
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// global char rtf masking function
		/// </summary>
		private string MakeCharRTF(string s)
		{
			// Order matters: RTF escaping first, then high chars, so the backslashes added by
			// ConvertHiChars are not escaped again; CleanCodes last turns tabs and newlines into
			// RTF codes.
			return CleanCodes(ConvertHiChars(CheckRTF(s)));
		}

		/// <summary>
		/// calculate column width for RTF (by slice of 90 twips) expressed in string log.
		/// </summary>
		/// <param name="cell"> text inserted in the cell </param>
		/// <param name="prefix"> text inserted as prefix in the first cell</param>
		/// <param name="suffix"> text inserted as suffix in the last cell</param>
		/// <param name="regular"> text inserted in other cell</param>
		private void  ColFmt(string cell, string prefix, string suffix, string regular)
		{
			// prepare the column ratio to use
			int OrgWidth = 0;
			StringCollection RatioRow = new StringCollection();
			// The row number column is sized from the row count text, although its width is later
			// fixed at 7 slices.
			if(_RowNumber) {RatioRow.Add(ExportedCount.ToString());} // Header 90 Twips div
			for(int I=0; I<Source.Columns.Count; I++)
			{
				if(Source.Columns[I].ExtendedProperties.ContainsKey(kFieldVisible))
				{
					RatioRow.Add(ColSize(Source.Columns[I]).ToString());
				}
			}

			// put cellx definition string of instruction
			string StrInst = string.Empty;
			int      IntCal = 0;
			for(int I=0; I<RatioRow.Count; I++)
			{
				StrInst = string.Empty;
				// With one column that cell takes both prefix and suffix; otherwise the first gets
				// the prefix, the last the suffix and the middle ones the regular text.
				if(RatioRow.Count == 1)
				{
					StrInst = prefix + cell + suffix;
				}
				else if(I==0)
				{
					StrInst = prefix + cell ;
				}
				else if(I==RatioRow.Count -1)
				{
					StrInst = cell + suffix;
				}
				else
				{
					StrInst = regular;
				}
				if(I ==0 && _RowNumber)
				{
					IntCal = 7;
				}
				else
				{
					// Each column is its size plus 3 slices of 90 twips; for example a size of 10
					// gives 13 * 90 = 1170 twips. \cellx takes the right edge, so widths
					// accumulate in OrgWidth.
					IntCal = (System.Convert.ToInt32(RatioRow[I]) + 3);
				}
				OrgWidth += (IntCal * 90);
				// Braces in the RTF text are hidden before string.Format so only #SELMERIA#
				// becomes the {0} placeholder, then they are restored.
				StrInst = StrInst.Replace("{","#OPEN#");
				StrInst = StrInst.Replace("}","#CLOSE#");
				StrInst = StrInst.Replace("#SELMERIA#", "{0}");
				StrInst = string.Format( StrInst, OrgWidth);
				StrInst = StrInst.Replace("#OPEN#","{");
				StrInst = StrInst.Replace("#CLOSE#","}");
				OutputStream.Write( StrInst );
			} // end for 
		}

		/// <summary>
		/// redefine the abstract private method used to write the export file header
		/// </summary>
		protected override void WriteHeader()
		{
			OutputStream.Write( kRTFHeader1 + "\\margl" + LeftMargin.ToString() + "\\margr" + RightMargin.ToString() + "\\margt" + TopMargin.ToString() + "\\margb" + BottomMargin.ToString() + kCRLF + kRTFHeader2 );
			if(_Title != string.Empty)
			{OutputStream.Write(kRTFTitle + MakeCharRTF(_Title) + kRTFTitle2);}
			OutputStream.Write("\\pard\\plain\\nowidctlpar\\widctlpar\\adjustright\\fs20\\cgrid {\\f1\\fs16" );
			// The leading "}" in the ColFmt prefixes closes the group opened here.
			OutputStream.Write(MakeCharRTF(GeneratedBy + "\r\n\r\n"));
			// name of column
			if(_AddFieldNamesRow)
			{
				ColFmt("\\brdrs\\brdrw30\\brdrcf1\\clbrdrb\\brdrs\\brdrw15\\brdrcf1\\cltxlrtb\\cellx#SELMERIA#\\clvertalt\\clbrdrt",
							  "}\\trowd\\trgaph108\\trleft-108\\trbrdrt\\brdrs\\brdrw30\\brdrcf1\\trbrdrb\\brdrs\\brdrw30\\brdrcf1\\clvertalt\\clbrdrt",
							  "\\pard\\nowidctlpar\\widctlpar\\intbl\\adjustright{\\b\\f1\\fs16",
								  "\\brdrs\\brdrw30\\brdrcf1\\clbrdrb\\brdrs\\brdrw15\\brdrcf1\\cltxlrtb\\cellx#SELMERIA#\\clvertalt\\clbrdrt");

				// The row number cell must come first, matching the first \cellx written by
				// ColFmt.
				if(_RowNumber)
				{
					OutputStream.Write( MakeCharRTF("Row#") + "\\cell ");
				}

				for(int I=0; I<Source.Columns.Count; I++)
				{
					if(Source.Columns[I].ExtendedProperties.ContainsKey(kFieldVisible))
					{
						OutputStream.Write( MakeCharRTF(FilterNameAscii(ColName( Source.Columns[I] ))) + "\\cell " );
					}
				} 
			}// end if 2
		}

		/// <summary>
		/// redefine the abstract private method used to write the export file footer
		/// </summary>
		protected override void WriteFooter()
		{	
			// write footer
			ColFmt("\\brdrs\\brdrw30\\brdrcf1\\cltxlrtb\\cellx#SELMERIA#",
							  "}\\pard\\nowidctlpar\\widctlpar\\intbl\\adjustright{\\f1\\fs16\\row}\\trowd\\trgaph108\\trleft-108\\trbrdrt\\brdrs\\brdrw30\\brdrcf1\\trbrdrb\\brdrs\\brdrw30\\brdrcf1\\clvertalt\\clbrdrb",
							  "\\pard\\nowidctlpar\\widctlpar\\intbl\\adjustright{\\f1\\fs16",
								  "\\brdrs\\brdrw30\\brdrcf1\\cltxlrtb\\cellx#SELMERIA#\\clvertalt\\clbrdrb");
			// The footer writes an empty closing row so the table ends with a bottom border.
			if(_RowNumber)
			{
				OutputStream.Write( MakeCharRTF(" ") + "\\cell ");
			}
			for(int I=0; I<Source.Columns.Count; I++)
			{
				if(Source.Columns[I].ExtendedProperties.ContainsKey(kFieldVisible))
				{
					OutputStream.Write( MakeCharRTF(" ") + "\\cell ");
				}
			}
			// The final "}}" closes the open text group and the whole RTF document.
			OutputStream.Write( "}" +
				"\\pard\\nowidctlpar\\widctlpar\\intbl\\adjustright{\\f1\\fs16\\row}" +
				"\\pard\\nowidctlpar\\widctlpar\\adjustright{\\f1\\fs16\\par " + MakeCharRTF(_footer) +
				"}}" );
		}

		/// <summary>
		/// Redefine a private method used to put a row in the export file
		/// </summary>
		protected override void WriteBody( DataRow row )
		{
			// Write row Template
			if(ExportedCount == 1)
			{
				// The row layout is written only once, before the first data row; every later row
				// only ends the previous row and opens its cells.
				ColFmt("\\clvertalt\\cltxlrtb\\cellx#SELMERIA#",
					             "}\\pard\\nowidctlpar\\widctlpar\\intbl\\adjustright {\\i\\f1\\fs16\\row}" + 
										"\\trowd\\trgaph108\\trleft-108\\trbrdrt\\brdrs\\brdrw30\\brdrcf1\\trbrdrb\\brdrs\\brdrw30\\brdrcf1",
								"\\pard\\nowidctlpar\\widctlpar\\intbl\\adjustright {\\f1\\fs16",
							            "\\clvertalt\\cltxlrtb\\cellx#SELMERIA#");
			}
			else
			{
				// just the end line
				OutputStream.Write("}" +
					"\\pard\\nowidctlpar\\widctlpar\\intbl\\adjustright{\\f1\\fs16\\row}\\pard\\nowidctlpar\\widctlpar\\intbl\\adjustright{\\f1\\fs16");
			}

			// put Count value in a Excel compatible mode
			if(_RowNumber)
			{OutputStream.Write( MakeCharRTF(" " + ExportedCount.ToString()) + "\\cell " );}

			// serialize each column
			for(int I=0; I<Source.Columns.Count; I++)
			{
				if(Source.Columns[I].ExtendedProperties.ContainsKey(kFieldVisible))
				{
					// Null values still write an empty cell so the columns stay aligned.
					if(row[I] is System.DBNull)
					{
						OutputStream.Write(" \\cell ");
					}
					else
					{ OutputStream.Write( MakeCharRTF(row[I].ToString()) + "\\cell " ); }
				}
			}
		}
	} // end of class	
} // end of namespace
