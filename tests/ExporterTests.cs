/*
 * Runs one export per format through Execute on small tables and checks what was written: CSV
 * quoting, TAB and TXT layout, the DIF and SYLK records, numbers written the same under a
 * comma-decimal culture, the two XML layouts and their attribute names, LaTeX escaping and the
 * preamble, RTF cells and escapes, and HTML as a single page, as numbered pages with an index, and
 * with its declared charset. Lines splits on line breaks, so a final "" shows that the file ends
 * with one.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace selmeria.export.Tests
{
	/// <summary>
	/// One export a format, through Execute on a plain table, reading what was written.
	/// </summary>
	public class ExporterTests : ExportTestBase
	{
		[Fact]
		public void Csv_QuotesEachFieldAndDoublesQuotes()
		{
			ExportCSV csv = new ExportCSV();
			csv.TitleRow = true;
			// Ann's embedded quotes are doubled inside her quoted field, and Bob's null age
			// becomes an empty quoted field.
			Assert.Equal(new string[] { "\"Name\",\"Age\"", "\"Ann \"\"A\"\"\",\"41\"", "\"Bob\",\"\"", "" }, Lines(Run(csv, "people.csv")));
		}

		[Fact]
		public void Tab_WritesTitleRowAndTabSeparatedFields()
		{
			// TAB writes the name row without being asked and uses no quotes, so Ann's quotes are
			// kept as they are.
			Assert.Equal(new string[] { "Name\tAge", "Ann \"A\"\t41", "Bob\t", "" }, Lines(Run(new ExportTAB(), "people.tab")));
		}

		[Fact]
		public void Txt_PadsColumnsAndRightAlignsNumbers()
		{
			ExportTXT txt = new ExportTXT();
			txt.Title = "People";
			string[] lines = Lines(Run(txt, "people.txt"));
			Assert.Equal("People", lines[0]);
			// The name row and fields are padded to 35 and 29 characters and joined by a single
			// space.
			Assert.Equal("Name".PadRight(35) + " " + "Age".PadRight(29), lines[1]);
			// The number column is right-aligned with PadLeft, while Bob's empty age below is
			// padded on the right.
			Assert.Equal("Ann \"A\"".PadRight(35) + " " + "41".PadLeft(29), lines[2]);
			Assert.Equal("Bob".PadRight(35) + " " + "".PadRight(29), lines[3]);
			// The footer follows the last row and starts with GeneratedBy and " - ".
			Assert.StartsWith(txt.GeneratedBy + " - ", lines[4]);
		}

		[Fact]
		public void Dif_CountsTheNameRowAmongTuples()
		{
			string[] lines = Lines(Run(new ExportDIF(), "people.dif"));
			// VECTORS 0,2 gives two columns, and TUPLES 0,3 counts the name row along with both
			// data rows.
			Assert.Equal(new string[] { "VECTORS", "0,2", "\"\"", "TUPLES", "0,3", "\"\"", "DATA", "0,0" }, lines.Skip(3).Take(8).ToArray());
			string body = string.Join("|", lines.Skip(12));
			// Each tuple opens with -1,0 and BOT; text is 1,0 followed by the quoted value,
			// numbers are 0,value followed by V, Bob's null is "0," and the data ends with -1,0
			// and EOD. Unlike CSV, quotes are not doubled.
			Assert.Equal("-1,0|BOT|1,0|\"Name\"|1,0|\"Age\"|-1,0|BOT|1,0|\"Ann \"A\"\"|0,41|V|-1,0|BOT|1,0|\"Bob\"|0,|V|-1,0|EOD|", body);
		}

		[Fact]
		public void Sylk_WritesTypedCellsAndEndRecord()
		{
			DataTable table = People();
			// Only Ann gets a birth date, so exactly one date cell is written.
			table.Columns.Add("Born", typeof(DateTime));
			table.Rows[0]["Born"] = new DateTime(1985, 3, 1);
			string[] lines = Lines(Run(new ExportSYLK(), "people.slk", table));
			Assert.Equal("ID;PENAXOSEXPORT", lines[0]);
			Assert.Contains("C;N;K\"Age\"", lines);
			Assert.Contains("C;X1;Y2;K\"Ann \"A\"\"", lines);
			// Cells are addressed by X column and Y row, with Y2 for Ann; text values are quoted
			// and numbers are written bare.
			Assert.Contains("C;X2;Y2;K41", lines);
			// The date cell is preceded by an F format record for its address, and its value is
			// the ToOADate number.
			int date = Array.IndexOf(lines, "F;P0;FG0G;X3;Y2");
			Assert.Equal("C;N;K" + new DateTime(1985, 3, 1).ToOADate(), lines[date + 1]);
			// Bob's null age writes no cell, his name stays in column 1
			Assert.Contains("C;X1;Y3;K\"Bob\"", lines);
			Assert.DoesNotContain(lines, l => l.StartsWith("C;X2;Y3"));
			// The bounds record gives 3 rows (the name row and two data rows) and 3 columns; E
			// closes the file.
			Assert.Contains("B;Y3;X3", lines);
			Assert.Equal(new string[] { "E", "" }, lines.Skip(lines.Length - 2).ToArray());
		}

		[Fact]
		public void DifSylkXml_WriteNumbersWithADotUnderACommaCulture()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// fr-FR uses a comma as the decimal separator, so every check below requires a dot
			// regardless of culture; finally restores the culture for other tests.
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			try
			{
				DataTable table = new DataTable();
				table.Columns.Add("Salary", typeof(double));
				table.Columns.Add("Seen", typeof(DateTime));
				table.Rows.Add(2500.5, new DateTime(1985, 3, 1, 12, 0, 0));
				Assert.Contains("0,2500.5", Lines(Run(new ExportDIF(), "n.dif", table)));
				// Noon on that date adds half a day, which gives the .5.
				Assert.Contains("C;N;K31107.5", Lines(Run(new ExportSYLK(), "n.slk", table)));
				// Doubles are written in "E" format: 2500.5 gives six decimals and a three-digit
				// exponent.
				Assert.Contains("Salary=\"2.500500E+003\"", Run(new ExportXML(), "n.xml", table));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		private XmlDocument RunXml(ExportXML xml, DataTable table)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(Run(xml, "people.xml", table));
			return doc;
		}

		[Fact]
		public void Xml_Standard_WritesMetadataAndRowAttributes()
		{
			XmlDocument doc = RunXml(new ExportXML(), People());
			XmlNodeList fields = doc.SelectNodes("/RECORDS/METADATA/FIELDS/FIELD");
			// The string type is written as "string" and int as "i4".
			Assert.Equal("Name string Age i4", string.Join(" ", fields.Cast<XmlElement>().Select(f => f.GetAttribute("attrname") + " " + f.GetAttribute("fieldtype"))));
			XmlNodeList rows = doc.SelectNodes("/RECORDS/RECORD/ROW");
			Assert.Equal(2, rows.Count);
			Assert.Equal("Ann \"A\"", ((XmlElement)rows[0]).GetAttribute("Name"));
			Assert.Equal("41", ((XmlElement)rows[0]).GetAttribute("Age"));
			// A null value writes no attribute at all rather than an empty one.
			Assert.False(((XmlElement)rows[1]).HasAttribute("Age"));
		}

		[Fact]
		public void Xml_BorlandCDS_WritesDataPacket()
		{
			ExportXML xml = new ExportXML();
			// This layout uses a DATAPACKET root with ROWDATA rows instead of RECORDS and RECORD.
			xml.XMLType = ExportXML.XmlType.BorlandCDS;
			DataTable table = People();
			table.Columns.Add("Salary", typeof(double));
			table.Rows[0]["Salary"] = 1234.5;
			XmlDocument doc = RunXml(xml, table);
			Assert.Equal(3, doc.SelectNodes("/DATAPACKET/METADATA/FIELDS/FIELD").Count);
			XmlNodeList rows = doc.SelectNodes("/DATAPACKET/ROWDATA/ROW");
			Assert.Equal(2, rows.Count);
			Assert.Equal(1234.5.ToString("E"), ((XmlElement)rows[0]).GetAttribute("Salary"));
			Assert.Equal("Bob", ((XmlElement)rows[1]).GetAttribute("Name"));
		}

		[Fact]
		public void Xml_NamesAttributesAsTheMetadataDoes()
		{
			DataTable table = People();
			// The space is dropped from "Full name", giving "Fullname" both in the metadata and on
			// each ROW.
			table.Columns["Name"].ColumnName = "Full name";
			XmlDocument doc = RunXml(new ExportXML(), table);
			Assert.Equal("Fullname", ((XmlElement)doc.SelectSingleNode("/RECORDS/METADATA/FIELDS/FIELD")).GetAttribute("attrname"));
			Assert.Equal("Bob", ((XmlElement)doc.SelectNodes("/RECORDS/RECORD/ROW")[1]).GetAttribute("Fullname"));
		}

		[Fact]
		public void Latex_WritesTabularWithOneAlignmentPerColumn()
		{
			DataTable table = People();
			// The added rows exercise LaTeX special characters.
			table.Rows.Add("50% & {more}", 7);
			table.Rows.Add(@"<a\b> ~x^2", 8);
			string[] lines = Lines(Run(new ExportLatex(), "people.tex", table));
			Assert.Equal(@"\documentclass[a4paper,landscape]{article}", lines[0]);
			// The alignment letters follow the column types: l for the text Name and r for the
			// number Age.
			int tabular = Array.IndexOf(lines, @"\begin{tabular}{|l|r|}");
			Assert.True(tabular > 0);
			// Each row sits three lines after the previous one, at offsets 2, 5, 8, 11 and 14 from
			// the tabular line.
			Assert.Equal(@"\textbf{Name} & \textbf{Age}", lines[tabular + 2]);
			Assert.Equal("Ann \"A\" & 41", lines[tabular + 5]);
			Assert.Equal("Bob & ", lines[tabular + 8]);
			// %, &, { and } are escaped with a backslash.
			Assert.Equal(@"50\% \& \{more\} & 7", lines[tabular + 11]);
			// <, > and \ become text commands, and ~ and ^ get empty braces so they print as
			// characters.
			Assert.Equal(@"\textless{}a\textbackslash{}b\textgreater{} \~{}x\^{}2 & 8", lines[tabular + 14]);
			Assert.Equal(new string[] { @"\end{tabular}", "", @"\end{center}", @"\end{document}", "" }, lines.Skip(tabular + 17).ToArray());
		}

		[Fact]
		public void Latex_WritesPreambleCommandsAsGiven()
		{
			ExportLatex latex = new ExportLatex();
			// Preamble lines are written as given, between documentclass and begin document.
			latex.Preamble = new string[] { @"\usepackage{graphicx}" };
			string[] lines = Lines(Run(latex, "people.tex"));
			int preamble = Array.IndexOf(lines, @"\usepackage{graphicx}");
			Assert.True(preamble > 0 && preamble < Array.IndexOf(lines, @"\begin{document}"));
		}

		[Fact]
		public void Rtf_WritesACellPerValueWithBalancedBraces()
		{
			string rtf = Run(new ExportRTF(), "people.rtf");
			Assert.StartsWith(@"{\rtf1", rtf);
			// A Row# column is added in front, numbering rows from 1.
			Assert.Contains(@"Row#\cell Name\cell Age\cell ", rtf);
			Assert.Contains(@" 1\cell Ann ""A""\cell 41\cell ", rtf);
			// Bob's null age is written as a single space.
			Assert.Contains(@" 2\cell Bob\cell  \cell ", rtf);
			// header, two rows and the closing row, three cells each
			Assert.Equal(12, rtf.Split(new string[] { @"\cell " }, StringSplitOptions.None).Length - 1);
			// Equal counts of { and } show that every RTF group opened is closed.
			Assert.Equal(rtf.Count(c => c == '{'), rtf.Count(c => c == '}'));
		}

		[Fact]
		public void Rtf_EscapesTabsAndHighCharacters()
		{
			DataTable table = People();
			table.Rows[0]["Name"] = "a\tb1";
			table.Rows[1]["Name"] = "Zoé {5 €}";
			string rtf = Run(new ExportRTF(), "people.rtf", table);
			// A space ends the \tab control word; without it, "\tabb1" would be read as a
			// different control word with a parameter.
			Assert.Contains(@" 1\cell a\tab b1\cell ", rtf);
			Assert.Contains(@"Zo\'e9 \{5 \u8364?\}\cell ", rtf);
		}

		[Fact]
		public void Html_SinglePage_WritesOneTable()
		{
			string html = Run(new ExportHTML(), "people.html");
			// Header alignment follows the column type: left for text and right for numbers.
			Assert.Contains("<div align=\"left\"><b>Name</b></div>", html);
			Assert.Contains("<div align=\"right\"><b>Age</b></div>", html);
			Assert.Contains("<td>Ann &quot;A&quot;</td>", html);
			Assert.Contains("<td><div align=\"right\">41</div></td>", html);
			// Bob's null age still gets a cell, holding &nbsp;.
			Assert.Contains("<td><div align=\"right\">&nbsp;</div></td>", html);
			Assert.EndsWith("</body></html>" + Environment.NewLine, html);
			// A single-page export writes no file besides people.html.
			Assert.Single(Directory.GetFiles(Dir));
		}

		private static DataTable Names(int count)
		{
			DataTable table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			for (int i = 0; i < count; i++)
				table.Rows.Add("N" + i);
			return table;
		}

		private string RunPaged(int count)
		{
			ExportHTML html = new ExportHTML();
			// Two records per page with an IndexField switches to paged output: people.html
			// becomes the index and the pages are numbered files beside it.
			html.RecordsPerPage = 2;
			html.IndexField = "Name";
			Directory.CreateDirectory(Path.Combine(Dir, "out"));
			return Run(html, Path.Combine("out", "people.html"), Names(count));
		}

		private string Page(int number)
		{
			// The "00" prefix fits page numbers 1 to 9 only.
			return File.ReadAllText(Path.Combine(Dir, "out", "people00" + number + ".html"));
		}

		[Fact]
		public void Html_Paged_WritesNumberedPagesAndIndex()
		{
			// Three rows at two per page give two pages; the index shows N0 and N2, the first Name
			// of each page, centered.
			string index = RunPaged(3);
			Assert.Contains("<a href=\"people001.html\">1</a>", index);
			Assert.Contains("<a href=\"people002.html\">2</a>", index);
			Assert.Contains("<td><div align=\"center\">N0</div></td>", index);
			Assert.Contains("<td><div align=\"center\">N2</div></td>", index);
			Assert.Contains("<td>N1</td>", Page(1));
			Assert.Contains("Page 1 on 2", Page(1));
			Assert.Contains("<a href=\"people002.html\">Next&nbsp;(2)</a>", Page(1));
			Assert.Contains("<td>N2</td>", Page(2));
			Assert.Contains("<a href=\"people001.html\">(1)&nbsp;Previous</a>", Page(2));
		}

		[Fact]
		public void Html_Paged_LinksTheIndexByItsFileName()
		{
			RunPaged(3);
			// Each page links back to the index by its file name, both in the navigation line and
			// in the footer.
			Assert.Contains("&nbsp;<a href=\"people.html\">Index</a>&nbsp;", Page(1));
			Assert.Contains("<font size=\"2\"><a href=\"people.html\">Index</a></font>", Page(1));
		}

		[Fact]
		public void Html_Paged_WritesNoPageWithoutRecords()
		{
			// Four rows fill exactly two pages, so no empty third page is written or linked.
			string index = RunPaged(4);
			Assert.False(File.Exists(Path.Combine(Dir, "out", "people003.html")));
			Assert.DoesNotContain("people003.html", index);
			Assert.Contains("Page 2 on 2", Page(2));
		}

		[Fact]
		public void Html_DeclaresTheCharsetItIsWrittenIn()
		{
			DataTable table = People();
			table.Rows[1]["Name"] = "5 €";
			string text = Run(new ExportHTML(), "people.html", table);
			// The charset is declared as utf-8 and € appears as a literal character rather than an
			// entity.
			Assert.Contains("content=\"text/html; charset=utf-8\"", text);
			Assert.Contains("<td>5 €</td>", text);
		}
	}
}
