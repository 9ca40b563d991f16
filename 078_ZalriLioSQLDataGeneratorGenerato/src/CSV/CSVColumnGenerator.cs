using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using ZalriLio.SQLDataGenerator.Engine.TableSources.CSV;
using ZalriLio.SQLDataGenerator.Generators.CSV.UI;
using DataStreams.Csv;

namespace ZalriLio.SQLDataGenerator.Generators.CSV
{
	/// <summary>
	/// Generator that imports data from a CSV file.
	/// </summary>
	[Generator(typeof(object), "Generic", "CSV", "Imports data from a CSV file")]
	public class CSVColumnGenerator : GeneratorBase, IErrorsAndWarnings, IGeneratorUIStyle, IGeneratorUI
	{
		private int m_ShuffleRows = 1000;
		private CSVGeneratorControl m_UI;

		private char m_Delimiter = ',';

		/// <summary>
		/// Generate random values for this column
		/// </summary>
		/// <param name="parameters">Parameters supplied by Data Compare.</param>
		public CSVColumnGenerator(GeneratorParameters parameters)
			: base(parameters)
		{
			// ColumnType names the .NET type the reader converts to. Every SQL type not listed
			// falls back to "string", and both datetime types map to DateTime.
			switch (parameters.Field.SqlType)
			{
				case SqlType.SmallInt:
					ColumnType = "Int16";
					break;
				case SqlType.Int:
					ColumnType = "Int32";
					break;
				case SqlType.BigInt:
					ColumnType = "Int64";
					break;
				case SqlType.DateTime:
					ColumnType = "DateTime";
					break;
				case SqlType.SmallDateTime:
					ColumnType = "DateTime";
					break;
				case SqlType.TinyInt:
					ColumnType = "Byte";
					break;
				case SqlType.Bit:
					ColumnType = "Boolean";
					break;
				default:
					ColumnType = "string";
					break;
			}
		}

		/// <summary>
		/// Serializable CSVSettings CSVSettings that can be set by the MVVM
		/// </summary>
		internal CSVSettings CSVSettings
		{
			get
			{
				// A fresh instance is built on each get with an empty column list, so changing the
				// returned object does not change this generator. Only the setter copies values
				// back.
				return new CSVSettings(new List<CSVColumnDefinition>(), RowsToSkip, TextQualifier, TrimWhitespace, UseTextQualifier, (char)Delimiter, EscapeMode);
			}
			set
			{
				RowsToSkip = value.RowsToSkip;
				EscapeMode = value.EscapeMode;
				TextQualifier = value.TextQualifier;
				TrimWhitespace = value.TrimWhitespace;
				UseTextQualifier = value.UseTextQualifier;
				Delimiter = value.Delimiter;
			}
		}

		/// <summary>
		/// Gets or sets the shuffle rows.
		/// </summary>
		/// <value>The shuffle rows.</value>
		public int ShuffleRows
		{
			get
			{
				return m_ShuffleRows;
			}
			set
			{
				// A bucket size below 1 would leave the shuffler nothing to hold, so it is
				// rejected here rather than when data is generated.
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException("ShuffleRows", "must be at least 1");
				}

				m_ShuffleRows = value;
			}
		}

		/// <summary>
		/// Should the rows in the CSV file be shuffled randomly.
		/// </summary>
		public bool ShuffleData
		{
			get;
			set;
		} = true;

		/// <summary>
		/// Gets or sets a value indicating whether the CSV file should be looped.
		/// </summary>
		/// <value>
		/// <c>true</c> if the CSV file should be looped; otherwise, <c>false</c>.
		/// </value>
		public bool LoopQuery
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the filename of the file that is to be read.
		/// </summary>
		/// <value>The filename of the file to be read.</value>
		public string FileName
		{
			get;
			set;
		}

		/// <summary>
		/// Text Qualifier ('Text Delimiter') used to enclose text fields.
		/// Defaults to '"'.
		/// </summary>
		public char TextQualifier
		{
			get;
			set;
		} = '\"';

		/// <summary>
		/// Gets or sets the rows to skip when reading the file. Usually 0 or 1 for a header row.
		/// </summary>
		/// <value>The rows to skip.</value>
		public int RowsToSkip
		{
			get;
			set;
		}

		/// <summary>
		/// Field Delimiter, defaults to ','.
		/// </summary>
		public ushort Delimiter
		{
			get
			{
				return m_Delimiter;
			}
			set
			{
				// Delimiter is exposed as ushort but stored as a char. A value is cast straight
				// across, so 44 becomes ','.
				m_Delimiter = (char)value;
			}
		}

		/// <summary>
		/// Gets or sets the escape mode.
		/// </summary>
		/// <value>The escape mode.</value>
		public CSVEscapeMode EscapeMode
		{
			get;
			set;
		}

		/// <summary>
		/// Trim whitespace before and after field values, defaults to true.
		/// </summary>
		public bool TrimWhitespace
		{
			get;
			set;
		} = true;

		/// <summary>
		/// Use Text Qualifier ('Text Delimiter') to enclose text fields, defaults to true.
		/// </summary>
		public bool UseTextQualifier
		{
			get;
			set;
		} = true;

		/// <summary>
		/// Gets or sets the id of the column to read.
		/// </summary>
		/// <value>The column id.</value>
		public int ColumnId
		{
			get;
			set;
		}

		/// <summary>
		/// Defines the .NET data type that the CSV reader should attempt to convert the values in ColumnId to.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ColumnType
		{
			get;
			set;
		}

		/// <summary>
		/// The default value to use when the CSV reader, using the specified ColumnType, is unable to convert the value in ColumnId.
		/// </summary>
		public string DefaultType
		{
			get;
			set;
		}

		/// <summary>
		/// Get messages generated by this generator.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<GeneratorMessage> GetMessages()
		{
			//no messages
			yield break;
		}

		/// <summary>
		/// Gets the UI generator style.
		/// </summary>
		/// <value>The UI generator style.</value>
		public UIGeneratorStyle UIGeneratorStyle
		{
			get
			{
				return UIGeneratorStyle.Locked;
			}
		}

		/// <summary>
		/// Returns the column name of the generator.
		/// </summary>
		/// <returns>
		/// Column name and header.
		/// </returns>
		public override string ToString()
		{
			if (FileName != null)
			{
				// ColumnId is zero-based, while the label shown is one-based, so ColumnId 0
				// displays as "Column 1".
				return string.Format("[{0}].[Column {1}]", FileName, ColumnId + 1);
			}
			return "Select a CSV file";
		}

		/// <summary>
		/// Returns an enumerator over all non-null values.
		/// </summary>
		/// <param name="session"></param>
		/// <returns></returns>
		public override IEnumerator GetNonNullEnumerator(GenerationSession session)
		{
			IEnumerator<object> data = GetData();

			if (ShuffleData)
			{
				// Shuffling works over buckets of ShuffleRows values rather than the whole file,
				// so memory stays bounded and large or looped files still stream. The same m_Seed
				// gives the same order.
				return BucketShuffler<object>.GetEnumerator(data, m_ShuffleRows, m_Seed);
			}
			else
			{
				return data;
			}
		}

		internal bool Configure()
		{
			bool success = false;
			ImportCSVController csvController = new ImportCSVController(this);
			// Only an OK from the wizard counts as success. Cancel or any other result returns
			// false.
			if (csvController.DoWizard(null) == DialogResult.OK)
			{
				success = true;
			}
			return success;
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		/// <returns></returns>
		private IEnumerator<object> GetData()
		{
			bool hasReadRow;
			do
			{
				hasReadRow = false;
				string configuredFilePath = FileName;
				// A relative FileName is resolved against the install directory, not the working
				// directory, so a stored relative path still finds its file wherever the process
				// starts.
				if(!Path.IsPathRooted(FileName))
				{
					object basePath = ApplicationOptions.Options.Value(NamedApplicationOptions.InstallDir);
					configuredFilePath = Path.Combine(basePath as string, FileName);
				}
				using (CsvDataReader reader = new CsvDataReader(configuredFilePath))
				{
					//configure the CsvReader based on generator settings.
					ConfigureReader(reader);
					IDataReader dataReader = reader;

					//skip over rows to skip
					for (int count = 0; count < RowsToSkip; count++)
					{
						dataReader.Read();
					}

					//loop through each row
					while (dataReader.Read())
					{
						//just read the column id
						object value = dataReader[ColumnId];
						hasReadRow = true;
						yield return value;
					}
				}
			}
			while (hasReadRow && LoopQuery);
		}

		/// <summary>
		/// Configures the reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		private void ConfigureReader(CsvDataReader reader)
		{
			//setup the reader so our column id is defined as the correct type
			for (int i = 0; i <= ColumnId; i++)
			{
				string colName = "Name" + i;
				if (i == ColumnId)
				{
					reader.Columns.Add(ColumnType, colName);

					//if there is a default value then set it.
					if (!String.IsNullOrEmpty(DefaultType))
					{
						reader.Columns[colName].DefaultValue = DefaultType;
					}
				}
				else
				{
					reader.Columns.Add("string", colName);
				}

			}
			//configure the CVS reader to read the file correctly.
			reader.Settings.Delimiter = m_Delimiter;

			// Only these two modes are mapped. Any other value leaves the reader's own escape mode
			// in place.
			if (EscapeMode == CSVEscapeMode.Escaped)
			{
				reader.Settings.EscapeMode = DataStreams.Csv.EscapeMode.Escaped;
			}
			if (EscapeMode == CSVEscapeMode.DoubleQualifier)
			{
				reader.Settings.EscapeMode = DataStreams.Csv.EscapeMode.DoubleQualifier;
			}

			reader.Settings.TextQualifier = TextQualifier;
			reader.Settings.TrimWhitespace = TrimWhitespace;
			reader.Settings.UseTextQualifier = UseTextQualifier;
		}

		/// <summary>
		/// Gets the user control that will provide the UI for this generator
		/// </summary>
		/// <value>The user control.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UserControl UserControl
		{
			get
			{
				// The control is created lazily and cached. Assigning any value, even a new
				// control, only drops the cache, so the next get builds a fresh control bound to
				// this generator.
				if (m_UI == null)
				{
					m_UI = new CSVGeneratorControl(this);
				}

				return m_UI;
			}
			set
			{
				m_UI = null;
			}
		}

		/// <summary>
		/// Gets or sets the I generator simple UI.
		/// </summary>
		/// <value>The I generator simple UI.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGeneratorSimpleUI IGeneratorSimpleUI
		{
			get
			{
				// This returns null when the control does not implement IGeneratorSimpleUI.
				return UserControl as IGeneratorSimpleUI;
			}
			set
			{
				m_UI = null;
			}
		}
	}
}
