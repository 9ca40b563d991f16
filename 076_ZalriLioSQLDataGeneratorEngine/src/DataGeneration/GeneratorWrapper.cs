/*
 * Adapts a value source for per-row reads. The source is a single-column generator, a table
 * generator whose records map onto several destination columns, or, for not-available or
 * server-assigned columns, nothing at all. Callers call Start to create a fresh enumerator,
 * MoveNext to advance past any rows requested at Start, and the indexer to read the current value
 * for a destination column. Enumerating the wrapper itself yields the destination column indices
 * it fills. Dispose releases whichever enumerator is live.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.ForeignKeys;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration
{
    internal class GeneratorWrapper : IEnumerable<int>, IDisposable
    {
        /// <summary>
        /// The destination and source arrays are parallel: position i maps record field
        /// m_SourceColumns[i] to destination column m_DestColumns[i]. Single-generator and
        /// placeholder wrappers get an empty source array.
        /// </summary>
        private readonly int[] m_DestColumns;
        private readonly IGenerator m_Generator;
        private readonly int[] m_SourceColumns;
        private readonly ITableGenerator m_TableGenerator;
        [SuppressMessage("Microsoft.Design", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_TableEnumerator", Justification = "Disposed in GeneratorWrapper.Dispose()")]
        private IEnumerator m_Enumerator;
        /// <summary>
        /// Rows to discard before the first value; set by Start and consumed by the next MoveNext.
        /// </summary>
        private long m_SkipRows;
        [SuppressMessage("Microsoft.Design", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_TableEnumerator", Justification = "Disposed in GeneratorWrapper.Dispose()")]
        private IEnumerator<IDataRecord> m_TableEnumerator;

        public GeneratorWrapper(IGenerator generator, int column)
        {
            GeneratorWrapperType = GeneratorWrapperType.Generated;
            m_Generator = generator;
            m_SourceColumns = new int[0];
            m_DestColumns = new[] { column };
        }

        public GeneratorWrapper(ITableGenerator tableGenerator, int[] sourceColumns, int[] destColumns)
        {
            GeneratorWrapperType = GeneratorWrapperType.Generated;
            m_TableGenerator = tableGenerator;
            m_SourceColumns = sourceColumns;
            m_DestColumns = destColumns;
        }

        /// <summary>
        /// Only NotAvailable and ServerAssigned may be built without a generator; any other type
        /// throws.
        /// </summary>
        public GeneratorWrapper(GeneratorWrapperType generatorWrapperType, int column)
        {
            if (generatorWrapperType != GeneratorWrapperType.NotAvailable && generatorWrapperType != GeneratorWrapperType.ServerAssigned)
                throw new ArgumentException(string.Format(ExceptionErrorMessages.GeneratorNeededForThisGeneratorWrapperType, generatorWrapperType));

            GeneratorWrapperType = generatorWrapperType;
            m_SourceColumns = new int[0];
            m_DestColumns = new[] { column };
        }

        public GeneratorWrapperType GeneratorWrapperType { get; private set; }

        /// <summary>
        /// True only when whichever generator is present implements IUniqueableGenerator and
        /// reports Unique; a placeholder with no generator is never unique.
        /// </summary>
        public bool IsUnique
        {
            get
            {
                IUniqueableGenerator uniqueGenerator = null;

                if (m_Generator != null)
                {
                    uniqueGenerator = m_Generator as IUniqueableGenerator;
                }
                else if (m_TableGenerator != null)
                {
                    uniqueGenerator = m_TableGenerator as IUniqueableGenerator;
                }

                return uniqueGenerator != null && uniqueGenerator.Unique;
            }
        }

        /// <summary>
        /// Restartable unless the wrapped generator implements IDoNotRestartGenerator, so a
        /// placeholder with no generator counts as restartable.
        /// </summary>
        public bool CanRestart
        {
            get
            {
                IDoNotRestartGenerator doNotRestartGenerator = null;

                if (m_Generator != null)
                {
                    doNotRestartGenerator = m_Generator as IDoNotRestartGenerator;
                }
                else if (m_TableGenerator != null)
                {
                    doNotRestartGenerator = m_TableGenerator as IDoNotRestartGenerator;
                }

                return doNotRestartGenerator == null;
            }
        }

        internal bool IsUserIgnoredColumn
        {
            get
            {
                return m_Generator is IUserIgnoredGenerator;
            }
        }

        /// <summary>
        /// A single generator of FK style is also skipped by Start, so it never gets an enumerator
        /// and the indexer returns DBNull for it.
        /// </summary>
        internal bool IsFKGenerator
        {
            get
            {
                return m_Generator is IGeneratorFKStyle || m_TableGenerator is ComplexForeignKeyGenerator ||
                       m_TableGenerator is SimpleLocalForeignKeyGenerator;
            }
        }

        /// <summary>
        /// A single generator ignores col and returns its current value. A table generator finds
        /// col's position in the destination array and reads that position of the source array from
        /// the current record: with dest {4, 7} and source {0, 2}, this[7] returns Current[2]. With
        /// no enumerator it returns DBNull.
        /// </summary>
        public object this[int col]
        {
            get
            {
                if (m_Enumerator != null)
                {
                    return m_Enumerator.Current;
                }

                if (m_TableEnumerator != null)
                {
                    for (int i = 0; i < m_DestColumns.Length; i++)
                    {
                        if (m_DestColumns[i] == col)
                        {
                            return m_TableEnumerator.Current[m_SourceColumns[i]];
                        }
                    }

                    throw new ArgumentException(string.Format(ExceptionErrorMessages.CouldNotFindColumnMapping, col));
                }

                return DBNull.Value;
            }
        }

        public void Dispose()
        {
            if (m_Enumerator is IDisposable)
                (m_Enumerator as IDisposable).Dispose();

            if (null != m_TableEnumerator)
                m_TableEnumerator.Dispose();
        }

        public IEnumerator<int> GetEnumerator()
        {
            return ((IEnumerable<int>) m_DestColumns).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Replaces any live enumerator with a new one for the given session, disposing the old one
        /// first, so calling Start again begins a new pass.
        /// </summary>
        public void Start(GenerationSession generationSession, long skipRows)
        {
            m_SkipRows = skipRows;

            if (m_Generator != null && !IsFKGenerator)
            {
                // Dispose previous enumerator
                if (m_Enumerator is IDisposable)
                    (m_Enumerator as IDisposable).Dispose();

                m_Enumerator = m_Generator.GetEnumerator(generationSession);
            }
            else if (m_TableGenerator != null)
            {
                if (null != m_TableEnumerator)
                    m_TableEnumerator.Dispose();

                m_TableEnumerator = m_TableGenerator.GetEnumerator(generationSession);
            }
        }

        public bool MoveNext()
        {
            //NB for skipping rows we just iterate through the enumerator
            for (long i = 0; i <= m_SkipRows; i++)
            {
                if (m_Enumerator != null)
                {
                    if (!m_Enumerator.MoveNext())
                    {
                        return false;
                    }
                }
                else if (m_TableEnumerator != null)
                {
                    if (!m_TableEnumerator.MoveNext())
                    {
                        return false;
                    }
                }
            }

            m_SkipRows = 0;

            return true;
        }
    }
}
