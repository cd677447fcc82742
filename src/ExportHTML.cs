/*
 * Exports the rows of a data table as HTML: one page, or, when a records-per-page limit is set, a
 * series of numbered page files plus an index page. The base export flow calls WriteHeader once,
 * WriteBody for each row and WriteFooter at the end. These methods share the lines of the current
 * page in CurPage, the row count RecsInPage, and the lists of written pages with their first and
 * last index-field values. OpenNewPage and ClosePage wrap each page's rows in a head, styles,
 * title bar and footer built from the layout properties. After the last data page is written,
 * MakeIndexPage writes the index to the export file name, then reloads each page and puts
 * previous, index and next links where its page-tag marker lines stand.
 */
namespace selmeria.export
{
#region using

using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Specialized;


#endregion

	/// <summary>
	/// This class inherits from ExportBase and exports to an Html table.
	/// </summary>
	[Serializable]
	[ToolboxBitmap(typeof(ExportHTML),"selmeria.export.ExportHTML.bmp")]
	[ToolboxItem(true)]
	public class ExportHTML : ExportBase
	{
		#region private declarations

		/// <summary>
		/// Marker line written at the top and bottom of each data page. When paging is used,
		/// MakeIndexPage finds lines equal to it and replaces them with navigation links. It must
		/// stay a whole line on its own for that exact comparison to match.
		/// </summary>
		const string kpagetag = "<!--enexportpagetag -->";

		/// <summary>
		/// CurPage holds the lines of the page being built. Pages, FirstValues and LastValues run
		/// in parallel: entry k is the file name of the k-th written page and the first and last
		/// index-field values on it. MakeNewPageName appends all three together.
		/// </summary>
		StringCollection
			CurPage,
			Pages,
			FirstValues,
			LastValues;
		/// <summary>
		/// Number of rows added to the current page since it was opened. It drives the odd/even row
		/// colors and the page break.
		/// </summary>
		int
			RecsInPage;
		/// <summary>
		/// MainIndex stays empty while the export fits in one page and is set to the export file
		/// name at the first page break; a non-empty value is what makes WriteFooter build the
		/// index. FirstValue and LastValue collect the index-field values of the page being built.
		/// </summary>
		string 
			MainIndex,
			FirstValue,
			LastValue;
		bool
			_AddFieldNamesRow;
		/// <summary>
		/// A value of 0 means no paging; any value above zero splits the output after that many
		/// rows. Negative values behave like 0, because the break test requires a positive limit.
		/// </summary>
		int
			_RecordsPerPage;
		string 
			_Keywords;

		Color 
			_LinkColor,
			_VisitedLinkColor,
			_BackGroundColor,
			_TextColor,
			_ActiveLinkColor,
			_TitleBackGroundColor,
			_TitleBorderColor,
			_TitleFontColor,
			_DatestampFontColor;
		int
			_TableBorder;
		Color
			_TableBorderColor;
		int
			_CellSpacing;
		int
			_CellPadding;
		string 
			_BackGroundImage;
		Color 
			_FieldRowBackGroundColor,
			_OddRowBackGroundColor;
		bool
			_UseOddRowColor;
		string 
			_IndexField;
		HtmlFont // IF NEW FONT ADD TO FontToString FUNCTION..
			_MainFont;
		int
			_MainFontSize; // 1-> 7;
		string 
			_Title;
		/// <summary>
		/// Not serialized, so after deserialization this field holds the enum's zero value,
		/// Templates.Default, whatever template was chosen. The layout fields themselves are
		/// serialized and keep their values.
		/// </summary>
		[NonSerialized]
		Templates
			_Template;



		/// <summary>
		/// Label texts placed on the generated pages. Each has a localizable property further down
		/// that restores this default when set to null.
		/// </summary>
		string strIndex = "Index";				// "Index" @label 
		string strTotalRecords = "Total records:";	// "Total records:" @label 
		string strRef = "Ref:";					// "Ref:" @label 
		string strRecordsPerPage = "Records per page:"; // "Records per page:" @label 
		string strPageNumber = "Page#";			// "Page#" @label  eg. Page#   1  2  ...
		string strStartsWith = "Starts with";		// "Starts with" @label 
		string strEndsWith = "Ends with";			// "Ends with" @label 
		string strPrevious = "Previous";			// "Previous" @label 
		string strNext = "Next";				// "Next" @label 
		string strPageOn = "Page {0} on {1}";		// "Page {0} on {1}" @label 
		#endregion

		#region public methods

		/// <summary>
		/// Designer constructor: registers the component with its container before initializing.
		/// </summary>
		public ExportHTML( System.ComponentModel.IContainer container ) 
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			container.Add( this );
			InitializeComponent();
			Init();
		}
		public ExportHTML()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
			Init();
		}


		#endregion

		#region overrided methods

		/// <summary>
		/// Sets the options to the Default template's values and empties the paging state. The
		/// colors here match the Default case of the Template setter, which skips assigning the
		/// current value, so Template must first change to another preset before that case runs
		/// again.
		/// </summary>
		protected override void Init()
		{
			base.Init ();

			DefaultExtension = ".html";

			_AddFieldNamesRow = true;
			_RecordsPerPage = 0;
			_TableBorder = 1;
			_CellPadding = 3;
			_CellSpacing = 0;
			_BackGroundImage = string.Empty;
			_UseOddRowColor = true;
			_IndexField = string.Empty;
			
			
			// HexToColor parses only the "#RRGGBB" form; "#FFEEFF" gives red 255, green 238, blue
			// 255. Named colors go through HTMLToColor instead.
			_BackGroundColor = this.HexToColor("#FFEEFF");
			_TextColor = HTMLToColor("black");
			_LinkColor = HexToColor("#330099");
			_VisitedLinkColor = HTMLToColor("fuchsia");
			_ActiveLinkColor = HexToColor("#FF6600");
			_TitleBackGroundColor = HexToColor("#0099FF");
			_TitleBorderColor = HexToColor("#0066CC");
			_TitleFontColor = this.HexToColor("#FFFFFF");
			_DatestampFontColor = HexToColor("#3333CC");
			_TableBorderColor = HexToColor("#0066CC");
			_FieldRowBackGroundColor = HexToColor("#FFCC33");
			_OddRowBackGroundColor = this.HexToColor("#CCCCFF");

			_MainFontSize = 2;
			_MainFont = HtmlFont.Arial;
			_Title = string.Empty;
			_Template = Templates.Default;

			// The paging collections are created here and cleared again by WriteHeader at the
			// start of each export, so one instance can run several exports.
			CurPage = new StringCollection();
			Pages = new StringCollection();
			FirstValues = new StringCollection();
			LastValues = new StringCollection();
			MainIndex = string.Empty;
			RecsInPage = 0;
			FirstValue = string.Empty;
			LastValue = string.Empty;

			// These backing fields are declared further down with their properties. Empty strings
			// make the page footer use its built-in link and legend.
			_DefaultLink = string.Empty;
			_DefaultLinkLegend = string.Empty;
		}

		#endregion

		#region properties

		#region Adds a row with field names
		/// <summary>
		/// Adds a row with fields names
		/// </summary>
		[Category("Output")]
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("If true a row with field names is added")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool AddFieldNamesRow
		{
			get{ return _AddFieldNamesRow; }
			set{ _AddFieldNamesRow = value;}
		}
		#endregion

		#region RecordsPerPage
		/// <summary>
		/// Number of records per page
		/// </summary>
		[Category("Behavior")]
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Number of records per page (0=all)")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int RecordsPerPage
		{
			get{ return _RecordsPerPage; }
			set{ _RecordsPerPage = value; }
		}
		#endregion

		#region Keywords
		/// <summary>
		/// Meta Keywords
		/// </summary>
		[Category("Output")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Meta Keywords")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string Keywords
		{
			get{ return _Keywords; }
			set
			{
				// Null becomes empty and other values are trimmed. The other plain string
				// properties in this class follow the same rule.
				if (value == null)
					_Keywords = string.Empty;
				else
					_Keywords = value.Trim();
			}
		}
		#endregion

		#region LinkColor
		/// <summary>
		/// Links color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Links color (if any)")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color LinkColor
		{
			get{ return _LinkColor; }
			set{ _LinkColor = value; }
		}
		#endregion

		#region VisitedLinkColor
		/// <summary>
		/// Visited links color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Visited links color")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color VisitedLinkColor
		{
			get{ return _VisitedLinkColor; }
			set{ _VisitedLinkColor = value; }

		}
		#endregion

		#region BackGroundColor
		/// <summary>
		/// Page background color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Page background color")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color BackGroundColor
		{
			get{ return _BackGroundColor; }
			set{ _BackGroundColor = value; }
		}
		#endregion

		#region TextColor
		/// <summary>
		/// Records text color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Records text color")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color TextColor
		{
			get{ return _TextColor; }
			set{ _TextColor = value; }
		}
		#endregion

		#region ActiveLinkColor
		/// <summary>
		/// Active link color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Active link color")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color ActiveLinkColor
		{
			get{ return _ActiveLinkColor; }
			set{ _ActiveLinkColor = value; }
		}
		#endregion

		#region TitleBackGroundColor
		/// <summary>
		/// Title background color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Title background color")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color TitleBackGroundColor
		{
			get{ return _TitleBackGroundColor; }
			set{ _TitleBackGroundColor = value; }
		}
		#endregion

		#region TitleBorderColor
		/// <summary>
		/// Title border color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Title boder color")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color TitleBorderColor
		{
			get{ return _TitleBorderColor; }
			set{ _TitleBorderColor = value; }
		}
		#endregion

		#region TitleFontColor
		/// <summary>
		/// Title font color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Title font color")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color TitleFontColor
		{
			get{ return _TitleFontColor; }
			set{ _TitleFontColor = value; }
		}
		#endregion

		#region DatestampFontColor
		/// <summary>
		/// Date stamp font color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Date stamp color")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color DatestampFontColor
		{
			get{ return _DatestampFontColor; }
			set{ _DatestampFontColor = value; }
		}
		#endregion

		#region TableBorder
		/// <summary>
		/// Table borders width
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[DefaultValue(1)]
		[Description("Main table border width")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int TableBorder
		{
			get{ return _TableBorder; }
			set{ _TableBorder = value; }
		}
		#endregion

		#region TableBorderColor
		/// <summary>
		/// Table border color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Main table border color")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color TableBorderColor
		{
			get{ return _TableBorderColor; }
			set{ _TableBorderColor = value; }
		}
		#endregion

		#region CellSpacing
		/// <summary>
		/// Table cells spacing
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Main table cell spacing")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int CellSpacing
		{
			get{ return _CellSpacing; }
			set{ _CellSpacing = value; }
		}
		#endregion

		#region CellPadding
		/// <summary>
		/// Table cells pading
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[DefaultValue(3)]
		[Description("Main table cell padding")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int CellPadding
		{
			get{ return _CellPadding; }
			set{ _CellPadding = value; }
		}
		#endregion

		#region BackGroundImage
		/// <summary>
		/// Background image URL
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Main page background image URL")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string BackGroundImage
		{
			get{ return _BackGroundImage; }
			set
			{
				if (value == null)
					_BackGroundImage = string.Empty;
				else
					_BackGroundImage = value.Trim();
			}
		}
		#endregion

		#region FieldRowBackGroundColor
		/// <summary>
		/// Field names row color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Field names row background color")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color FieldRowBackGroundColor
		{
			get{ return _FieldRowBackGroundColor; }
			set{ _FieldRowBackGroundColor = value; }
		}
		#endregion

		#region OddRowBackGroundColor
		/// <summary>
		/// Odd rows background color
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[Description("Odd rows background color")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Color OddRowBackGroundColor
		{
			get{ return _OddRowBackGroundColor; }
			set{ _OddRowBackGroundColor = value; }
		}
		#endregion

		#region UseOddRowColor
		/// <summary>
		/// If true, alternates row colors (odd/even)
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("If true, alternates row colors (odd/even)")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool UseOddRowColor
		{
			get{ return _UseOddRowColor; }
			set{ _UseOddRowColor = value; }
		}
		#endregion

		#region IndexField
		/// <summary>
		/// Page index field
		/// </summary>
		[Category("Behavior")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Sets the field name used as an index (empty = no index)")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string IndexField
		{
			get{ return _IndexField; }
			set
			{ 
				if (value==null)
					_IndexField = string.Empty;
				else
					_IndexField = value.Trim(); 
			}

		}
		#endregion

		#region MainFont
		/// <summary>
		/// Main page font
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[DefaultValue(HtmlFont.Arial)]
		[Description("Main page font name")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public HtmlFont MainFont
		{
			get{ return _MainFont; }
			set{ _MainFont = value; }

		}
		#endregion

		#region MainFontSize
		/// <summary>
		/// Main page font size (1->7)
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[DefaultValue(2)]
		[Description("Main page font size (1 to 7)")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int MainFontSize
		{
			get{ return _MainFontSize; }
			// Values outside 1 to 7 are replaced by 3 rather than clamped: 9 becomes 3, not 7, and
			// 0 becomes 3, not 1.
			set{ _MainFontSize = value > 0 && value < 8 ? value : 3; }
		}
		#endregion

		#region DefaultTitle
		/// <summary>
		/// Default title (uses a default text if empty)
		/// </summary>
		[Category("Output")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Optional title")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string Title
		{
			get{ return _Title; }
			set
			{
				if (value == null)
					_Title = string.Empty;
				else
					_Title = value.Trim();
			}

		}
		private string getTitle()
		{
			// An empty title falls back to a fixed built-in title, so the head title and the title
			// bar are not left blank.
			return _Title == string.Empty ? "Fabrikam Export Engine for .NET" : _Title;
		}

		#endregion

		#region Font Translations
		private string FontToString(HtmlFont font)
		{
			// Maps the enum to a CSS font-family list with fallbacks. A value without a case gets
			// the Arial list.
			switch (font)
			{
				case HtmlFont.Arial: return "Arial, Helvetica, sans-serif";
				case HtmlFont.Courier: return "Courier New, Courier, mono";
				case HtmlFont.Geneva: return "Geneva, Arial, Helvetica, san-serif";
				case HtmlFont.Georgia: return "Georgia, Times New Roman, Times, serif";
				case HtmlFont.Times: return "Times New Roman, Times, serif";
				case HtmlFont.Verdana: return "Verdana, Arial, Helvetica, sans-serif";
				default: return "Arial, Helvetica, sans-serif";
			}
		}

		#endregion

		#region Color Translations
		private int HexToInt(string hexa)
		{
			// Parses the string as base 16, so "CC" gives 204. A string that is not hexadecimal
			// makes Convert throw FormatException.
			return Convert.ToInt32(hexa,16); 
		}

		private Color HexToColor(string hexString)
		{
			Color color;

			int red=0;
			int green=0;
			int blue=0;

			// Only a seven-character "#RRGGBB" string is parsed. Anything else, including a name
			// such as "white" or a short "#FFF", yields Color.White.
			if (hexString.StartsWith("#") && hexString.Length==7)
			{
				red = HexToInt(hexString.Substring(1,2)); 
				green = HexToInt(hexString.Substring(3,2)); 
				blue = HexToInt(hexString.Substring(5,2)); 

				color = Color.FromArgb(red,green,blue);
			}
			else
			{
				color = Color.White;
			}
			return color;
		}
		private string IntToHex(int i, int digits)
		{
			// Prefixes two zeros and keeps the last two hex digits: 10 gives "00a" and then "0a";
			// 255 gives "00ff" and then "ff". The digits come out in lower case.
			string res = "00" + System.Convert.ToString(i,16);
			return res.Substring(res.Length-2);
		}
		/// <summary>
		/// Builds "#rrggbb" from the red, green and blue channels; alpha is dropped.
		/// </summary>
		private string ColorToHex(Color actColor)
		{
			return "#" +
				IntToHex(actColor.R,2) +
				IntToHex(actColor.G,2) +
				IntToHex(actColor.B,2); 
		}

		// System.Drawing.ColorTranslator.FromHtml( ... )
		private Color HTMLToColor(string str)
		{
			// ColorTranslator.FromHtml accepts both "#RRGGBB" and known color names such as
			// "fuchsia"; HexToColor does not accept names.
			return ColorTranslator.FromHtml(str);
		}

		// System.Drawing.ColorTranslator.ToHtml( ... )
		private string ColorToHTML(Color color)
		{
			// ColorTranslator.ToHtml gives a color name for named colors and a "#RRGGBB" string
			// for the others.
			return ColorTranslator.ToHtml(color);
		}

		#endregion
		
		#region Output
		protected override void CreateOutput()
		{
			this.getEncoder();
		}

		private string getAlign(Alignment align)
		{
			switch (align)
			{
				case Alignment.right : return "right";
				case Alignment.center: return "center";
				default: return "left"; // left
			}
		}

		/// <summary>
		/// Columns that IsColNumber reports as numeric are right-aligned and the rest are
		/// left-aligned. WriteBody applies the same rule to data cells.
		/// </summary>
		private string getColAlign(DataColumn col)
		{
			if (IsColNumber(col))
				return getAlign(Alignment.right);
			else
				return getAlign(Alignment.left);
		}

		private string FontSizeToString(int size)
		{
			// Maps the 1 to 7 font size to CSS keywords. Size 4, and any value not listed, gives
			// "medium".
			switch (size)
			{
				case 1: return "xx-small";
				case 2: return "x-small";
				case 3: return "small";
				case 5: return "large";
				case 6: return "x-large";
				case 7: return "xx-large";
				default: return "medium";
			}
		}

		/// <summary>
		/// Appends the opening HTML of a page to ts. A data page (isIndex false) also gets the top
		/// page-tag marker, the data table that WriteBody fills and ClosePage closes, and
		/// optionally a header row of visible column names. An index page stops after the title
		/// bar, so MakeIndexPage can add its own content.
		/// </summary>
		private void OpenNewPage(StringCollection ts, bool isIndex)
		{
			// The background attribute is added only when an image URL is set.
			string bg = _BackGroundImage == string.Empty ? string.Empty : "background=\"" + _BackGroundImage + "\"";

			// The title, generator text and keywords pass through Text2sgml before they are placed
			// inside tags and attributes.
			ts.Add("<html><head>" + 
				"<title>" + Text2sgml(this.getTitle(),true,true) + "</title>" +
				"<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">" +
				"<meta name=\"GENERATOR\" content=\"" + Text2sgml(this.GeneratedBy,true,true) + "\">" +
				"<meta name=\"Description\" content=\"DATABASE EXPORT\">" +
				"<meta name=\"keywords\" content=\"" + Text2sgml(this._Keywords,true,true) + "\">" + 
				"</head>");

			ts.Add("<style type=\"text/css\">");
			ts.Add("<!--");
			// One style rule sets font, size and text color for every table on the page.
			ts.Add("table {  font-family: " + this.FontToString(this._MainFont) + "; font-size: " + this.FontSizeToString(this._MainFontSize) + "; font-style: normal; color: \"" + this.ColorToHTML(this._TextColor) + "\"; font-weight: normal; font-variant: normal; text-transform: none}");
			ts.Add("-->");
			ts.Add("</style>");

			ts.Add("<body " +
				"bgcolor=\"" + this.ColorToHTML(this._BackGroundColor) + "\" " +
				"text=\"" + this.ColorToHTML(this._TextColor) + "\" " +
				"link=\"" + this.ColorToHTML(this._LinkColor) + "\" " +
				"vlink=\"" + this.ColorToHTML(this._VisitedLinkColor) + "\" " +
				"alink=\"" + this.ColorToHTML(this._ActiveLinkColor) + "\"" +
				bg + ">");

			// The title bar uses fixed border and padding values. TableBorder, CellSpacing and
			// CellPadding apply only to the data table below it.
			ts.Add("<table width=\"99%\" border=\"1\" cellspacing=\"0\" cellpadding=\"3\" bgcolor=\"" + this.ColorToHTML(this._TitleBackGroundColor) + "\" bordercolor=\"" + this.ColorToHTML(_TitleBorderColor) + "\">");
			ts.Add("<tr>");
			ts.Add("<td width=\"80%\"><b><font size=\"3\" color=\"" + this.ColorToHTML(this._TitleFontColor) + "\">" + Text2sgml(this.getTitle(),true,true) + "</font></b></td>");
			ts.Add("<td width=\"20%\">");
			// The date and time of page generation use the current culture's short formats.
			ts.Add("<div align=\"right\"><font color=\"" + this.ColorToHTML(this._DatestampFontColor) + "\" size=\"2\">" + Text2sgml((DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString()),true,true) + "</font></div></td>"); 
			ts.Add("</tr>");
			ts.Add("</table>");
			// The marker is joined to a line break in one entry. WriteLine writes that embedded
			// CRLF, so after writing and reloading, the marker is a line by itself and matches
			// exactly in MakeIndexPage.
			if (!isIndex)
				ts.Add("<br>\r\n" + ExportHTML.kpagetag);

			if (!isIndex)
				ts.Add("<table width=\"99%\" border=\"" + _TableBorder + "\" cellspacing=\"" + _CellSpacing + "\" cellpadding=\"" + _CellPadding + "\" bordercolor=\"" + this.ColorToHTML(_TableBorderColor) + "\">");

			if (_AddFieldNamesRow && !isIndex)
			{
				ts.Add("<tr bgcolor=\"" + this.ColorToHTML(this._FieldRowBackGroundColor) + "\">");
				DataColumn col;
				// Only columns whose extended properties contain the kFieldVisible key get a cell.
				// WriteBody uses the same filter, so header cells and data cells line up.
				for (int i=0; i < Source.Columns.Count; i++)
				{
					if (Source.Columns[i].ExtendedProperties.ContainsKey(kFieldVisible))
					{
						col = Source.Columns[i];
						ts.Add("<td>");
						ts.Add("<div align=\"" + this.getColAlign(col) + "\"><b>" + Text2sgml(this.FilterNameAscii(this.ColName(col)),true,true) + "</b></div>");
						ts.Add("</td>");
					}
				}
				ts.Add("</tr>");
			}
		}

		#region Localizable strings

		/// <summary>
		// @label 
		// @comment Index / contents"
		//@property
		// @category Localizable
		/// </summary>
		[DefaultValue("Index")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Localizable")]
		[Browsable(true)]
		[Description("Index / contents")]
		public string IndexString
		{
			get {return strIndex;}
			// Null restores the default label and other values are trimmed. The other label
			// properties below follow the same rule.
			set {strIndex = (value==null?"Index":value.Trim());}
		} 

		/// <summary>
		// @label 
		// @comment Total records printed
		//@property
		// @category Localizable
		/// </summary>
		[DefaultValue("Total records:")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Localizable")]
		[Browsable(true)]
		[Description("Total records printed")]
		public string TotalRecordsString
		{
			get {return strTotalRecords;}
			set {strTotalRecords = (value==null?"Total records:":value.Trim());}
		} 

		/// <summary>
		// @label 
		// @comment Reference field for main index
		//@property
		// @category Localizable
		/// </summary>
		[DefaultValue("Ref:")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Localizable")]
		[Browsable(true)]
		[Description("Reference field for main index")]
		public string ReferenceString
		{
			get {return strRef;}
			set {strRef = (value==null?"Ref:":value.Trim());}
		} 

		/// <summary>
		// @label 
		// @comment Records per page
		//@property
		// @category Localizable
		/// </summary>
		[DefaultValue("Records per page:")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Localizable")]
		[Browsable(true)]
		[Description("Records per page")]
		public string RecordsPerPageString
		{
			get {return strRecordsPerPage;}
			set {strRecordsPerPage = (value==null?"Records per page:":value.Trim());}
		} 

		/// <summary>
		// @label 
		// @comment Page number
		//@property
		// @category Localizable
		/// </summary>
		[DefaultValue("Page#")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Localizable")]
		[Browsable(true)]
		[Description("Page number")]
		public string PageNumberString
		{
			get {return strPageNumber;}
			set {strPageNumber = (value==null?"Page#":value.Trim());}
		} 

		/// <summary>
		// @label 
		// @comment Starts with (in main index)
		//@property
		// @category Localizable
		/// </summary>
		[DefaultValue("Starts with")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Localizable")]
		[Browsable(true)]
		[Description("Starts with (in main index)")]
		public string StartsWithString
		{
			get {return strStartsWith;}
			set {strStartsWith = (value==null?"Starts with":value.Trim());}
		} 

		/// <summary>
		// @label 
		// @comment Ends with (in main index)
		//@property
		// @category Localizable
		/// </summary>
		[DefaultValue("Ends with")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Localizable")]
		[Browsable(true)]
		[Description("Ends with (in main index)")]
		public string EndsWithString
		{
			get {return strEndsWith;}
			set {strEndsWith = (value==null?"Ends with":value.Trim());}
		} 

		/// <summary>
		// @label 
		// @comment Previous page (in main index)
		//@property
		// @category Localizable
		/// </summary>
		[DefaultValue("Previous")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Localizable")]
		[Browsable(true)]
		[Description("Previous page (in main index)")]
		public string PreviousString
		{
			get {return strPrevious;}
			set {strPrevious = (value==null?"Previous":value.Trim());}
		} 

		/// <summary>
		// @label 
		// @comment Next page (in main index)
		//@property
		// @category Localizable
		/// </summary>
		[DefaultValue("Next")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Localizable")]
		[Browsable(true)]
		[Description("Next page (in main index)")]
		public string NextString
		{
			get {return strNext;}
			set {strNext = (value==null?"Next":value.Trim());}
		} 

		/// <summary>
		// @label 
		// @comment Page x on y (must use {0} and {1} for arguments)
		//@property
		// @category Localizable
		/// </summary>
		[DefaultValue("Page {0} on {1}")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Localizable")]
		[Browsable(true)]
		[Description("Page x on y (must use {0} and {1} for arguments)")]
		public string PageOnString
		{
			get {return strPageOn;}
			// MakeIndexPage passes this to string.Format with the page number as {0} and the page
			// count as {1}. A placeholder beyond {1} makes that call throw FormatException.
			set {strPageOn = (value==null?"Page {0} on {1}":value.Trim());}
		} 



		#endregion

		#region Links
		private string _DefaultLink;
		/// <summary>
		/// Bottom link
		/// </summary>
		[Category("Behavior")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Link on each page (bottom)")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string PageBottomLink
		{
			get{ return _DefaultLink; }
			set{ _DefaultLink = (value==null?string.Empty:value.Trim());}
		}
		private string getDefaultLink()
		{
			// An empty link falls back to a built-in address.
			return _DefaultLink == string.Empty ? "http://www.fabrikam.example" : _DefaultLink;
		}

		private string _DefaultLinkLegend;
		/// <summary>
		/// Bottom link legend
		/// </summary>
		[Category("Behavior")]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Legend of the link on each page (bottom)")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string PageBottomLinkLegend
		{
			get{ return _DefaultLinkLegend; }
			set{ _DefaultLinkLegend = (value==null?string.Empty:value.Trim());}
		}
		private string getDefaultLinkLegend()
		{
			// The legend is chosen in this order: the legend if set, else the link itself as text,
			// else a generated notice with the current year.
			if (_DefaultLinkLegend == string.Empty)
			{
				if (_DefaultLink == string.Empty)
					return "(c)" + System.DateTime.Now.Year + " fabrikam";
				else
					return _DefaultLink;
			}
			else
				return _DefaultLinkLegend;
		}

		#endregion
		/// <summary>
		/// Appends the end of a page. It closes the open table (the data table on data pages,
		/// MakeIndexPage's list table on the index) and adds the bottom page-tag marker on data
		/// pages. It then writes a footer with the generator text, an index link, the total row
		/// count and the bottom link.
		/// </summary>
		private void ClosePage(StringCollection ts, bool isIndex)
		{	
			// next and previous
			string nextprev = string.Empty;

			// The index link appears only on data pages, and only once a page break has set
			// MainIndex. The last page written in WriteFooter gets the link for that reason.
			if (this.MainIndex != string.Empty && !isIndex)
				nextprev = "<a href=\"" + Path.GetFileName(MainIndex) + "\">" + Text2sgml(this.strIndex,true,true) + "</a>"; 

			ts.Add("</table>");
			if (!isIndex)
			{
				ts.Add("<br>");
				ts.Add(ExportHTML.kpagetag);
			}
			ts.Add("<table width=\"99%\" border=\"0\" cellspacing=\"3\" cellpadding=\"3\">");
			
			ts.Add("<tr>");
			ts.Add("<td width=\"80%\"><i>" + Text2sgml(this.GeneratedBy,true,true)+ "</i></td>");
			ts.Add("<td width=\"20%\">");
			ts.Add("<div align=\"right\"><font size=\"2\">" + nextprev + "</font></div>"); 
			ts.Add("</td>");
			ts.Add("</tr>");

			ts.Add("</table>");
			ts.Add("<hr>");
			// This is the row count of the whole source table, not the number of rows on this
			// page.
			ts.Add("<p align=\"center\"><font size=\"1\">" + this.Text2sgml(this.strTotalRecords,true,true) + " " + this.Source.Rows.Count + "</font></p>");
			ts.Add("<p align=\"center\"><font size=\"1\"><a href=\"" + this.getDefaultLink() + "\">" + this.Text2sgml(this.getDefaultLinkLegend(),true,true) + "</a></font></p>");
			ts.Add("</body></html>");
		}

		/// <summary>
		/// Starts an export: clears the paging state left by any earlier export and opens the first
		/// data page in CurPage.
		/// </summary>
		protected override void WriteHeader()
		{
			Pages.Clear();
			CurPage.Clear();
			FirstValues.Clear();
			LastValues.Clear();
			MainIndex = string.Empty;
			RecsInPage = 0;
			FirstValue = string.Empty;
			LastValue = string.Empty;
			this.OpenNewPage(this.CurPage, false);
		}

		/// <summary>
		/// Creates a new page name
		/// </summary>
		/// <returns></returns>
		private string MakeNewPageName()
		{	
			// Derives numbered page names from the export file name: with "report.html" and two
			// pages already written, the next name is "report003.html".
			string ext = System.IO.Path.GetExtension(this.ExportFileName);
			string nfn = this.ExportFileName.Substring(0,this.ExportFileName.Length - ext.Length);
			// The "000" format pads to three digits; from page 1000 on, names grow to four digits.
			string nname = nfn + (Pages.Count + 1).ToString("000") + ext;
			// Recording the name and the current first and last values together keeps the three
			// lists at the same index. Clearing FirstValue lets the next page take the value of
			// its own first row.
			Pages.Add(nname);
			FirstValues.Add(this.FirstValue);
			LastValues.Add(this.LastValue);
			FirstValue = string.Empty;
			return nname;
		}

		private string makefield(string s)
		{
			// The value is trimmed only for the test; non-blank values are returned untouched.
			if (s.Trim() == string.Empty)
				return "&nbsp;";
			return s;
		}

		/// <summary>
		/// Writes each collected line followed by a line break. Closing in finally releases the
		/// file even if a write throws.
		/// </summary>
		private void WritePage(StringCollection ts, string filename)
		{
			// A new StreamWriter replaces any existing file and uses its default UTF-8 encoding,
			// which the head declares.
			StreamWriter sw = new StreamWriter(filename);
			try
			{
				foreach(string s in ts)
					sw.WriteLine(s);
			}
			finally
			{
				sw.Close();
			}
		}

		private void LoadPage(StringCollection ts, string filename)
		{
			// Clears ts before reading, so it ends up holding exactly the file's lines, which
			// MakeIndexPage then edits in place.
			StreamReader sr = new StreamReader(filename);
			try
			{
				ts.Clear();
				string s;
				while ((s = sr.ReadLine() ) != null)
					ts.Add(s);
			}
			finally
			{
				sr.Close();
			}
		}


		/// <summary>
		/// Appends one table row for a data row to CurPage and records the index-field values. When
		/// the row count reaches RecordsPerPage, it writes the page to its own numbered file and
		/// starts a new one.
		/// </summary>
		protected override void WriteBody(DataRow row)
		{

			if (this.UseOddRowColor)
			{
				// RecsInPage counts the rows already on this page, so the first row (0) uses the
				// page background and the second row (1) the odd-row color. The pattern restarts
				// on each new page.
				if (RecsInPage % 2 != 0)
					CurPage.Add("<tr bgcolor=\"" + this.ColorToHTML(this._OddRowBackGroundColor) + "\">");
				else
					CurPage.Add("<tr bgcolor=\"" + ColorToHTML(this.BackGroundColor) + "\">");
			}
			else
				CurPage.Add("<tr>");


			for (int i=0; i <Source.Columns.Count; i++)
			{
				if (Source.Columns[i].ExtendedProperties.ContainsKey(kFieldVisible))
				{
					// Numeric columns are wrapped in a right-aligned div; left alignment needs no
					// wrapper.
					Alignment align = IsColNumber( Source.Columns[i] ) ? Alignment.right : Alignment.left;
					string sAlign = align == Alignment.left ? string.Empty : "<div align=\"right\">";
					string sAlignClose = sAlign == string.Empty ? string.Empty : "</div>";
					// Blank or whitespace-only values become &nbsp; so the cell still draws its
					// border.
					CurPage.Add("<td>" + sAlign + this.makefield(Text2sgml(row[i].ToString(),true,true)) + sAlignClose + "</td>");				
					// FirstValue is taken from the first row of the page and LastValue from the
					// latest row. If the index field name is not a column, IndexOf returns -1 and
					// both values stay as they were.
					if (this._IndexField != string.Empty )
					{
						int n = Source.Columns.IndexOf(this._IndexField);
						if (n > -1)
						{
							if (this.FirstValue == string.Empty)
								this.FirstValue = row[n].ToString();
							this.LastValue = row[n].ToString();
						}
					}
				}
			}
			CurPage.Add("</tr>");
			this.RecsInPage++;
			// With RecordsPerPage 50, RecsInPage is 50 after the 50th row, so the page is written
			// as the first numbered file and row 51 starts a fresh page at count 0.
			if (this._RecordsPerPage > 0 && this.RecsInPage >= this._RecordsPerPage)
			{
				// The first break marks the export as multi-page; from then on the export file
				// name holds the index instead of data.
				if (this.MainIndex == string.Empty)
					this.MainIndex = this.ExportFileName;

				// The order matters here. The page is closed before it is written, and
				// MakeNewPageName must run while FirstValue and LastValue still hold this page's
				// values.
				this.ClosePage(this.CurPage, false);
				this.WritePage(this.CurPage, this.MakeNewPageName());
				this.CurPage.Clear();
				this.RecsInPage = 0;
				// The next page is opened now; if the data ends exactly at the limit it holds no
				// records and WriteFooter does not write it.
				this.OpenNewPage(this.CurPage, false);
			}
		}

		/// <summary>
		/// Builds the index in CurPage, listing each data page with a link, its first and last
		/// index-field values and its file name, and writes it to MainIndex. It then reloads each
		/// written page and replaces its page-tag marker lines with a "Page x on y" heading and
		/// previous, index and next links.
		/// </summary>
		private void MakeIndexPage()
		{
			this.OpenNewPage(CurPage, true);
			CurPage.Add("<p align=\"center\"><b>" + this.Text2sgml(this.IndexString.ToUpper(),true,true) + "</b></p>");
			CurPage.Add("<p align=\"center\"><font size=1>");
			if (this.IndexField != string.Empty)
				CurPage.Add("<b>" + this.Text2sgml(this.strRef + " \"" + this.IndexField.ToUpper() + "\"",true,true) + "</b>");
			CurPage.Add(" " + this.Text2sgml(this.strRecordsPerPage + " " + this.RecordsPerPage,true,true));
			CurPage.Add(" " + this.Text2sgml(this.strTotalRecords + " " + Source.Rows.Count,true,true));
			CurPage.Add("</font></p>");
			// The list table is left open here; the first line added by ClosePage closes it.
			CurPage.Add("<table width=\"99%\" border=\"0\" cellspacing=\"3\" cellpadding=\"3\">");
			CurPage.Add("<tr bgcolor=\"" + this.ColorToHTML(this.FieldRowBackGroundColor) + "\">");
			CurPage.Add("<th>" + this.Text2sgml(this.PageNumberString,true,true) + "</th>");
			CurPage.Add("<th>" + this.Text2sgml(this.StartsWithString,true,true) + "</th>");
			CurPage.Add("<th>" + this.Text2sgml(this.EndsWithString,true,true) + "</th>");
			CurPage.Add("<th><div align=\"right\">" + this.Text2sgml("File name",true,true) + "</div></th>");
			CurPage.Add("</tr>");
			for (int i=0; i < Pages.Count; i++)
			{
				CurPage.Add("<tr>");
				CurPage.Add("<td><div align=\"center\"><font color=\"#000099\"><b>");
				// Links use only the file name, so the index and its pages must stay in the same
				// folder.
				CurPage.Add("<a href=\"" + System.IO.Path.GetFileName(Pages[i]) + "\">" + (i+1) + "</a>" +
					"</b></font></div></td>");
				CurPage.Add("<td><div align=\"center\">" + this.Text2sgml(FirstValues[i],true,true) + "</div></td>");
				CurPage.Add("<td><div align=\"center\">" + this.Text2sgml(LastValues[i],true,true) + "</div></td>");
				CurPage.Add("<td><div align=\"right\"><font size=\"2\" color=\"#330099\">" + this.Text2sgml(System.IO.Path.GetFileName(Pages[i]),true,true) + "</font></div></td>");
				CurPage.Add("</tr>");
			}

			this.ClosePage(CurPage, true);
			// The index is written to the export file name itself, which holds no data rows when
			// paging is used.
			this.WritePage(CurPage, MainIndex);

			for (int i=0; i < Pages.Count; i++)
			{
				// Pages are read back from disk because their navigation needs the final page
				// count, which is known only after the last page is written.
				this.LoadPage(CurPage, Pages[i]);
				bool found = false;
				for (int j=0; j < CurPage.Count ; j ++)
				{
					// Each data page has two marker lines, one under the title bar and one under
					// the data table, so both get the same navigation.
					if (CurPage[j].CompareTo(ExportHTML.kpagetag) == 0)
					{
						string nprev;
						// On the first page "Previous" is plain text, and on the last page "Next"
						// is plain text. For page i=1 of 3, the block reads "Page 2 on 3", then
						// "(1) Previous" linking to the first page, the index link, and "Next (3)"
						// linking to the third page.
						if (i==0)
							nprev = Text2sgml(strPrevious,true,true);
						else
							nprev = "<a href=\"" + Path.GetFileName(Pages[i-1]) + "\">(" + (i-1+1) + ")&nbsp;" + Text2sgml(strPrevious,true,true) + "</a>";
						nprev += "&nbsp;<a href=\"" + Path.GetFileName(this.MainIndex) + "\">" + Text2sgml(this.strIndex,true,true) + "</a>&nbsp;";
						if  (i==Pages.Count-1)
							nprev += Text2sgml(strNext,true,true);
						else
							nprev += "<a href=\"" + Path.GetFileName(Pages[i+1]) + "\">" + Text2sgml(strNext,true,true) + "&nbsp;(" + (i+1+1) + ")</a>"; 
						nprev = Text2sgml(string.Format(strPageOn, i+1,Pages.Count), true,true) + "<br>" + nprev;
						CurPage[j] = ("<div align=\"center\"><font size=2>" + nprev + "</font></div><br>");
						found = true;
					}
					if (found)
						this.WritePage(CurPage, Pages[i]);
				}
			}


		}
		/// <summary>
		/// Finishes the export. With no page break, the single page goes straight to the export
		/// file name. Otherwise the last page is written as a numbered file if it holds rows, and
		/// then the index is built.
		/// </summary>
		protected override void WriteFooter()
		{		
			// The footer is appended before the branch, so both the single page and the final
			// numbered page are complete when written.
			this.ClosePage(this.CurPage, false);
			if (this.MainIndex == string.Empty)
			{
				this.WritePage(CurPage, ExportFileName);
				return; // this is a single page
			}
			
			if (this.RecsInPage > 0)
				this.WritePage(CurPage, this.MakeNewPageName());
			// CurPage is emptied because MakeIndexPage builds the index in the same collection.
			this.CurPage.Clear();

			this.MakeIndexPage();
		}


		/// <summary>
		/// Nothing to release here: WritePage opens and closes a writer for each file itself.
		/// </summary>
		protected override void CloseOutput()
		{

		}
		#endregion
	
		#region Templates
		/// <summary>
		/// Pre-defined layout templates
		/// </summary>
		[Category("Layout")]
		[Browsable(true)]
		[DefaultValue(Templates.Default)]
		[Description("Html template selection")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public Templates Template
		{
			get{ return _Template; }
			// A preset overwrites the layout fields it sets. Individual colors, fonts and borders
			// must therefore be set after Template; values set before it are lost.
			set{ 
				// Assigning the current template does nothing, so values changed by hand since
				// then stay in place.
				if (_Template == value)
					return;
				_Template = value;
				switch ( _Template )
				{
					case Templates.Fixed :
					
							_BackGroundImage = string.Empty;
							_TableBorder = 1;
							_CellPadding = 2;
							_CellSpacing = 0;
							_UseOddRowColor = true;
							// HTMLToColor accepts names such as "White" here; HexToColor, used in
							// some cases below, accepts only "#RRGGBB".
							_BackGroundColor = HTMLToColor("White");
							_LinkColor = HTMLToColor("red");
							_VisitedLinkColor = HTMLToColor("purple");
							_ActiveLinkColor = HTMLToColor("blue");
							_TextColor = HTMLToColor("Black");
							this._MainFont = HtmlFont.Courier;
							this._TitleBackGroundColor = this.HTMLToColor("WhiteSmoke");
							this._TitleFontColor = this.HTMLToColor("DimGray");
							this._FieldRowBackGroundColor = this.HTMLToColor("white"); 
							this._OddRowBackGroundColor = this.HTMLToColor("WhiteSmoke");
							this._TitleBorderColor = this.HTMLToColor("gray");
							this._DatestampFontColor = this.HTMLToColor("DimGray");
							this._TableBorderColor = this.HTMLToColor("gray");
							_MainFontSize = 2;
							break;

						case Templates.Blue :
						
							_BackGroundImage = string.Empty;
							_TableBorder = 1;
							_CellPadding = 2;
							_CellSpacing = 0;
							_UseOddRowColor = true;
							_BackGroundColor = HTMLToColor("aliceblue");
							_LinkColor = HTMLToColor("red");
							_VisitedLinkColor = HTMLToColor("purple");
							_ActiveLinkColor = HTMLToColor("blue");
							_TextColor = HTMLToColor("MidnightBlue");
							this._MainFont = HtmlFont.Arial;
							this._TitleBackGroundColor = this.HTMLToColor("SteelBlue");
							this._TitleFontColor = this.HTMLToColor("white");
							this._FieldRowBackGroundColor = this.HTMLToColor("LightSkyBlue");
							this._OddRowBackGroundColor = this.HTMLToColor("#D9FCFF");
							this._TitleBorderColor = this.HTMLToColor("SteelBlue");
							this._DatestampFontColor = this.HTMLToColor("aqua");
							this._TableBorderColor = this.HTMLToColor("SteelBlue");
							_MainFontSize = 2;
							break;
						
						case Templates.Matrix :

							_BackGroundImage = string.Empty;
							_TableBorder = 1;
							_CellPadding = 2;
							_CellSpacing = 0;
							_UseOddRowColor = true;
							_BackGroundColor = HTMLToColor("green");
							_LinkColor = HTMLToColor("LawnGreen");
							_VisitedLinkColor = HTMLToColor("yellow");
							_ActiveLinkColor = HTMLToColor("Lime");
							_TextColor = HTMLToColor("White");
							this._MainFont = HtmlFont.Verdana;
							this._TitleBackGroundColor = this.HTMLToColor("DarkSeaGreen");
							this._TitleFontColor = this.HTMLToColor("black");
							this._FieldRowBackGroundColor = this.HTMLToColor("DarkGreen"); 
							this._OddRowBackGroundColor = this.HTMLToColor("ForestGreen");
							this._TitleBorderColor = this.HTMLToColor("DarkSeaGreen");
							this._DatestampFontColor = this.HTMLToColor("LawnGreen");
							this._TableBorderColor = this.HTMLToColor("palegreen");
							
							_MainFontSize = 2;
							break;
						case Templates.Financial:
							
							_BackGroundImage = string.Empty;
							_TableBorder = 0;
							_CellPadding = 2;
							_CellSpacing = 2;
							_UseOddRowColor = true;
							_BackGroundColor = HTMLToColor("White");
							_LinkColor = HTMLToColor("red");
							_VisitedLinkColor = HTMLToColor("purple");
							_ActiveLinkColor = HTMLToColor("blue");
							_TextColor = HTMLToColor("Black");
							this._MainFont = HtmlFont.Arial;
							this._TitleBackGroundColor = this.HTMLToColor("#B5C6CE");
							this._TitleFontColor = this.HTMLToColor("black");
							this._FieldRowBackGroundColor = this.HTMLToColor("#DEE7DE"); 
							this._OddRowBackGroundColor = this.HTMLToColor("#F0FBFF");
							this._TitleBorderColor = this.HTMLToColor("gray"); 
							this._DatestampFontColor = this.HTMLToColor("black"); 
							this._TableBorderColor = this.HTMLToColor("gray");
							_MainFontSize = 2;
							break;
						case Templates.GrayTones:

							_BackGroundImage = string.Empty;
							_TableBorder = 0;
							_CellPadding = 2;
							_CellSpacing = 4;
							_UseOddRowColor = true;
							_BackGroundColor = HTMLToColor("White");
							_LinkColor = HTMLToColor("red");
							_VisitedLinkColor = HTMLToColor("purple");
							_ActiveLinkColor = HTMLToColor("blue");
							_TextColor = HTMLToColor("Black");
							this._MainFont = HtmlFont.Arial;
							this._TitleBackGroundColor = this.HTMLToColor("gray");
							this._TitleFontColor = this.HTMLToColor("white");
							this._FieldRowBackGroundColor = this.HTMLToColor("silver"); 
							this._OddRowBackGroundColor = this.HTMLToColor("#EEEEEE");
							this._TitleBorderColor = this.HTMLToColor("gray");
							this._DatestampFontColor = this.HTMLToColor("black");
							this._TableBorderColor = this.HTMLToColor("transparent");
							_MainFontSize = 2;
							
							break;
						
						case Templates.OldLady :

							_BackGroundImage = string.Empty;
							_TableBorder = 1;
							_CellPadding = 3;
							_CellSpacing = 0;
							_UseOddRowColor = true;
							_BackGroundColor = HTMLToColor("Thistle");
							_LinkColor = HTMLToColor("Maroon");
							_VisitedLinkColor = HTMLToColor("Violet");
							_ActiveLinkColor = HTMLToColor("blue");
							_TextColor = HTMLToColor("Maroon");
							this._MainFont = HtmlFont.Georgia;
							this._TitleBackGroundColor = this.HTMLToColor("Khaki");
							this._TitleFontColor = this.HTMLToColor("Purple");
							this._FieldRowBackGroundColor = this.HTMLToColor("Plum"); 
							this._OddRowBackGroundColor = this.HTMLToColor("SkyBlue");
							this._TitleBorderColor = this.HTMLToColor("MediumPurple");
							this._DatestampFontColor = this.HTMLToColor("black");
							this._TableBorderColor = this.HTMLToColor("MediumPurple");
							_MainFontSize = 2;
							
							break;
						
						case Templates.Standard:

							_BackGroundImage = string.Empty;
							_TableBorder = 0;
							_CellPadding = 3;
							_CellSpacing = 0;
							_UseOddRowColor = true;
							_BackGroundColor = HTMLToColor("LightCyan");
							_LinkColor = HTMLToColor("DarkSlateGray");
							_VisitedLinkColor = HTMLToColor("#FF00FF");
							_ActiveLinkColor = HTMLToColor("#00FF00");
							_TextColor = HTMLToColor("black");
							this._MainFont = HtmlFont.Arial;
							this._TitleBackGroundColor = this.HTMLToColor("cornflowerblue");
							this._TitleFontColor = this.HTMLToColor("beige");
							this._FieldRowBackGroundColor = this.HTMLToColor("cadetblue");
							this._OddRowBackGroundColor = this.HTMLToColor("lightblue");
							this._TitleBorderColor = this.HTMLToColor("transparent");
							this._DatestampFontColor = this.HTMLToColor("black");
							this._TableBorderColor = this.HTMLToColor("black");
							_MainFontSize = 2;
							
							break;
					
						case Templates.BlackAndWhite :

							_BackGroundImage = string.Empty;
							_TableBorder = 1;
							_CellPadding = 3;
							_CellSpacing = 0;
							_UseOddRowColor = true;
							_BackGroundColor = HTMLToColor("White");
							_LinkColor = HTMLToColor("Red");
							_VisitedLinkColor = HTMLToColor("Green");
							_ActiveLinkColor = HTMLToColor("Blue");
							_TextColor = HTMLToColor("Black");
							this._MainFont = HtmlFont.Geneva;
							this._TitleBackGroundColor = this.HTMLToColor("white");
							this._TitleFontColor = this.HTMLToColor("black");
							this._FieldRowBackGroundColor = this.HTMLToColor("white"); 
							this._OddRowBackGroundColor = this.HTMLToColor("whitesmoke"); 
							this._TitleBorderColor = this.HTMLToColor("Black");
							this._DatestampFontColor = this.HTMLToColor("black");
							this._TableBorderColor = this.HTMLToColor("Black");
							_MainFontSize = 2;
							
							break;
						
						case Templates.Muddy :

							_BackGroundImage = string.Empty;
							_TableBorder = 1;
							_CellPadding = 3;
							_CellSpacing = 0;
							_UseOddRowColor = true;
							_BackGroundColor = HexToColor("#767631");
							_TextColor = HTMLToColor("#FFFFFF");
							_LinkColor = HexToColor("#60E7FF");
							_VisitedLinkColor = HTMLToColor("#39CCCC");
							_ActiveLinkColor = HexToColor("#00FFFF");
							this._MainFont = HtmlFont.Arial;
							
							this._TitleBackGroundColor = this.HexToColor("#93933A");
							this._TitleBorderColor = this.HexToColor("#0066CC");
							this._TitleFontColor = this.HexToColor("#FFFFFF");
							this._DatestampFontColor = this.HexToColor("#FFFFFF");
							// HexToColor does not parse names, so "white" here reaches its
							// fallback, which is also white.
							this._TableBorderColor = this.HexToColor("white");

							this._FieldRowBackGroundColor = this.HexToColor("#626227");
							this._OddRowBackGroundColor = this.HexToColor("#007836");

							_MainFontSize = 2;
							
							break;

						// Default, and any value outside the enum, restores the same layout values
						// Init sets.
						case Templates.Default : default :

							_BackGroundImage = string.Empty;
							_TableBorder = 1;
							_CellPadding = 3;
							_CellSpacing = 0;
							_UseOddRowColor = true;
							_BackGroundColor = this.HexToColor("#FFEEFF");
							_TextColor = HTMLToColor("black");
							_LinkColor = HexToColor("#330099");
							_VisitedLinkColor = HTMLToColor("fuchsia");
							_ActiveLinkColor = HexToColor("#FF6600");
							this._TitleBackGroundColor = this.HexToColor("#0099FF");
							this._TitleBorderColor = this.HexToColor("#0066CC");
							this._TitleFontColor = this.HexToColor("#FFFFFF");
							this._DatestampFontColor = this.HexToColor("#3333CC");
							this._TableBorderColor = this.HexToColor("#0066CC");
							this._FieldRowBackGroundColor = this.HexToColor("#FFCC33");
							this._OddRowBackGroundColor = this.HexToColor("#CCCCFF");
							_MainFontSize = 2;
							_MainFont = HtmlFont.Arial;
							break;
						
						}

				}
		}
		#endregion

		#region Alignment

		/// <summary>
		/// Private, so it is used only within this class; getAlign maps it to HTML align values.
		/// </summary>
		private enum Alignment
		{
			left,
			right,
			center,
		}
		#endregion

		#region Fonts

		/// <summary>
		/// Each value needs a case in FontToString; a value without one falls back to the Arial
		/// font list.
		/// </summary>
		public enum HtmlFont {

			Arial, // Arial
			Times, // Times New Roman
			Courier, // Courier
			Georgia, // Georgia
			Verdana, // Verdana
			Geneva, // Geneva
		}
        #endregion

		#region Templates
		/// <summary>
		/// Each value other than Default has its own case in the Template setter; Default shares
		/// its case with the fallback for unknown values.
		/// </summary>
		public enum Templates 
		{
			Default,
			Muddy,
			BlackAndWhite,
			Standard,
			OldLady,
			GrayTones,
			Financial,
			Matrix,
			Blue,
			Fixed,
		}
        #endregion

		#endregion

    } // class
} // namespace
