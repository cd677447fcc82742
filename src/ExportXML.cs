/*
 * Writes the rows of a data table to a file as XML, in either a plain RECORDS/RECORD/ROW layout or
 * a DATAPACKET/ROWDATA layout chosen by XMLType. The header, per-row body and footer overrides
 * each write part of one document: the header opens the root element, the body writes one
 * self-closing ROW element per row, and the footer closes what the header opened, so they must run
 * in that order. A column is written only if its ExtendedProperties contain kFieldVisible, both in
 * the optional METADATA section and in each row. Each value becomes an attribute named after its
 * column.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

namespace selmeria.export
{
     [ToolboxBitmap(typeof(selmeria.export.ExportXML), "selmeria.export.ExportXML.bmp")]
     [ToolboxItem(true)]
     [Serializable()]
     public class ExportXML : selmeria.export.ExportBase
    {

        #region Constructors

        /// <summary>
        /// Registers with the designer container before initialising; Init runs last, so it resets
        /// every option to its default.
        /// </summary>
        public ExportXML(IContainer container) {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();

            Init();
        }

        public ExportXML() {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            InitializeComponent();

            Init();
        }

        #endregion

        /// <summary>
        /// Runs base.Init first so the extension and option defaults set here replace the base
        /// values; they match the DefaultValue attributes on the properties below.
        /// </summary>
        protected override void Init() {
            base.Init();
            this.DefaultExtension  = ".xml";
            _Pure					=true;
            _Comment				=String.Empty;
            _XMLType				= XmlType.Standard;
            _AddMetaData			= true;

        }

        /// <summary>
        ///   If pure is switched off all signs with code > 127 are treated as they are and are not converted into the html representations.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Output")]
        [Description("If set to true non ascii chars are translated into '&xxx;'. Else they are just encoded using their ansi value")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool PureSGML {
            set {_Pure = value;}
            get {return _Pure;}
        }


        /// <summary>
        ///   Text inserted as header into created xml file. May contain CR LF which will be respected. Will be sgml coded.
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        [Category("Output")]
        [Description("Comment is added to output file header")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string Comment {
            // Null becomes empty and other values are trimmed, so a comment of only spaces ends up
            // empty and WriteHeader then writes no comment line.
            set { if (value != null) _Comment = value.Trim();
                  else _Comment = String.Empty;
                }
            get {return _Comment;}
        }


        /// <summary>
        ///   ADO.NET RecordSet can be output as standard xml or Borland's Client Data Set (data and schema portions).
        /// </summary>
        [Browsable(true)]
        [DefaultValue(XmlType.Standard)]
        [Category("Output")]
        [Description("XML file type (standard or Borland compatible)")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public XmlType  XMLType {
            set { _XMLType = value;}
            get { return _XMLType;}
        }


        /// <summary>
        ///   Control if a metadata part is added to the output file.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Output")]
        [Description("If true a METADATA section is added with field type description")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool AddMetaData {
            set { _AddMetaData = value;}
            get { return _AddMetaData;}
        }


        /// <summary>
        /// Matches on the full type name, so any type not listed, such as System.Guid, is described
        /// as "string".
        /// </summary>
        private string XMLFieldType(Type ftype) {
            switch (ftype.ToString()) {
                case "System.Boolean" : return "boolean";
                case "System.Char"    : return "char";
                case "System.DateTime": return "dateTime.iso8601";  // ISO8601    yyyyMMddTHH:mm:ss
                case "System.Decimal" : return "number";
                case "System.Double"  : return "number";
                case "System.Int16"   : return "i2";
                case "System.Int32"   : return "i4";
                case "System.Int64"   : return "i8";
                case "System.Byte"    : return "u1";
                case "System.SByte"   : return "i1";
                case "System.Single"  : return "float.IEEE.754.64"; 
                case "System.UInt16"  : return "ui2";
                case "System.UInt32"  : return "ui4";
                case "System.UInt64"  : return "ui8";
                case "System.String"  : return "string";
                default               : return "string";
            }
            
        }

        protected override void WriteHeader() {
            // The declared encoding is "windows-" followed by whatever getAPC returns.
            this.OutputStream.WriteLine("<?xml version=\"1.0\" encoding=\"windows-" + getAPC()	+ "\" standalone=\"yes\"?>");
            // The timestamp uses DateTime.ToString with the current culture, so this line differs
            // with each run and machine.
            this.OutputStream.WriteLine("<!-- " + GeneratedBy + " © A.B. " + System.DateTime.Now.ToString() + " " + ((_XMLType==XmlType.BorlandCDS)? "Borland MyBase compatible":"Standard XML") + "  -->  ");
            if (_Comment.Length > 0) { this.OutputStream.WriteLine("<!-- " + Text2sgml(_Comment, true, true) +  "  -->  "); }
            // This root opening tag is matched by the closing tags in WriteFooter, which picks the
            // same branch from _XMLType.
            if (_XMLType == XmlType.Standard) this.OutputStream.WriteLine("<RECORDS>");
            else this.OutputStream.WriteLine(" <DATAPACKET Version=\"2.0\">");

            // Uses the same kFieldVisible test as WriteBody, so the FIELD entries list the same
            // columns, in the same order, as the row attributes.
            if (_AddMetaData) {
                this.OutputStream.WriteLine("<METADATA><FIELDS>");
                foreach(System.Data.DataColumn col in this.Source.Columns) {
                    if (col.ExtendedProperties.ContainsKey(kFieldVisible)) this.OutputStream.WriteLine("<FIELD attrname=\"" + FilterNameAscii(ColName(col)) + "\" fieldtype=\"" + XMLFieldType(col.DataType) + "\"/>");
                }
                this.OutputStream.WriteLine("</FIELDS>");
                // These PARAMS values are fixed and do not depend on the source table.
                this.OutputStream.WriteLine("<PARAMS DEFAULT_ORDER=\"1\" PRIMARY_KEY=\"1\" LCID=\"1033\"/>");
                this.OutputStream.WriteLine("</METADATA>");
            }
            // ROWDATA is opened only for the BorlandCDS layout, after METADATA, and WriteFooter
            // closes it together with DATAPACKET.
            if (_XMLType == XmlType.BorlandCDS) { this.OutputStream.WriteLine("<ROWDATA>"); }
        }

        /// <summary>
        /// A null or DBNull value returns before anything is written, so the attribute is left out
        /// rather than written empty. The case is chosen by the column's DataType, not by the
        /// runtime type of the value.
        /// </summary>
        private void WriteRowCol(object col, System.Type ftype, System.Data.DataColumn dcol) {
            if (col == null) return;
            if (col is DBNull) return;
            string wc	= string.Empty;
            switch (ftype.ToString()) {
                case "System.Boolean" : 
                case "System.String"  : 
                case "System.Char"    : wc = Text2sgml(col.ToString(), true, _Pure); break;
                // Gives eight date digits, a literal T, then a 24-hour time, with no time zone.
                case "System.DateTime": System.DateTime dt = System.Convert.ToDateTime(col); wc = dt.ToString("yyyyMMdd") +"T"+ dt.ToString("HH:mm:ss"); break;  // ISO8601    yyyyMMddTHH:mm:ss
                case "System.Decimal" : 
                // Decimal is converted to double first, so it gets the same "E" text as double,
                // for example 1234.5 becomes "1.234500E+003", with a dot whatever the culture.
                case "System.Double"  : double db = System.Convert.ToDouble(col); wc = Text2sgml(ChangeDecimal(db.ToString("E")),false, _Pure);break;
                // Single is widened to double and gets the same "E" formatting as Double, but
                // passes true rather than false as the second Text2sgml argument.
                case "System.Single"  : double dbs = System.Convert.ToDouble(col); wc = Text2sgml(ChangeDecimal(dbs.ToString("E")), true, _Pure);break;
                case "System.Int16"   : 
                case "System.Int32"   : 
                case "System.Int64"   : 
                case "System.Byte"    : 
                case "System.SByte"   : 
                case "System.UInt16"  : 
                case "System.UInt32"  : 
                // Integer types are written with plain ToString and are not passed through
                // Text2sgml.
                case "System.UInt64"  : wc = col.ToString();break;
                default               : wc = Text2sgml(col.ToString(), true, _Pure); break;
            }
            
            // The leading space separates this attribute from "<ROW" or from the previous
            // attribute.
            this.OutputStream.Write(" " + FilterNameAscii(ColName(dcol)) + "=\"" + wc + "\"");
        }

        /// <summary>
        /// Loops by index so row[i] is always paired with the matching Columns[i] and its DataType.
        /// </summary>
        protected override void WriteBody(DataRow row) {
            if (_XMLType == XmlType.Standard) this.OutputStream.Write("<RECORD><ROW");
            else this.OutputStream.Write("<ROW");
 
           for (int i = 0; i < this.Source.Columns.Count; i++) {
                if (this.Source.Columns[i].ExtendedProperties.ContainsKey(kFieldVisible)) {
                    WriteRowCol(row[i],this.Source.Columns[i].DataType,this.Source.Columns[i]);
                }
            }
            // Closes the self-closing ROW element and, in the standard layout, the RECORD wrapper
            // opened above.
            if (_XMLType == XmlType.Standard) this.OutputStream.WriteLine("/></RECORD>");
            else this.OutputStream.WriteLine("/>");
        }

        /// <summary>
        /// Closes the elements that WriteHeader left open for the chosen layout.
        /// </summary>
        protected override void WriteFooter() {
            if (_XMLType == XmlType.Standard) this.OutputStream.WriteLine("</RECORDS>");
            else this.OutputStream.WriteLine("</ROWDATA></DATAPACKET>");
        }

        #region Members
        private bool   _Pure;
        private string _Comment;
        /// <summary>
        /// Selects the output layout: Standard gives RECORDS/RECORD, BorlandCDS gives
        /// DATAPACKET/ROWDATA.
        /// </summary>
        public enum XmlType {Standard, BorlandCDS};
        private XmlType _XMLType;
        private bool _AddMetaData;
        #endregion
    }
}
