/*
 * Turns a regular expression into an endless or finite stream of matching strings for a column.
 * The stream can be sequential or random, can be made unique, and can have nulls mixed in.
 * GetEnumerator parses the expression against the current output row, then optionally filters the
 * match for uniqueness and trims it to the column width. It then picks an ordering and finally
 * wraps the result in Nullify. GetMessages re-parses the same expression offline to report parse
 * errors and width warnings, and the UI control is built lazily from this instance.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.ExpressionGenerators.Filter;
using ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp;
using ZalriLio.SQLDataGenerator.ExpressionGenerators.Util;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators
{
    [Generator(typeof(object), "Generic", "RegexpGenerator", "Used for formatted data", DefaultScore = 2)]
    public class RegexpGenerator : IGenerator, IUniqueableGenerator, INullableGenerator, ISeedableGenerator,
        IErrorsAndWarnings, IGeneratorUI, IGeneratorUIStyle
    {
        readonly private GeneratorParameters _generatorParameters;
        private RegularExpressionUI _userControl;

        #region Property backing variables & their defaults
        private string _expression = "[A-Z0-9]*";
        private bool _unique;
        private int _seed;
        private float _nullProportion = 0.01f;
        private bool _nullsAllowed = true;
        private bool _useSequence;
        #endregion

        readonly private int _maxLength;

        /// <summary>
        /// Chains to the width-capping constructor first, then applies column-specific defaults:
        /// UDT columns get placeholder text instead of a pattern, and sparse columns start with
        /// three nulls in four values.
        /// </summary>
        public RegexpGenerator(GeneratorParameters parameters)
            : this(parameters.FieldSize())
        {
            _generatorParameters = parameters;
            var sqlType = parameters.GetSqlType();
            if (sqlType == SqlType.UDT)
            {
                _expression = "Enter your CLR expression";
            }
            if (_generatorParameters.Field.Sparse)
                _nullProportion = 0.75f;
        }

        /// <summary>
        /// Caps the per-string length at 10000, so a field size of 50000 gives _maxLength 10000.
        /// This constructor leaves _generatorParameters unset.
        /// </summary>
        internal RegexpGenerator(int maxLength)
        {
            _maxLength = maxLength;
            const int maxIndividualString = 10000;
            if (_maxLength > maxIndividualString)
            {
                _maxLength = maxIndividualString;
            }

            const string chars = "A-Z0-9";
            _expression = $"[{chars}]*";
        }

        internal RegexpGenerator()
        {
        }

        #region Properties

        public virtual string Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        public bool Unique
        {
            get { return _unique; }
            set { _unique = value; }
        }

        public int Seed
        {
            get { return _seed; }
            set { _seed = value; }
        }

        public bool NullsAllowed
        {
            get { return _nullsAllowed; }
            set { _nullsAllowed = value; }
        }

        public float NullProportion
        {
            get { return _nullProportion; }
            set { _nullProportion = value; }
        }

        public bool UseSequence
        {
            get { return _useSequence; }
            set { _useSequence = value; }
        }

        #endregion

        #region IGenerator Members

        /// <summary>
        /// A ParseError is swallowed here and yields an empty enumerator, so a bad expression
        /// produces no rows; GetMessages is where the error is reported.
        /// </summary>
        public IEnumerator GetEnumerator(GenerationSession session)
        {
            Record match;
            try
            {
                match = Toplevel.Match(_expression, session.OutputRow);
            }
            catch (ParseError)
            {
                return new object[] { }.GetEnumerator();
            }
            //Force match to return unique strings
            if (Unique)
            {
                // The uniqueness filter runs before Fit, so the width constraint applies to the
                // already de-duplicated set.
                match = UniqueChars.UniqueStrings(match, _generatorParameters.IsCaseSensitive());
            }

            //Constrain the generated strings to fit the column size
            match.Fit(_maxLength);

            //Create the string enumeration
            System.Collections.Generic.IEnumerator<string> strings;

            var rand = new Random(_seed);
            if (UseSequence)
            {
                strings = Sequence(match);
            }
            else if (Unique)
            {
                // NonRepeating receives the seed itself rather than the Random built above, which
                // only the random branch uses.
                strings = match.NonRepeating(_seed);
            }
            else
            {
                strings = match.Random(rand);
            }

            //Substitute nulls and return
            if (!NullsAllowed || (NullProportion == 0 && !_unique))
            {
                return strings;
            }
            // The null enumerable is never read because this overload takes the iterator directly.
            // Its Random is seeded with _seed unchanged, unlike Nullify's own IEnumerable path.
            return new Nullify<string>(null, _nullProportion, _seed).GetEnumerator(strings, Unique);
        }

        /// <summary>
        /// Loops over the record forever when not unique; when unique it makes a single pass, so
        /// the stream is finite. Unique is re-read after each pass.
        /// </summary>
        private System.Collections.Generic.IEnumerator<string> Sequence(Record regexp)
        {
            do
            {
                foreach (string value in regexp)
                {
                    yield return value;
                }
            } while (!Unique);
        }

        #endregion

        #region IErrorsAndWarnings Members

        /// <summary>
        /// Matches without an output row to get a worst-case record, and only checks width for
        /// character and text types. For example, a worst-case length of 20 against a field size of
        /// 10 adds the warning "(20 &gt; 10)".
        /// </summary>
        public System.Collections.Generic.IEnumerable<GeneratorMessage> GetMessages()
        {
            var messages = new System.Collections.Generic.List<GeneratorMessage>();
            try
            {
                Record worstCase = Toplevel.Match(_expression);
                switch (_generatorParameters.GetSqlType())
                {
                    case SqlType.AnsiString:
                    case SqlType.AnsiStringFixed:
                    case SqlType.UnicodeString:
                    case SqlType.UnicodeStringFixed:
                    case SqlType.AnsiText:
                    case SqlType.UnicodeText:

                        int worstCasfieldSize = worstCase.GetMaxLength(0);
                        int fieldSize = _generatorParameters.FieldSize();
                        if (worstCasfieldSize > fieldSize)
                        {
                            messages.Add(
                                new Warning(
                                    "RegEx Generator: Expression too long",
                                    $"Expression may generate strings too wide for column ({worstCasfieldSize} > {fieldSize})")
                                );
                        }
                        break;
                }
            }
            catch (ParseError pe)
            {
                messages.Add(new Error("RegEx Generator: Parse Error", pe.Message));
            }
            return messages;
        }
        #endregion

        #region IGenerator memebers

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UIGeneratorStyle UIGeneratorStyle
        {
            get { return UIGeneratorStyle.Advanced; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UserControl UserControl
        {
            get
            {
                // The control is created on first access and cached. Either setter discards it
                // whatever value is assigned, so the next get builds a fresh one.
                if (_userControl == null)
                {
                    _userControl = new RegularExpressionUI(this);
                }
                return _userControl;
            }
            set { _userControl = null; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGeneratorSimpleUI IGeneratorSimpleUI
        {
            // Returns null when the control does not implement IGeneratorSimpleUI.
            get { return UserControl as IGeneratorSimpleUI; }
            set { _userControl = null; }
        }
        #endregion

        internal GeneratorParameters GeneratorParameters
        {
            get { return _generatorParameters; }
        }
    }
}
