/*
 * Generates column values from a Python script by post-processing the base enumerator. It reads
 * the first result to learn whether the script returns single values or an iterable, then puts
 * that result back in front of the rest. Iterable output repeats without end unless values must be
 * unique. It is then optionally mixed with nulls and shuffled when the script or the generator
 * asks for it. Single values pass through unchanged.
 */
namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Python
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    using ZalriLio.SQLDataGenerator.Engine.Generators;
    using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
    using ZalriLio.SQLDataGenerator.Engine.Generators.Row;
    using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
    using ZalriLio.SQLDataGenerator.ExpressionGenerators.Properties;

    [Generator(typeof(object), "Generic", "Python script", "Generates data using an IronPython script")]
    public class PythonScriptGenerator :
        PythonGeneratorBase,
        INullableGenerator,
        IUniqueableGenerator
    {
        private UserControl m_Ui;
        public PythonScriptGenerator(GeneratorParameters parameters) : base(parameters)
        {
        }

        protected override string DefaultCode { get; } = Resources.PythonGeneratorUI_defaultCodeInNewGenerator;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override UserControl UserControl
        {
            get
            {
                // The UI is created on first access and reused afterwards.
                return this.m_Ui ?? (this.m_Ui = new PythonGeneratorUI(this));
            }
            set { this.m_Ui = value; }
        }

        protected override bool PreserveWhitespace
        {
            get
            {
                return true;
            }
        }

        public bool NullsAllowed { get; set; }

        public float NullProportion { get; set; }

        public override IEnumerator GetEnumerator(GenerationSession session)
        {
            IEnumerator result = base.GetEnumerator(session);

            // Enumerators of any other type are passed through untouched.
            var pythonResult = result as PythonGeneratorEnumerator;

            if (pythonResult != null)
            {
                // An empty result yields nothing.
                if (!result.MoveNext())
                {
                    yield break;
                }

                // The style is read only after the first MoveNext, once a result exists.
                OutputStyle outputStyle = pythonResult.OutputStyle;

                // Recreate the enumerator so that the first MoveNext doesn't move to the second result
                result = EnumeratorWithFirstValue(result.Current, result);

                if (outputStyle == OutputStyle.Iterable)
                {
                    if (!this.Unique)
                    {
                        // Non-unique lists cycle forever; unique ones are used once, so they end
                        // when the script's items run out.
                        result = Extender.GetEnumerator(result);
                    }

                    if (this.NullsAllowed && this.NullProportion > 0)
                    {
                        result = Nullify.GetEnumerator(result, this.Unique, this.NullProportion, this.Seed);
                    }

                    // Shuffling comes last, so nulls added above are shuffled along with the
                    // values.
                    if (this.PythonInstance.RandomizeVariable || this.Randomize)
                    {
                        result = Shuffler.GetEnumerator(result, this.Unique, this.Seed);
                    }
                }
            }

            while (result.MoveNext())
            {
                yield return result.Current;
            }
        }

        /// <summary>
        /// Puts back the value already consumed from rest, so callers still see it first.
        /// </summary>
        private static IEnumerator EnumeratorWithFirstValue(object firstValue, IEnumerator rest)
        {
            yield return firstValue;
            while (rest.MoveNext())
            {
                yield return rest.Current;
            }
        }
    }
}
