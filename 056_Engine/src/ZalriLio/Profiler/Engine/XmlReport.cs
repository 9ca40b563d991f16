/*
 * Writes a tabular report as an indented XML file that names Report.xsl as its stylesheet. Callers
 * go through OpenFile, BeginColumns, one AddColumn per column, EndColumns and BeginRows. Each row
 * then takes BeginRow, one AddValue per column and EndRow, followed by EndRows and CloseFile.
 * CloseFile also writes the stylesheet from resources beside the report.
 */
using System;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using System.Xml;

namespace ZalriLio.Profiler.Engine {
    public sealed class XmlReport {
        internal static readonly string ReportStylesheetName = "Report.xsl";
        private XmlTextWriter writer = null;

        private string filePath = String.Empty;
        /// <summary>
        /// Counts every AddColumn call on this instance and is never reset; each row must supply
        /// this many values.
        /// </summary>
        private int currentColumn = 0;
        /// <summary>
        /// 1-based index of the next value in the current row, which AddValue uses to name the
        /// elements c1, c2 and so on.
        /// </summary>
        private int currentRow = 0;

        public void OpenFile( string filePath ) {
            this.filePath = filePath;

            try {
                StreamWriter streamWriter = File.CreateText( filePath );
                this.writer = new XmlTextWriter( streamWriter );
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 1;

                writer.WriteStartDocument();

                // The stylesheet reference goes after the XML declaration and before the root
                // element, on its own line.
                string xslHref = String.Format( "\r\n<?xml-stylesheet type=\"text/xsl\" href=\"{0}\"?>", ReportStylesheetName );
                writer.WriteRaw( xslHref );

                writer.WriteStartElement( "report" );
            } catch {
                CloseFileIfNotNull();
                throw;
            }
        }

        private void CloseFileIfNotNull() {
            if ( this.writer != null ) {
                this.writer.Close();
            }
        }

        public void CloseFile() {
            this.writer.WriteEndElement();
            this.writer.WriteEndDocument();

            CloseFileIfNotNull();

            // The stylesheet text comes from the XSLReport string resource tied to Utilities and
            // overwrites any existing file of that name in the report's folder.
            ResourceManager resources = new ResourceManager( typeof( Utilities ) );

            string reportFileString = resources.GetString( "XSLReport" );
            string outputDirectory = Path.GetDirectoryName( filePath );
            StreamWriter file = null;
            try {
                file = File.CreateText( Path.Combine( outputDirectory, ReportStylesheetName ) );
                file.Write( reportFileString );
            } finally {
                if ( file != null )
                    file.Close();
            }
        }

        public void BeginColumns() {
            this.writer.WriteStartElement( "columns" );
        }

        public void EndColumns() {
            this.writer.WriteEndElement();
        }

        public void AddColumn( string column ) {
            this.writer.WriteElementString( "column", column );
            currentColumn++;
        }

        public void BeginRows() {
            this.writer.WriteStartElement( "rows" );
        }

        public void EndRows() {
            this.writer.WriteEndElement();
        }

        public void BeginRow() {
            if ( currentColumn > 0 ) {
                this.writer.WriteStartElement( "row" );
                this.currentRow = 1;
            }
        }

        /// <summary>
        /// The row element is closed before the count check, so a row with too few values still
        /// ends up in the file. With 3 columns, BeginRow sets currentRow to 1, and three AddValue
        /// calls raise it to 4, which equals 3 + 1.
        /// </summary>
        public void EndRow() {
            if ( currentColumn > 0 ) {
                this.writer.WriteEndElement();
                if ( this.currentRow != currentColumn + 1 )
                    throw new ApplicationException( "End row before all the column values are entered" );
            }
        }

        /// <summary>
        /// Text that fails IsValidXmlText, including null, is replaced with a placeholder.
        /// </summary>
        public void AddValue( string input ) {
            if ( IsValidXmlText( input ) ) {
                this.writer.WriteElementString( "c" + this.currentRow.ToString( CultureInfo.InvariantCulture ), input );
            } else {
                this.writer.WriteStartElement( "c" + this.currentRow.ToString( CultureInfo.InvariantCulture ) );
                this.writer.WriteString( "-- Invalid unicode string --" );
                this.writer.WriteEndElement();
            }
            this.currentRow++;
        }

        //See http://www.w3.org/TR/REC-xml/#dt-char
        internal static bool IsValidXmlText( string input ) {
            if (input == null) {
                return false;
            }

            if ( input.Length == 0 ) {
                return true;
            }

            for ( int i = 0; i < input.Length; i++ ) {
                char c = input[i];

                if ( Char.IsHighSurrogate( c ) && ( i + 1 >= input.Length || !Char.IsLowSurrogate( input[i + 1] ) ) ) {
                    return false;
                }

                if ( Char.IsLowSurrogate( c ) ) {
                    return false;
                }

                int charValue;

                if ( Char.IsHighSurrogate( c ) ) {
                    // Consumes the low surrogate as well, so the loop skips it.
                    charValue = Char.ConvertToUtf32( c, input[++i] );
                } else {
                    charValue = c;
                }

                if ( !( charValue == 0x9
                    || charValue == 0x0a
                    || charValue == 0x0d
                    || (
                        (charValue >= 0x20) && (charValue <= 0x00D7FF)
                    ) || (
                        (charValue >= 0xE000) && (charValue <= 0x00FFFD)
                    ) || (
                        (charValue >= 0x10000) && (charValue <= 0x10FFFF)
                    ) ) ) {
                    return false;
                }
            }


            return true;
        }
    }
}
