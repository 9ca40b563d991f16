/*
 * Produces generated table rows through the data-reader interface of its base: each Read builds
 * one row by running per-column generators, which may read other columns of the same row through
 * GetValue. Columns are generated lazily, in whatever order those reads demand, and a per-cell
 * state (NotCalculated, Calculating, Valid and others) detects cycles and records why a cell has
 * no value. While a generator runs, each GetValue it makes is recorded in a column dependency
 * matrix. Start(column, existingData) later uses that matrix to regenerate only the columns
 * affected by one column and copy the rest from earlier data. Start must be called before Read,
 * and each finished row is then handed to the restart managers built for unique indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Row;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Text;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.DataConversion;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.SparseColumns;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration {
	internal class CurrentRow : DataReaderBase {
		/// <summary>
		/// Value of the field's BaseSqlType, compared as an int, that sends a generated string or
		/// SqlString through DoClrConversion and unwraps SqlBinary and SqlBytes values.
		/// </summary>
		private const int UserDefinedSqlType = -2;

		/// <summary>
		/// The arrays m_CellErrorReasons, m_CellStates, m_Values and m_GenerateValue are indexed by
		/// the column's position in SDGFields and sized once in the constructor.
		/// </summary>
		protected readonly CellErrorReason[] m_CellErrorReasons;

		protected readonly CellState[] m_CellStates;

		protected readonly ConnectionProperties m_ConnectionProperties;

		/// <summary>
		/// m_Dependencies[a, b] is true when column a depends on column b. This holds for columns
		/// that share a wrapper, for columns in the same multi-wrapper unique-index restart, and
		/// when b was read through GetValue while a's generator was running. Entries are only ever
		/// set, never cleared, so they accumulate across Start calls and rows.
		/// </summary>
		protected readonly bool[,] m_Dependencies;

		/// <summary>
		/// True for columns produced on each Read; false columns are copied from
		/// m_ExistingGeneratedData, which must therefore be set whenever any entry is false.
		/// </summary>
		protected readonly bool[] m_GenerateValue;

		protected readonly SDGTable m_SDGTable;

		protected readonly object[] m_Values;

		protected IExistingGeneratedData m_ExistingGeneratedData;

		/// <summary>
		/// Wrappers currently inside MoveNext, innermost on top; GetValue uses the top entry to
		/// attribute reads to the columns being generated.
		/// </summary>
		private readonly Stack<GeneratorWrapper> m_DependencyStack = new Stack<GeneratorWrapper>();

		private GenerationSession m_GenerationSession;

		/// <summary>
		/// One entry per column; a wrapper shared by several columns, such as a foreign key
		/// generator, appears at each of their indexes.
		/// </summary>
		protected GeneratorWrapper[] m_GeneratorWrappers;

		protected IDataRecord m_MappedData;

		protected List<RestartManager> m_RestartManagers;

		protected long m_RowsGenerated;

		public bool LogExceptions { get; set; } = true;

		public CurrentRow(SDGTable sdgTable, ConnectionProperties connectionProperties) {
			m_SDGTable = sdgTable;
			m_ConnectionProperties = connectionProperties;
			m_GeneratorWrappers = new GeneratorWrapper[m_SDGTable.SDGFields.Count];
			m_Values = new object[sdgTable.SDGFields.Count];
			m_CellStates = new CellState[sdgTable.SDGFields.Count];
			m_CellErrorReasons = new CellErrorReason[sdgTable.SDGFields.Count];
			m_GenerateValue = new bool[sdgTable.SDGFields.Count];
			m_Dependencies = new bool[sdgTable.SDGFields.Count,sdgTable.SDGFields.Count];
		}

		public bool IsPreview { get; set; }

		public long RowsGenerated {
			get { return m_RowsGenerated; }
		}

		public IDataRecord MappedData {
			get { return m_MappedData; }
			set { m_MappedData = value; }
		}

		public override int FieldCount {
			get { return m_Values.Length; }
		}

		public CellState GetCellState(int i) {
			return m_CellStates[i];
		}

		public CellErrorReason GetCellErrorReason(int i) {
			return m_CellErrorReasons[i];
		}

		/// <summary>
		/// Full generation: clears logged errors, marks every column for generation, rebuilds the
		/// wrappers and starts each distinct wrapper at row 0.
		/// </summary>
		public void Start() {
			m_RowsGenerated = 0;
			foreach (SDGField sdgField in m_SDGTable.SDGFields) {
				if (LogExceptions) {
					sdgField.GenerationException = null;
				}
			}
			for (var i = 0; i < m_GenerateValue.Length; i++) {
				m_GenerateValue[i] = true;
			}
			CreateGeneratorWrappers();
			// Each column is marked as depending on every column its wrapper lists, since they all
			// come from one generator step.
			for (var i = 0; i < m_GeneratorWrappers.Length; i++) {
				foreach (var j in m_GeneratorWrappers[i]) {
					m_Dependencies[i, j] = true;
				}
			}
			StartNewGenerationSession();
			foreach (var gw in UniqueGeneratorWrappers()) {
				StartGenerator(gw, 0);
			}

		}

		/// <summary>
		/// Partial regeneration, relying on dependencies collected by an earlier Start and Read
		/// calls. Example: if column 2's generator read column 1 and column 1's read column 0,
		/// Start(0, ...) regenerates columns 0, 1 and 2. Start(2, ...) regenerates only 2 (when its
		/// wrapper lists it) and copies 0 and 1 from existingData.
		/// </summary>
		public void Start(int column, IExistingGeneratedData existingData) {
			m_RowsGenerated = 0;
			m_ExistingGeneratedData = existingData;
			// Disposes the wrappers selected by the previous m_GenerateValue before
			// CreateGeneratorWrappers clears the array and loses them.
			foreach (var gw in UniqueGeneratorWrappers()) {
				gw.Dispose();
			}
			CreateGeneratorWrappers();
			StartNewGenerationSession();
			// Runs after CreateGeneratorWrappers so that the unique-index restart dependencies it
			// adds are included.
			FindDependencies(column);
			for (var i = 0; i < m_SDGTable.SDGFields.Count; i++) {
				SDGField sdgField = m_SDGTable.SDGFields[i];
				// Only regenerated columns lose their logged exception; copied columns keep
				// theirs.
				if (m_GenerateValue[i] && LogExceptions) {
					sdgField.GenerationException = null;
				}
			}
			foreach (var gw in UniqueGeneratorWrappers()) {
				StartGenerator(gw, 0);
			}
		}

		/// <summary>
		/// Restarts generatorWrappers[i] skipRows[i] rows in (the two lists must be parallel), then
		/// regenerates their columns for the current row. StartGenerator resets those cells to
		/// NotCalculated, which is what lets GenerateColumn run again.
		/// </summary>
		public void RestartColumn(List<GeneratorWrapper> generatorWrappers, long[] skipRows) {
			for (var i = 0; i < generatorWrappers.Count; i++) {
				StartGenerator(generatorWrappers[i], skipRows[i]);
			}
			foreach (var gw in generatorWrappers) {
				foreach (var i in gw) {
					GenerateColumn(i);
				}
			}
		}

		/// <summary>
		/// Single-wrapper form: restarts from row 0 and regenerates its columns in the current row.
		/// </summary>
		public void RestartColumn(GeneratorWrapper generatorWrapper) {
			StartGenerator(generatorWrapper, 0);
			foreach (var i in generatorWrapper) {
				GenerateColumn(i);
			}
		}

		public override bool Read() {
			// all columns not being generated still need their default value copied across
			for (var i = 0; i < m_GeneratorWrappers.Length; i++) {
				if (m_GenerateValue[i]) {
					m_Values[i] = DBNull.Value;
					m_CellErrorReasons[i] = CellErrorReason.NoError;
					m_CellStates[i] = CellState.NotCalculated;
				}
				else {
					m_Values[i] = m_ExistingGeneratedData.GetValue(i);
					m_CellErrorReasons[i] = m_ExistingGeneratedData.GetCellErrorReason(i);
					m_CellStates[i] = m_ExistingGeneratedData.GetCellState(i);
				}
			}

			// Columns are visited in index order, but GenerateColumn skips cells already computed,
			// so columns pulled in earlier through GetValue are not generated twice.
			for (var i = 0; i < m_GeneratorWrappers.Length; i++) {
				GenerateColumn(i);
			}
			// Restart managers see the complete row, after every column has been attempted.
			foreach (RestartManager rm in m_RestartManagers) {
				rm.DoRestart(this);
			}
			m_RowsGenerated++;
			// Never reports end of data, so the caller must bound how many rows it reads.
			return true;
		}

		/// <summary>
		/// Serves both consumers and generators reading another column during MoveNext. In the
		/// latter case the read is recorded against every column of the generating wrapper, and an
		/// uncomputed cell is generated on demand, recursively.
		/// </summary>
		public override object GetValue(int i) {
			if (m_DependencyStack.Count > 0) {
				foreach (var j in m_DependencyStack.Peek()) {
					m_Dependencies[j, i] = true;
				}
			}
			if (m_CellStates[i] == CellState.NotCalculated) {
				GenerateColumn(i);
			}
			switch (m_CellStates[i]) {
				case CellState.NotCalculated:
					throw new GenerationException(string.Format(ExceptionErrorMessages.ErrorGeneratingData,
						m_SDGTable.SDGFields[i]));
				case CellState.ServerAssigned:
					throw new GenerationException(string.Format(
						ExceptionErrorMessages.CanNotAccessServerAssignedColumn, m_SDGTable.SDGFields[i]));
				// A cell still in Calculating means generation looped back to it. Example: if A's
				// generator reads B and B's reads A, then when B asks for A both are Calculating,
				// and the message lists "A, B" in column order.
				case CellState.Calculating:
					var cycle = string.Empty;
					for (var n = 0; n < m_CellStates.Length; n++) {
						if(m_CellStates[n] == CellState.Calculating) {
							if(cycle.Length == 0) {
								cycle += m_SDGTable.SDGFields[n].Name;
							}
							else {
								cycle += ", " + m_SDGTable.SDGFields[n].Name;
							}
						}
					}
					throw new GenerationCycleException(string.Format(ExceptionErrorMessages.CircularDependencyDetected, cycle));
				// Exception cells still return their stored value, which is DBNull or, after a
				// failed CLR conversion, the unconverted string.
				case CellState.Valid:
				case CellState.Exception:
					return m_Values[i];
				case CellState.NotAvailable:
					throw new NotAvailableException(ExceptionErrorMessages.ColumnNotAvailableInPreview, m_SDGTable.SDGFields[i].Name);
				case CellState.Exhausted:
					throw new DataExhaustedException(m_SDGTable.SDGFields[i].Name);
				default:
					throw new GenerationException(string.Format(ExceptionErrorMessages.ErrorGeneratingData,
						m_SDGTable.SDGFields[i]));
			}
		}

		/// <summary>
		/// Returns the distinct wrappers of the columns marked for generation, in first-column
		/// order, so a wrapper shared by several columns is started or disposed once. Duplicates
		/// are found by List.Contains, a linear scan per column.
		/// </summary>
		public IEnumerable<GeneratorWrapper> UniqueGeneratorWrappers() {
			var generatorWrapperses = new List<GeneratorWrapper>();
			for (var i = 0; i < m_GenerateValue.Length; i++) {
				if (m_GenerateValue[i]) {
					var gw = m_GeneratorWrappers[i];
					if (!generatorWrapperses.Contains(gw)) {
						generatorWrapperses.Add(gw);
					}
				}
			}
			return generatorWrapperses;
		}

		public override string GetName(int i) {
			return m_SDGTable.SDGFields[i].Name;
		}

		/// <summary>
		/// Only the wrappers of columns currently marked for generation are disposed.
		/// </summary>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			if (disposing) {
				foreach (var gw in UniqueGeneratorWrappers()) {
					gw.Dispose();
				}
			}
		}

		/// <summary>
		/// Static, so loaded assemblies are shared by every instance, keyed by fully qualified
		/// assembly name; each assembly is loaded from the contents of its first file.
		/// </summary>
		private static readonly Dictionary<string, System.Reflection.Assembly> s_Assemblies = new Dictionary<string, System.Reflection.Assembly>();

		///<summary>
		///Attempts to generate a value for the supplied field, using the reflected parse method to perform the conversion.
		///</summary>
		private static object DoClrConversion(object value, SDGField field, out CellErrorReason cellErrorReason) {
			// The LoadedAllAssemblies flag is set only after every assembly is processed, so a
			// load failure leaves it false and the loop runs again on the next call.
			if (!field.SDGTable.SDGProject.LoadedAllAssemblies) {
				// Cache all the clr types in memory so we only use one assembly per algorithm.
				foreach (ClrAssembly assembly in field.SDGTable.SDGProject.Database.Assemblies) {
					try {
						System.Reflection.Assembly asm;
						s_Assemblies.TryGetValue(assembly.FullyQualifiedName, out asm);
						if (asm == null) {
							var clrFile = assembly.Files.FirstOrDefault();
							if (clrFile != null) {
								var realasm = System.Reflection.Assembly.Load(clrFile.Contents);
								s_Assemblies[assembly.FullyQualifiedName] = realasm;
							}
						}
					} catch (Exception e) {
						throw new GenerationException(string.Format(ExceptionErrorMessages.FailedLoadAssembly, assembly.FullyQualifiedName, field.Field.TypeName), e);
					}
				}
				field.SDGTable.SDGProject.LoadedAllAssemblies = true;
			}
			// Resolved once per field and stored on the field, so later rows skip this search. The
			// three built-in type names are matched case-insensitively; other types must match a
			// user-defined type's AssemblyClass exactly.
			if (field.ClrParseMethodInfo == null) {
				if(field.SDGTable.SDGProject.BuiltInCLRTypeUtils != null && field.Field.TypeName.ToLower() == "hierarchyid") {
					field.ClrType = field.SDGTable.SDGProject.BuiltInCLRTypeUtils.SqlHierarchyIdType;
					field.ClrParseMethodInfo = field.SDGTable.SDGProject.BuiltInCLRTypeUtils.SqlHierarchyIdParseMethodInfo;
					field.FastParseInvoker = field.SDGTable.SDGProject.BuiltInCLRTypeUtils.SqlHierarchyIdFastParseInvoker;
				}
				else if ( field.SDGTable.SDGProject.BuiltInCLRTypeUtils != null && field.Field.TypeName.ToLower() == "geography") {
					field.ClrType = field.SDGTable.SDGProject.BuiltInCLRTypeUtils.SqlGeographyType;
					field.ClrParseMethodInfo = field.SDGTable.SDGProject.BuiltInCLRTypeUtils.SqlGeographyParseMethodInfo;
					field.FastParseInvoker = field.SDGTable.SDGProject.BuiltInCLRTypeUtils.SqlGeographyFastParseInvoker;
				}
				else if ( field.SDGTable.SDGProject.BuiltInCLRTypeUtils != null && field.Field.TypeName.ToLower() == "geometry") {
					field.ClrType = field.SDGTable.SDGProject.BuiltInCLRTypeUtils.SqlGeometoryType;
					field.ClrParseMethodInfo = field.SDGTable.SDGProject.BuiltInCLRTypeUtils.SqlGeometoryParseMethodInfo;
					field.FastParseInvoker = field.SDGTable.SDGProject.BuiltInCLRTypeUtils.SqlGeometryFastParseInvoker;
				}
				else {
					foreach (UserDefinedType udt in field.SDGTable.SDGProject.Database.UserDefinedTypes) {
						if (udt.AssemblyClass == field.Field.TypeName) {
							try {
								// A missing cache entry or an unresolved type throws here and is
								// rethrown as a GenerationException naming the type.
								field.ClrType = s_Assemblies[udt.Assembly.FullyQualifiedName].GetType(field.Field.TypeName);
								field.ClrParseMethodInfo = field.ClrType.GetMethod("Parse", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
								field.FastParseInvoker = new FastParseInvoker(field.ClrParseMethodInfo);
								break;
							} catch (Exception e) {
								throw new GenerationException(string.Format(
									ExceptionErrorMessages.FailedToGetClrType,
									field.Field.TypeName), e);
							}
						}
					}
				}
			}
			// The only caller passes a string or SqlString, so the cast below holds.
			if (field.ClrParseMethodInfo != null) {
				System.Data.SqlTypes.SqlString stringValue;
				if (value is string) {
					stringValue = new System.Data.SqlTypes.SqlString((string)value);
				}
				else {
					stringValue = (System.Data.SqlTypes.SqlString)value;
				}
				try {
					// Cannot use "Invoke" because of issues that occur when using a shared assembly.
					var parsedValue = field.FastParseInvoker.Parse(stringValue);
					// Only an exact type match counts. A parse returning any other type yields
					// CellIsWrongType and the original SqlString, not an error.
					if (parsedValue.GetType() == field.ClrType) {
						cellErrorReason = CellErrorReason.NoError;
						return parsedValue;
					}
					cellErrorReason = CellErrorReason.CellIsWrongType;
					return stringValue;
				} catch (DllNotFoundException e) {
					if(field.Field.TypeName.ToLower() == "hierarchyid" || field.Field.TypeName.ToLower() == "geography" || field.Field.TypeName.ToLower() == "geometry") {
						throw new GenerationException("You must install the SQL Server System CLR Types from the SQL Server 2008 Feature Pack to use this feature.", e);
					}
					else {
						throw new GenerationException(string.Format("Error creating CLR type. Error: {0}", e.Message), e);
					}
				} catch (Exception e) {
					throw new GenerationException(string.Format("Could not convert the string '{0}' into a CLR type. Error: {1}", value, e.Message), e);
				}
			}
			// Reached when no built-in or user-defined type matched the column's type name.
			throw new GenerationException(string.Format(ExceptionErrorMessages.FailedToGetClrType, field.Field.TypeName));
		}

		/// <summary>
		/// Create a generator wrapper which tells us whether each column
		/// is required, what its generator is and which fields share a
		/// generator. Also find sets of columns affected by a uniqueness
		/// restart.
		/// </summary>
		private void CreateGeneratorWrappers() {
			var numberOfColumns = m_SDGTable.SDGFields.Count;
			// Cleared first so that no wrapper from a previous Start survives for a column.
			Array.Clear(m_GeneratorWrappers, 0, m_GeneratorWrappers.Length);
			for (var i = 0; i < numberOfColumns; i++) {
				var field = m_SDGTable.SDGFields[i];
				switch (field.SDGFieldType) {
					case SDGFieldType.Generated:
						m_GeneratorWrappers[i] = new GeneratorWrapper(field.Generator, i);
						break;
					case SDGFieldType.Default:
						// Identity and column-set columns need connection properties; without them
						// they become NotAvailable.
						if (field.Field.Identity) {
							if (m_ConnectionProperties == null) {
								m_GeneratorWrappers[i] = new GeneratorWrapper(GeneratorWrapperType.NotAvailable, i);
							}
							else {
								var generator = new IdentityGenerator(m_SDGTable, field);
								m_GeneratorWrappers[i] = new GeneratorWrapper(generator, i);
							}
						}
						else {
							if (field.Field.ColumnSet  ) {
								if (m_ConnectionProperties == null) {
									m_GeneratorWrappers[i] = new GeneratorWrapper(GeneratorWrapperType.NotAvailable, i);
								}
								else {
									var generator = new ColumnSetGenerator(m_SDGTable);
									m_GeneratorWrappers[i] = new GeneratorWrapper(generator, i);
								}

							}
							else {
								// Other default columns are left for the server to fill; reading
								// them through GetValue throws.
								m_GeneratorWrappers[i] = new GeneratorWrapper(GeneratorWrapperType.ServerAssigned, i);
							}
						}
						break;
					case SDGFieldType.ForeignKey:
						if (m_ConnectionProperties == null) {
							m_GeneratorWrappers[i] = new GeneratorWrapper(GeneratorWrapperType.NotAvailable, i);
						}
						else {
							// Even if there's a generator for this column (other than an internal one)
							// it gets overridden with an FK generator, because it takes precedence.
							if (m_GeneratorWrappers[i] != null) {
								break;
							}
							m_GeneratorWrappers[i] = new GeneratorWrapper(field.Generator, i);
						}
						break;
					case SDGFieldType.NoGeneratorFound:
						m_GeneratorWrappers[i] = new GeneratorWrapper(GeneratorWrapperType.NotAvailable, i);
						break;
				}
			}
			// Foreign keys whose local columns are generated internally get one shared table
			// generator. Example: FK fields (a, b, c), with a and c internal at table indexes 4
			// and 7, give generatorColumns [0, 2] and tableColumns [4, 7]. Columns 4 and 7 then
			// point at the same wrapper, replacing what the switch above assigned.
			if (m_ConnectionProperties != null) {
				foreach (var fk in m_SDGTable.ForeignKeyProperties) {
					// Count the number of internally generated FK columns to establish the size of our arrays.
					var j = 0;
					foreach (var s in fk.Fields) {
						SDGField f = m_SDGTable.SDGFields[s];
						// We need to independently check if these are null as we did a preview 
						// the tables may be out of sync
						if (f != null && f.IsInternalFKGenerator) {
							// This is an internally generated FK column
							j++;
						}
					}
					if (j > 0) {
						ITableGenerator fkGenerator;
						if (fk.ForeignKeyGroup.SimpleLocalReference) {
							fkGenerator = new SimpleLocalForeignKeyGenerator(m_SDGTable, fk);
						}
						else {
							fkGenerator = new ComplexForeignKeyGenerator(m_SDGTable, fk);
						}
						var generatorColumns = new int[j];
						var tableColumns = new int[j];
						var n = 0;
						for (var k = 0; k < fk.Fields.Count; k++) {
							var i = m_SDGTable.SDGFields.GetFieldIndex(fk.Fields[k]);
							if (m_SDGTable.SDGFields[i].IsInternalFKGenerator) {
								generatorColumns[n] = k;
								tableColumns[n] = i;
								n++;
							}
						}
						var generatorWrapper = new GeneratorWrapper(fkGenerator, generatorColumns, tableColumns);
						foreach (var i in tableColumns) {
							m_GeneratorWrappers[i] = generatorWrapper;
						}
					}
				}
			}
			// restart generators for unique indices
			m_RestartManagers = new List<RestartManager>();
			foreach (var index in m_SDGTable.Table.Indexes) {
				if (DalbeBexIndexHelper.IsUnique(index)) {
					var rm = new RestartManager(m_SDGTable, index, m_GeneratorWrappers, m_SDGTable.Table.Indexes);
					// A restart is kept only when the unique index spans more than one wrapper.
					if (rm.GeneratorWrappers.Count > 1) {
						m_RestartManagers.Add(rm);
					}
				}
			}
			// Every column of every wrapper in a restart set is marked as dependent on all the
			// others, so regenerating one of the index's columns regenerates the rest.
			foreach (var rm in m_RestartManagers) {
				foreach (var gw1 in rm.GeneratorWrappers) {
					foreach (var index1 in gw1) {
						foreach (GeneratorWrapper gw in rm.GeneratorWrappers) {
							foreach (var index in gw) {
								m_Dependencies[index1, index] = true;
							} 
						}
					}
				}
			}
		}

		/// <summary>
		/// Start the specified generator, skipping the supplied number of rows.
		/// </summary>
		private void StartGenerator(GeneratorWrapper generatorWrapper, long skipRows) {
			try {
				generatorWrapper.Start(m_GenerationSession, skipRows);
				// Resetting to NotCalculated is what makes GenerateColumn run for these columns
				// again.
				foreach (var i in generatorWrapper) {
					m_Values[i] = DBNull.Value;
					m_CellErrorReasons[i] = CellErrorReason.NoError;
					m_CellStates[i] = CellState.NotCalculated;
				}
			}
			catch (Exception e) {
				// set the fields to have an error
				foreach (var i in generatorWrapper) {
					if (LogExceptions) {
						m_SDGTable.SDGFields[i].GenerationException = e;
					}
					m_Values[i] = DBNull.Value;
					m_CellErrorReasons[i] = CellErrorReason.NoError;
					// The Exception state keeps GenerateColumn from calling a generator that
					// failed to start; GetValue then returns DBNull for these cells.
					m_CellStates[i] = CellState.Exception;
				}
			}
		}

		private void StartNewGenerationSession() {
			// The session receives this reader and the current MappedData, so MappedData must be
			// set before Start to be passed in.
			m_GenerationSession = new GenerationSession(m_ConnectionProperties, this, m_MappedData);
		}

		/// <summary>
		/// Convert the cell dependencies for individual cells into
		/// dependencies for the column. This is all cells that affect
		/// any cell in the target column.
		/// </summary>
		private void FindDependencies(int column) {
			// Seeds the set with the columns that directly depend on column, including column
			// itself when its own entry is set. It then repeatedly adds any column depending on a
			// marked one until a pass changes nothing.
			for (var i = 0; i < m_Dependencies.GetLength(1); i++) {
				m_GenerateValue[i] = m_Dependencies[i, column];
			}
			var changed = true;
			while (changed) {
				changed = false;
				for (var col = 0; col < m_GenerateValue.Length; col++) {
					if (m_GenerateValue[col]) {
						for (var depcol = 0; depcol < m_Dependencies.GetLength(1); depcol++) {
							if (!m_GenerateValue[depcol] && m_Dependencies[depcol, col]) {
								changed = true;
								m_GenerateValue[depcol] = true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Given the column index for the supplied table column, perform generation of the corresponding column value. This should only be called once per row, and must be called before attempting to
		/// read the cell value.
		/// </summary>
		private void GenerateColumn(int i) {
			// If column has already been calculated, do nothing
			if (m_CellStates[i] != CellState.NotCalculated) {
				return;
			}
			var gw = m_GeneratorWrappers[i];
			// Wrapper types not listed here leave the cell NotCalculated, which GetValue reports
			// as a generation error.
			switch (gw.GeneratorWrapperType) {
				case GeneratorWrapperType.Generated:
					GenerateColumnGenerated(gw);
					break;
				case GeneratorWrapperType.ServerAssigned:
					GenerateColumnOther(gw, CellState.ServerAssigned);
					break;
				case GeneratorWrapperType.NotAvailable:
					GenerateColumnOther(gw, CellState.NotAvailable);
					break;
			}
		}

		/// <summary>
		/// Mark the cells of a column whose value is not generated here,
		/// for example one assigned by the server, with the supplied state
		/// and commit it to all columns supplied, which generally will only
		/// include one column.
		/// </summary>
		private void GenerateColumnOther(GeneratorWrapper gw, CellState cellState) {
			foreach (var i in gw) {
				m_Values[i] = DBNull.Value;
				m_CellErrorReasons[i] = CellErrorReason.NoError;
				m_CellStates[i] = cellState;
			}
		}

		/// <summary>
		/// Generate the value from a set of columns which is going to be
		/// generated, and commit the result to all columns in those
		/// columns.
		/// </summary>
		private void GenerateColumnGenerated(GeneratorWrapper gw) {
			var continueGenerating = true;
			foreach (var i in gw) {
				// Marking these columns as in progress makes a reentrant GetValue on them report a
				// cycle.
				m_CellStates[i] = CellState.Calculating;
			}
			// Default state when generation stops; the catch blocks below replace it for
			// unavailable data and errors.
			var otherExceptionCellState = CellState.Exhausted;
			// While the wrapper is on the stack, every GetValue made by its generator is recorded
			// as a dependency of its columns.
			m_DependencyStack.Push(gw);
			try {
				// Foreign keys in preview and user-ignored columns skip MoveNext and are treated
				// as generated.
				if (GettingForeignKeyForPreviewTable(gw.IsFKGenerator) || gw.IsUserIgnoredColumn) {
					continueGenerating = true;
				}
				else {
					continueGenerating = gw.MoveNext();
				}
			} catch (DataExhaustedException) {
				continueGenerating = false;
			} catch (NotAvailableException) {
				continueGenerating = false;
				otherExceptionCellState = CellState.NotAvailable;
			} catch (GenerationCycleException e) {
				// A cycle aborts every column still in Calculating, so the exception is logged on
				// the whole chain, not only on this wrapper.
				if (LogExceptions) {
					for (var i = 0; i < m_CellStates.Length; i++) {
						if (m_CellStates[i] == CellState.Calculating && LogExceptions) {
							m_SDGTable.SDGFields[i].GenerationException = e;
						}
					}
				}
				continueGenerating = false;
				otherExceptionCellState = CellState.Exception;
			} catch (Exception e) {
				if (LogExceptions) {
					foreach (var i in gw) {
						m_SDGTable.SDGFields[i].GenerationException = e;
					}
				}
				continueGenerating = false;
				otherExceptionCellState = CellState.Exception;
			}
			// Not in a finally, but every exception from the try is caught above, so the stack
			// stays balanced.
			m_DependencyStack.Pop();
			foreach (var i in gw) {
				// check the supplied data
				if (!continueGenerating) {
					// something happened which meant we stopped generating
					m_Values[i] = DBNull.Value;
					m_CellStates[i] = otherExceptionCellState;
				}
				else {
					object o = null;
					try {
						// For preview foreign keys the value stays null and is not read from the
						// generator.
						if (!GettingForeignKeyForPreviewTable(gw.IsFKGenerator)) {
							o = gw[i];
						}
					} catch (Exception e) {
						if (LogExceptions) {
							m_SDGTable.SDGFields[i].GenerationException = e;
						}
						m_Values[i] = DBNull.Value;
						m_CellErrorReasons[i] = CellErrorReason.NoError;
						m_CellStates[i] = CellState.Exception;
						continue;
					}

					// CLR TIME (simply try to convert any string we get into our CLR type!)

					if ((int)m_SDGTable.SDGFields[i].BaseSqlType == UserDefinedSqlType) {
						if (o is string || o is System.Data.SqlTypes.SqlString) {
							try {
								o = DoClrConversion(o, m_SDGTable.SDGFields[i], out m_CellErrorReasons[i]);
							} catch (Exception e) {
								if (LogExceptions) {
									m_SDGTable.SDGFields[i].GenerationException = e;
								}

								m_CellErrorReasons[i] = CellErrorReason.CellIsWrongType;
								m_Values[i] = o;
								m_CellStates[i] = CellState.Exception;
								// Moves on to the wrapper's remaining columns.
								continue;
							}
						}
						else if (o is System.Data.SqlTypes.SqlBinary) {
							// Binary wrappers are unwrapped to byte arrays, or to DBNull when
							// null.
							if (((System.Data.SqlTypes.SqlBinary)o).IsNull) {
								o = DBNull.Value;
							}
							else {
								o = ((System.Data.SqlTypes.SqlBinary)o).Value;
							}
						}
						else if (o is System.Data.SqlTypes.SqlBytes) {
							if (((System.Data.SqlTypes.SqlBytes)o).IsNull) {
								o = DBNull.Value;
							}
							else {
								o = ((System.Data.SqlTypes.SqlBytes)o).Value;
							}
						}
					}

					// END CLR TIME

					if (m_SDGTable.InvalidRowBehaviour == InvalidRowBehaviour.Truncate) {
						// In Truncate mode every value, including preview FK and ignored ones, is
						// converted. Otherwise those two skip conversion and keep the value
						// already in m_Values, yet are still marked Valid.
						m_Values[i] = DataConversionEngine.ConvertAndTruncateInvalidData(o, m_SDGTable.SDGFields[i],
							out m_CellErrorReasons[i]);
					}
					else if (!GettingForeignKeyForPreviewTable(gw.IsFKGenerator) && !gw.IsUserIgnoredColumn) {
						m_Values[i] = DataConversionEngine.ConvertAndValidateData(o, m_SDGTable.SDGFields[i], out m_CellErrorReasons[i]);
					}
					m_CellStates[i] = CellState.Valid;
				}
			}
		}
		/// <summary>
		/// True only for foreign-key wrappers while previewing.
		/// </summary>
		private bool GettingForeignKeyForPreviewTable(bool isFkGenerator) {
			return isFkGenerator && IsPreview;
		}
	}
}
