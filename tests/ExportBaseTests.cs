/*
 * Checks the shared export rules through ExportCSV, ExportTAB, ExportTXT and ExportHTML: refusal
 * of bad input, file naming and overwriting, record limits, random sampling, event order, column
 * naming and selection, output encoding, opening the result, and SGML text encoding. Each export
 * goes through Run from ExportTestBase, which writes into this test's own folder and returns the
 * file's text for comparison.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace selmeria.export.Tests
{
	/// <summary>
	/// The rules of ExportBase that every exporter rests on, shown through ExportCSV.
	/// </summary>
	public class ExportBaseTests : ExportTestBase
	{
		/// <summary>
		/// Builds one int column "N" holding 1 to count; for example, Numbers(2) has rows 1 and 2,
		/// which CSV writes as "1" and "2" on separate lines.
		/// </summary>
		private static DataTable Numbers(int count)
		{
			DataTable table = new DataTable();
			table.Columns.Add("N", typeof(int));
			for (int i = 1; i <= count; i++)
				table.Rows.Add(i);
			return table;
		}

		[Fact]
		public void Execute_RefusesMissingNameOrSource()
		{
			ExportCSV csv = new ExportCSV();
			csv.Source = People();
			// A blank name is refused as well as a null one.
			csv.ExportFileName = "  ";
			Assert.Throws<selmeriaExportException>(() => csv.Execute());
			// Setting a valid name before the null makes the second Execute fail on the null
			// itself rather than on the earlier blank name.
			csv.ExportFileName = Path.Combine(Dir, "a.csv");
			csv.ExportFileName = null;
			Assert.Throws<selmeriaExportException>(() => csv.Execute());

			csv.ExportFileName = Path.Combine(Dir, "b.csv");
			csv.Source = null;
			Assert.Equal("Source table is not set (null)", Assert.Throws<selmeriaExportException>(() => csv.Execute()).Message);
			// Clone copies the columns but no rows, which gives the empty-source message rather
			// than the null one.
			csv.Source = People().Clone();
			Assert.Equal("Source is empty", Assert.Throws<selmeriaExportException>(() => csv.Execute()).Message);

			// The setter itself throws: 0.0 and 100.5 are refused, while 1.0 and 100.0 are
			// accepted in the random test below.
			Assert.Throws<selmeriaExportException>(() => csv.RandomPercent = 0.0);
			Assert.Throws<selmeriaExportException>(() => csv.RandomPercent = 100.5);
		}

		[Fact]
		public void Execute_AddsDefaultExtensionAndKeepsExistingFiles()
		{
			ExportCSV csv = new ExportCSV();
			// The name has no extension, so Execute appends DefaultExtension and stores the full
			// name back in ExportFileName.
			Run(csv, "people");
			Assert.Equal(Path.Combine(Dir, "people.csv"), csv.ExportFileName);

			// This resolves to the same people.csv, which now exists, so Execute throws while
			// OverWriteOutput is false.
			csv.ExportFileName = Path.Combine(Dir, "people");
			Assert.Throws<selmeriaExportException>(() => csv.Execute());
			csv.OverWriteOutput = true;
			// The replaced file holds only the new rows: "1" and "2", plus the empty entry after
			// the final line break.
			Assert.Equal(3, Lines(Run(csv, "people", Numbers(2))).Length);
		}

		[Fact]
		public void MaxOutputRecords_StopsTheExport()
		{
			ExportCSV csv = new ExportCSV();
			csv.MaxOutputRecords = 2;
			// Rows 3 to 5 are never written; the trailing "" comes from splitting after the last
			// line break.
			Assert.Equal(new string[] { "\"1\"", "\"2\"", "" }, Lines(Run(csv, "n.csv", Numbers(5))));
			Assert.Equal(2, csv.ExportedCount);
		}

		[Fact]
		public void RandomMode_KeepsAboutTheGivenPercentage()
		{
			ExportCSV csv = new ExportCSV();
			csv.RandomMode = true;
			csv.RandomPercent = 1.0;
			Run(csv, "n.csv", Numbers(500));
			// One percent of 500 rows is about 5, and the wide 0 to 50 range keeps random
			// variation from failing the test.
			Assert.InRange(csv.ExportedCount, 0, 50);

			csv.RandomPercent = 100.0;
			// The first run left n.csv behind, so the second run needs overwrite; at 100 percent
			// every row is kept.
			csv.OverWriteOutput = true;
			Run(csv, "n.csv", Numbers(500));
			Assert.Equal(500, csv.ExportedCount);
		}

		[Fact]
		public void Events_ReportStartProgressAndEnd()
		{
			List<string> seen = new List<string>();
			ExportTXT txt = new ExportTXT();
			// OnStartExport fires before any row, so it sees ExportedCount 0.
			txt.OnStartExport += sender => seen.Add("start " + sender.ExportedCount);
			txt.OnProgress += delegate(ExportBase sender, int count, int current, ref bool endProcess)
			{
				seen.Add(current + "/" + count);
				// Setting endProcess on the second progress call stops the loop: rows 3 and 4 are
				// skipped, and the end event reports 2.
				endProcess = current == 2;
			};
			txt.OnExportEnd += sender => seen.Add("end " + sender.ExportedCount);
			string[] lines = Lines(Run(txt, "n.txt", Numbers(4)));

			Assert.Equal(new string[] { "start 0", "1/4", "2/4", "end 2" }, seen.ToArray());
			// the stop request still lets the footer be written
			Assert.Equal(5, lines.Length);
			// With no Title, entries 0 to 2 are the name row and the two kept rows, so entry 3 is
			// the footer.
			Assert.StartsWith(txt.GeneratedBy, lines[3]);
		}

		[Fact]
		public void FieldNameLegend_Caption_NamesColumnsByCaption()
		{
			DataTable table = People();
			table.Columns["Name"].Caption = "Full Name";
			ExportTAB tab = new ExportTAB();
			// The title row uses each column's Caption; Age keeps its default Caption, which is
			// the column name.
			tab.FieldNameLegend = ExportBase.FieldNameType.Caption;
			Assert.Equal("Full Name\tAge", Lines(Run(tab, "people.tab", table))[0]);
		}

		[Fact]
		public void Columns_ByteArraysAndUnflaggedColumnsAreLeftOut()
		{
			DataTable table = People();
			// The byte[] column gets a value but is still left out of the name row and the data.
			table.Columns.Add("Photo", typeof(byte[]));
			table.Rows[0]["Photo"] = new byte[] { 1, 2 };
			Assert.Equal("Name\tAge", Lines(Run(new ExportTAB(), "plain.tab", table))[0]);

			// a caller's own choice of columns is kept
			table = People();
			// Once one column is flagged ExportVisible, the unflagged Name column is dropped: the
			// name row, 41, Bob's empty age and the final break.
			table.Columns["Age"].ExtendedProperties.Add("ExportVisible", true);
			Assert.Equal(new string[] { "Age", "41", "", "" }, Lines(Run(new ExportTAB(), "chosen.tab", table)));
		}

		[Fact]
		public void CharEncoding_ChoosesTheFileEncoding()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			table.Rows.Add("é");
			ExportCSV csv = new ExportCSV();
			// With no quote the file starts with the value itself, so the checks can read its
			// first bytes; overwrite is needed because e.csv is written three times.
			csv.Quote = string.Empty;
			csv.OverWriteOutput = true;

			csv.CharEncoding = ExportBase.Encoding.Ascii;
			Run(csv, "e.csv", table);
			// ASCII cannot hold é, so it is written as '?'.
			Assert.Equal(new byte[] { (byte)'?' }, File.ReadAllBytes(csv.ExportFileName).Take(1).ToArray());
			csv.CharEncoding = ExportBase.Encoding.UTF7;
			// File.ReadAllText does not decode UTF-7, so the escaped form is compared as text.
			Assert.StartsWith("+AOk-", Run(csv, "e.csv", table));
			csv.CharEncoding = ExportBase.Encoding.UTF8;
			Run(csv, "e.csv", table);
			// Matching the first two bytes also shows that no UTF-8 byte-order mark is written
			// before the value.
			Assert.Equal(new byte[] { 0xC3, 0xA9 }, File.ReadAllBytes(csv.ExportFileName).Take(2).ToArray());
		}

		[Fact]
		public void ShellExecute_OpensTheFileWithTheStandIn()
		{
			// The shell cannot open a file here, so ExecuteOutput falls back to
			// %SystemRoot%\NOTEPAD.EXE: stubs/ holds its stand-in.
			string root = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test binaries until a folder containing stubs is found, then
			// points SystemRoot at it; the test passes if Execute returns without throwing.
			while (!Directory.Exists(Path.Combine(root, "stubs")))
				root = Path.GetDirectoryName(root);
			Environment.SetEnvironmentVariable("SystemRoot", Path.Combine(root, "stubs"));
			ExportCSV csv = new ExportCSV();
			csv.ShellExecute = true;
			Run(csv, "people.csv");
		}

		[Fact]
		public void Text2sgml_EncodesByMode()
		{
			ExportHTML html = new ExportHTML();
			// With both flags true, markup characters and accented letters become named entities,
			// | becomes &nbsp;, a tab becomes &#9; and CR LF becomes <br>; € stays as it is.
			Assert.Equal("a&lt;b&gt; &amp; &quot;&eacute;&nbsp;&AElig;&cedil;&szlig;€&#9;<br>x",
				html.Text2sgml("a<b> & \"é|Æ¸ß€\t\r\nx", true, true));
			// With the first flag false, the tags are left as written and only é is encoded.
			Assert.Equal("<b>&eacute;</b>", html.Text2sgml("<b>é</b>", false, true));
			// With the second flag false, numeric references are used instead, so é gives &#233;
			// and € gives &#8364;.
			Assert.Equal("&#60;b&#62;&#34;&#233;&#8364;", html.Text2sgml("<b>\"é€", true, false));
			Assert.Equal(string.Empty, html.Text2sgml(null, true, true));
		}
	}
}
