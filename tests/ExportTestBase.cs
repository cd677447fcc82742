using System;
using System.Data;
using System.IO;
using selmeria.export;

namespace selmeria.export.Tests
{
	/// <summary>
	/// Gives each test its own folder and runs exports the way a program does: Source,
	/// ExportFileName, Execute.
	/// </summary>
	public abstract class ExportTestBase : IDisposable
	{
		protected readonly string Dir = Path.Combine(Path.GetTempPath(), "selmeria-" + Guid.NewGuid().ToString("N"));

		protected ExportTestBase()
		{
			Directory.CreateDirectory(Dir);
		}

		public void Dispose()
		{
			Directory.Delete(Dir, true);
		}

		/// <summary>
		/// A plain table: a value holding a quote, a number and a null
		/// </summary>
		protected static DataTable People()
		{
			DataTable table = new DataTable("People");
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Age", typeof(int));
			table.Rows.Add("Ann \"A\"", 41);
			table.Rows.Add("Bob", null);
			return table;
		}

		protected string Run(ExportBase export, string name)
		{
			return Run(export, name, People());
		}

		protected string Run(ExportBase export, string name, DataTable table)
		{
			export.Source = table;
			export.ExportFileName = Path.Combine(Dir, name);
			export.Execute();
			return File.ReadAllText(export.ExportFileName);
		}

		protected static string[] Lines(string text)
		{
			return text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
		}
	}
}
