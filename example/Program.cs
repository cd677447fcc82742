/*
 * Builds a four-column table of three people with some null cells, picks an exporter by the first
 * command-line argument, points it at the file named by the second, and runs it, printing how many
 * records were written. The exit code is 1 for a missing argument or an unknown format and 0 for
 * success.
 */
using System;
using System.Data;
using selmeria.export;

namespace selmeria.export.example
{
	/// <summary>
	/// Exports a small plain table with the exporter named by the first argument to the file
	/// named by the second.
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			if(args.Length < 2)
			{
				Console.WriteLine("usage: example.exe csv|tab|txt|dif|slk|xml|tex|rtf|html FILE");
				return 1;
			}

			DataTable table = new DataTable("People");
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Age", typeof(int));
			table.Columns.Add("Salary", typeof(double));
			table.Columns.Add("Born", typeof(DateTime));
			table.Rows.Add("Ann \"A\"", 41, 2500.5, new DateTime(1985, 3, 1));
			// Bob's age and Zoé's salary and birth date are null, so each exporter's empty-value
			// path is run.
			table.Rows.Add("Bob", null, 1800.0, new DateTime(1990, 7, 14));
			table.Rows.Add("Zoé", 29, null, null);

			ExportBase export;
			switch(args[0].ToLower())
			{
				case "csv":  export = new ExportCSV();   break;
				case "tab":  export = new ExportTAB();   break;
				case "txt":  export = new ExportTXT();   break;
				case "dif":  export = new ExportDIF();   break;
				case "slk":  export = new ExportSYLK();  break;
				case "xml":  export = new ExportXML();   break;
				case "tex":  export = new ExportLatex(); break;
				case "rtf":  export = new ExportRTF();   break;
				case "html": export = new ExportHTML();  break;
				default:
					Console.WriteLine("unknown exporter: " + args[0]);
					return 1;
			}
			export.Source = table;
			export.ExportFileName = args[1];
			// Lets a rerun replace an existing FILE; without it, Execute refuses a file that
			// already exists.
			export.OverWriteOutput = true;
			export.Execute();
			Console.WriteLine(export.ExportedCount + " records written to " + export.ExportFileName);
			return 0;
		}
	}
}
