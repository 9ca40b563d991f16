using System;
using System.Linq;
using System.Xml.Linq;

using Reflector.PowerCommands.Commands.Menus;
namespace Reflector.PowerCommands.Configuration.Query
{
    /// <summary>
    /// The form of a query saved to and loaded from an XML file.
    /// </summary>
    class QueryItem
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryItem"/> class.
        /// </summary>
        public QueryItem() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryItem"/> class from a query.
        /// </summary>
        /// <param name="query">The query.</param>
        public QueryItem(ReflectorQuery query)
        {
            Name = query.Name;
            OutputType = query.OutputType;
            QueryType = query.QueryType;
            ShowOnMenu = query.ShowOnMenu;
            // Index is always reset to "0"; it is not taken from the query.
            Index = "0";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        public string Index { get; set; }

        /// <summary>
        /// Gets or sets the type of the output.
        /// </summary>
        /// <value>The type of the output.</value>
        public string OutputType { get; set; }

        /// <summary>
        /// Gets or sets the type of the query.
        /// </summary>
        /// <value>The type of the query.</value>
        public string QueryType { get; set; }


        public string ShowOnMenu { get; set; }
        /// <summary>
        /// Gets or sets the source code.
        /// </summary>
        /// <value>The source code.</value>
        public string SourceCode { get; set; }
        #endregion

        #region Methods
        public void Save(string fileName)
        {
            // The source goes in a CDATA section so angle brackets and ampersands in LINQ text
            // survive as written.
            XDocument doc = new XDocument(
                                new XElement(
                                    "Query",
                                    new XElement("Name", Name),
                                    new XElement("Index", Index),
                                    new XElement("OutputType", OutputType),
                                    new XElement("QueryType", QueryType),
                                    new XElement("ShowOnMenu", ShowOnMenu),
                                    new XElement("SourceCode", new XCData(SourceCode))
                                )
                             );

            doc.Save(fileName);
        }

        public ReflectorQuery GetQuery()
        {
            // SourceCode is not copied, so the returned query holds no source text.
            return new ReflectorQuery()
            {
                Index = "0",
                Name = this.Name,
                OutputType = this.OutputType,
                QueryType = this.QueryType,
                ShowOnMenu = this.ShowOnMenu
            };
        }

        /// <summary>
        /// Loads the specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public static QueryItem Load(string fileName)
        {
            try
            {
                XDocument doc = XDocument.Load(fileName);

                // First() throws InvalidOperationException when an element is missing; that is
                // reported below as Err_NoQuery.
                return new QueryItem()
                {
                    Name = doc.Root.Elements("Name").First().Value,
                    Index = "0",
                    OutputType = doc.Root.Elements("OutputType").First().Value,
                    QueryType = doc.Root.Elements("QueryType").First().Value,
                    ShowOnMenu = doc.Root.Elements("ShowOnMenu").First().Value,
                    SourceCode = doc.Root.Elements("SourceCode").First().Value
                };
            }
            catch (System.Xml.XmlException xmlException)
            {
                throw new QueryException(
                    String.Format(QueryItemStrings.Err_XmlCorrupt, fileName, xmlException.Message), 
                    xmlException);
            }
            catch (InvalidOperationException operationException)
            {
                throw new QueryException(
                    String.Format(QueryItemStrings.Err_NoQuery, fileName, operationException.Message), 
                    operationException);
            }
        }
        #endregion
    }
}
