/*
 * An exception that carries a message plus an optional object of any type as extra detail, which
 * callers can read or replace through Info.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;

namespace selmeria.export
{
    public class selmeriaExportException : Exception
    {
        private object _info;
        public object Info
        {
            get { return _info; }
            set { _info = value; }
        }
        /// <summary>
        /// Leaves Info null unless it is set later through the property.
        /// </summary>
        public selmeriaExportException(string message):base(message) { }
        public selmeriaExportException(string message, object extraInfo):base(message)
        {
            _info = extraInfo;
        }
    }
}
