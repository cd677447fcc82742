using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Text;

namespace selmeria.export
{
	/// <summary>
	/// Export to Latex files
	/// </summary>
	[Serializable]
    [ToolboxBitmap(typeof(ExportLatex), "selmeria.export.ExportLatex.bmp")]
    [ToolboxItem(true)]
	public partial class ExportLatex : ExportBase
	{
		/// <summary>Documents type</summary>
		public enum DocType
		{
			/// <summary>Article with sections, etc.</summary>
			Article=0,
			/// <summary>Book with chapters</summary>
			Book
		};

		/// <summary>Document version</summary>
		public enum DocVersion
		{
			/// <summary>Old plain Latex version2.09</summary>
			Latex209=0,
			/// <summary>Latex 2 Epsylon</summary>
			Latex2e
		};

		#region member variables
		private DocType _DocumentType;
		private string _DocumentParameters;
		private DocVersion _DocumentVersion;
		private int _CodePage;
		private string _Languages;
		private System.Collections.ArrayList _Preamble;
		private System.Collections.ArrayList _Header;
		private System.Collections.ArrayList _Footer;
		private string SpecialChars = "#$%&~_^\\{}";
		private bool _AddFieldNamesRow;
		#endregion
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="container">Container</param>
		public ExportLatex(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			// InitializeComponent runs before Init, so Init's defaults override anything the
			// designer code sets.
			InitializeComponent();

			this.Init();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ExportLatex()
		{
			InitializeComponent();
			this.Init();
		}

		/// <summary>
		/// Inits attributes
		/// </summary>
		protected override void Init()
		{
			base.Init();
			this.DefaultExtension = ".tex";
			this._DocumentType = DocType.Article;
			this._DocumentParameters = "a4paper,landscape";
			this._DocumentVersion = DocVersion.Latex2e;
			this._CodePage = getAPC();
			this._Languages = "english";
			this._Preamble = new System.Collections.ArrayList();
			this._Header = new System.Collections.ArrayList();
			this._Footer = new System.Collections.ArrayList();
			// ANSI output is chosen to go with the cpNNNN encoding declared to inputenc.
			this.CharEncoding=selmeria.export.ExportBase.Encoding.ANSI;
			this._AddFieldNamesRow = true;
		}
		#endregion

		#region Public interface
		/// <summary>
		/// Document type
		/// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("Document type")]
        [DefaultValue(DocType.Article)]
        [Category("Output")]
        [Browsable(true)]
        public DocType DocumentType
        {
            get { return _DocumentType; }
            set { _DocumentType = value; }
        }

        /// <summary>
        /// Document parameters
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("Document parameters")]
        [DefaultValue("a4paper,landscape")]
        [Category("Output")]
        [Browsable(true)]
        public string DocumentParameters
        {
            get { return _DocumentParameters; }
            // Null is stored as the empty string, so WriteHeader's comparisons with String.Empty
            // decide whether the bracketed option list is written.
            set { _DocumentParameters = value == null ? String.Empty : value.Trim(); }
        }

        /// <summary>
        /// Document version
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("Document version")]
        [DefaultValue(DocVersion.Latex2e)]
        [Category("Output")]
        [Browsable(true)]
        public DocVersion DocumentVersion
        {
            get { return _DocumentVersion; }
            set { _DocumentVersion = value; }
        }

        /// <summary>
        /// Code page
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("Code page")]
        [DefaultValue(0)]
        [Category("Output")]
        [Browsable(true)]
        public int CodePage
        {
            get { return _CodePage; }
            // Zero or negative values fall back to getAPC(), so the stored code page is never
            // below 1.
            set { _CodePage = (value > 0) ? value : getAPC(); }
        }

        /// <summary>
        /// Languages
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("Page languages")]
        [DefaultValue("english")]
        [Browsable(true)]
        [Category("Output")]
        public string Languages
        {
            get { return _Languages; }
            set { _Languages = value == null ? String.Empty : value.Trim(); }
        }

        /// <summary>
        /// Preamble
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
		[Description("Preamble complement (optional)")]
        [Category("Output")]
        [Browsable(true)]
        public string[] Preamble
		{
			// The getter returns a new array, so editing that array does not change the stored
			// lines.
			get{return (string[])this._Preamble.ToArray(typeof(string));}
			set
			{
				this._Preamble.Clear();
				// The setter replaces the whole list. A null array throws NullReferenceException
				// in foreach after the old lines have already been cleared.
				foreach(string txt in value)
					this._Preamble.Add(txt);
			}
		}

		/// <summary>
		/// Header lines
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Header section (optional)")]
        [Category("Output")]
        [Browsable(true)]
        public string[] Header
		{
			get{return (string[])this._Header.ToArray(typeof(string));}
			set
			{
				this._Header.Clear();
				foreach(string txt in value)
					this._Header.Add(txt);
			}
		}

		/// <summary>
		/// Footer lines
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Footer section (optional)")]
        [Category("Output")]
        [Browsable(true)]
        public string[] Footer
		{
			get{return (string[])this._Footer.ToArray(typeof(string));}
			set
			{
				this._Footer.Clear();
				foreach(string txt in value)
					this._Footer.Add(txt);
			}
		}
		
		/// <summary>
		/// Get/Set field titles row
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Adds a row with field names")]
        [DefaultValue(true)]
        [Category("Output")]
        [Browsable(true)]
        public bool AddFieldNamesRow
		{
			get{return this._AddFieldNamesRow;}
			set{this._AddFieldNamesRow = value;}
		}
		#endregion
		#region Private methods
		/// <summary>
		/// Gets the string matching the type
		/// </summary>
		/// <param name="type">Document type</param>
		/// <returns>String version</returns>
		private string TypeToStr(DocType type)
		{
			switch(type)
			{
				case DocType.Article:
					return "article";
				default:
					// Every value other than Article maps to "book".
					return "book";
			}
		}

		/// <summary>
		/// Starts environment block
		/// </summary>
		/// <param name="env">Environment name</param>
		/// <param name="params">Extra parameters</param>
		private void BeginEnvironment(string env, string @params)
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("\\begin{"+env+"}");
			// An empty parameter string omits the second brace group, giving a plain \begin{env}.
			if(@params != String.Empty) str.Append("{"+@params+"}");
            OutputStream.WriteLine(str.ToString());
		}

		/// <summary>
		/// Ends block
		/// </summary>
		/// <param name="env">Environment name</param>
		private void EndEnvironment(string env)
		{
            OutputStream.WriteLine("\\end{" + env + "}");
		}

		/// <summary>
		/// Puts a horizontal line
		/// </summary>
		private void HLine()
		{
            OutputStream.WriteLine(@"\hline");
		}

		/// <summary>
		/// Goes to the next row
		/// </summary>
		private void NewLine()
		{
            OutputStream.WriteLine(@"\\");
		}

		/// <summary>
		/// Writes an empty line
		/// </summary>
		private void EmptyLine()
		{
            OutputStream.WriteLine("");
		}

		/// <summary>
		/// Uses an extra package
		/// </summary>
		/// <param name="package">Package</param>
		/// <param name="options">Options</param>
		private void UsePackage(string package, string options)
		{
            // Options and package names are inserted as given, without FilteredStr.
            OutputStream.WriteLine("\\usepackage[" + options + "]{" + package + "}");
		}

		/// <summary>
		/// Returns true when a char is among SpecialChars
		/// </summary>
		/// <param name="c">Character</param>
		/// <returns>Is special?</returns>
		private bool IsSpecial(char c)
		{
			return (SpecialChars.IndexOf(c) > -1);
		}

		/// <summary>
		/// Filters a string considering Latex special characters
		/// </summary>
		/// <param name="s">Original string</param>
		/// <returns>Filtered string</returns>
		private string FilteredStr(string s)
		{
			System.Text.StringBuilder res=new System.Text.StringBuilder(s.Length);
			//Escape dangerous characters
			foreach(char c in s)
			{
				if(IsSpecial(c)) 
				{
					// A backslash cannot be escaped as "\\", because that is a LaTeX row break, so
					// it is spelled as the \textbackslash command. \~ and \^ are accents, so they
					// are given an empty group to print the character alone.
					if(c=='\\')
						res.Append(@"\textbackslash{}");
					else if(c=='~' || c=='^')
						res.Append(@"\"+c+"{}");
					else
						res.Append(@"\"+c);
				}
				else switch(c)
					 {
						 // '>' and '<' are replaced by the \textgreater and \textless commands, as the
						 // fonts' own characters there are other signs.
						 case '>':
							 res.Append(@"\textgreater{}");
							 break;
						 case '<':
							 res.Append(@"\textless{}");
							 break;
						 default:
							 res.Append(c);
							 break;
					 }
			}
			return res.ToString();
		}
		#endregion

		#region internal method implementations
		/// <summary>
		/// Writes the document header
		/// </summary>
		protected override void WriteHeader()
		{
			//Document version and attributes
			if(this.DocumentVersion == DocVersion.Latex209)
			{
				if(this.DocumentParameters != String.Empty)
                    OutputStream.WriteLine(@"\documentstyle[" + this.DocumentParameters + "]{" + this.TypeToStr(this.DocumentType) + "}");
				else
					OutputStream.WriteLine(@"\documentstyle{" + this.TypeToStr(this.DocumentType) + "}");
			}
			else
			{
				if(this.DocumentParameters != String.Empty)
					OutputStream.WriteLine(@"\documentclass[" + this.DocumentParameters + "]{" + this.TypeToStr(this.DocumentType) + "}");
				else
					OutputStream.WriteLine(@"\documentclass{" + this.TypeToStr(this.DocumentType) + "}");
				// Writes the code page as an inputenc option, e.g. 1252 gives cp1252. inputenc,
				// babel and the preamble are emitted only in the Latex2e branch.
				this.UsePackage("inputenc", "cp"+this.CodePage);
				this.UsePackage("babel", this._Languages);
				if(this._Preamble.Count > 0)
				{
					// Preamble lines are written raw, like header lines, so they may hold
					// commands; footer lines pass through FilteredStr.
					foreach(string s in this._Preamble)
						OutputStream.WriteLine(s);
					this.EmptyLine();
				}
			}

			//Start
			this.BeginEnvironment("document", "");
			this.BeginEnvironment("center","");
			this.EmptyLine();

			//Write header
			foreach(string s in this._Header)
				OutputStream.WriteLine(s);
			OutputStream.WriteLine(@"\par\bigskip");
			//Begin table creation
			string cols="|", titles = String.Empty;
			// Builds the tabular column spec from visible columns only: numeric columns are right
			// aligned, others left. Two visible columns, the first numeric, give "|r|l|".
			for (int i=0; i<Source.Columns.Count; i++)
				if(Source.Columns[i].ExtendedProperties.ContainsKey(kFieldVisible))
				{
					//set column alignment
					cols += this.IsColNumber(Source.Columns[i])?"r|":"l|";
					titles += @"\textbf{"+this.FilteredStr(FilterNameAscii(this.ColName(Source.Columns[i])))+ "} & ";
				}
			// Drops the trailing " & " left after the last title. With no visible column, titles
			// is empty and Substring(0, -3) throws ArgumentOutOfRangeException before any tabular
			// is started.
			titles = titles.Substring(0, titles.Length-3);
			this.BeginEnvironment("tabular", cols);
			HLine();
			//add field titles
			if(this._AddFieldNamesRow)
			{
				// The titles row is built even when it is not written, so the empty-column failure
				// above happens either way.
				OutputStream.WriteLine(titles);
				this.NewLine();
				HLine();
			}
		}

		/// <summary>
		/// Writes the rows
		/// </summary>
		/// <param name="row">Data row</param>
		protected override void WriteBody(DataRow row)
		{
			string str = String.Empty;
			for (int i=0; i<Source.Columns.Count; i++)
				if(Source.Columns[i].ExtendedProperties.ContainsKey(kFieldVisible))
				{
					//discard null elements
					if(row[i] is System.DBNull)
						str += " & ";
					else
						str += this.FilteredStr(row[i].ToString()) + " & ";
				}
			//Erase the last three characters, that belong to the last col, since each row
			//is considered to consists of <nCols> fields followed by an ampersand (&)
			str = str.Substring(0, str.Length-3);
            // The row uses the same visible-column test as the header, so its cell count matches
            // the column spec. A DBNull cell stays as an empty cell so later values keep their
            // columns.
            OutputStream.WriteLine(str);
			this.NewLine();
			HLine();
		}

		/// <summary>
		/// Writes the document footer
		/// </summary>
		protected override void WriteFooter()
		{
			// Closes the environments in the reverse of the order WriteHeader opened them:
			// tabular, then center, then document.
			this.EndEnvironment("tabular");
			this.EmptyLine();
			//Write Footer
			foreach(string s in this._Footer)
				OutputStream.WriteLine(this.FilteredStr(s));
			this.EndEnvironment("center");
			this.EndEnvironment("document");
		}
		#endregion

	}
}
