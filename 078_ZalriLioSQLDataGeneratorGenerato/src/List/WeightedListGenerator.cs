/*
 * Produces an endless stream of strings picked at random from a weighted list, where each entry's
 * chance is proportional to its weight, and warns about entries that appear more than once.
 * GetNonNullEnumerator has WeightedListItems.DeriveCalcValues lay the weights end to end as
 * ranges. It then draws integers from 1 to the weight total and yields the item whose range holds
 * each draw. The editor control is built on first request and discarded whenever either UI
 * property is assigned.
 */
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;


namespace ZalriLio.SQLDataGenerator.Generators.List
{
    [Generator(
        typeof(object),
        "Generic",
        "Weighted List",
        "Generates data according to a specified ratio")]
    public class WeightedListGenerator : GeneratorBase, IGeneratorUIStyle, IGeneratorUI, IErrorsAndWarnings
    {
        public WeightedListItems ListItems { get; set; } = new WeightedListItems();

        public IEnumerable<GeneratorMessage> GetMessages()
        {
            Dictionary<string, int> itemCount = new Dictionary<string, int>();
            foreach (WeightedListItem item in ListItems)
            {
                // The first sighting stores 0 and each later one adds 1, so the stored count is
                // the number of repeats: "a" listed three times ends at 2.
                if (itemCount.ContainsKey(item.Item))
                    ++itemCount[item.Item];
                else
                    itemCount[item.Item] = 0;
            }
            foreach (KeyValuePair<string, int> itemCountPair in itemCount)
            {
                // Entries that appear only once keep 0 and produce no warning.
                if (itemCountPair.Value == 1)
                {
                    yield return new Warning("Weighted List Generator: Duplicate items in list", String.Format("'{0}' is repeated once.", itemCountPair.Key));
                }
                else if (itemCountPair.Value > 1)
                {
                    yield return new Warning("Weighted List Generator: Duplicate items in list", String.Format("'{0}' is repeated {1} times.", itemCountPair.Key, itemCountPair.Value));
                }
            }
        }

        #region IGeneratorUIStyle Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UIGeneratorStyle UIGeneratorStyle
        {
            get { return UIGeneratorStyle.WeightedList; }
        }

        #endregion


        public WeightedListGenerator(GeneratorParameters parameters) : base(parameters) {}

        public override IEnumerator GetNonNullEnumerator(GenerationSession session)
        {
            if (ListItems.List.Count > 0)
            {
                // The ranges are recomputed each time an enumeration starts, so weight edits made
                // between enumerations take effect.
                int total = ListItems.DeriveCalcValues();

                // An empty list, or weights that sum to zero or less, yields nothing.
                if (total > 0)
                {
                    Random r = new Random(m_Seed);

                    while (true)
                    {
                        // Weights 2 and 3 give ranges 0–2 and 2–5. Draws 1 and 2 pick the first
                        // item and 3 to 5 pick the second, so the odds are 2 in 5 and 3 in 5.
                        int result = r.Next(1, total + 1);

                        foreach (WeightedListItem item in ListItems.List)
                        {
                            if (result >= item.RelativeWeightMin && result <= item.RelativeWeightMax)
                            {
                                yield return item.Item;
                                // The break leaves only the item scan, and the outer loop draws
                                // again. A draw on a shared boundary goes to the earlier item.
                                break;
                            }
                        }
                    }
                }
            }
        }

        private WeightedListUI m_UI;

        #region IGeneratorUI Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UserControl UserControl
        {
            get
            {
                if (m_UI == null) {
                    m_UI = new WeightedListUI(this);
                }

                return m_UI;
            }

            // The assigned value is ignored, and clearing the cache makes the next read build a
            // fresh control.
            set { m_UI = null; }
        }

        #endregion

        #region IGeneratorSimpleUI Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGeneratorSimpleUI IGeneratorSimpleUI
        {
            // Null when the cached control does not implement IGeneratorSimpleUI.
            get { return UserControl as IGeneratorSimpleUI; }
            set { m_UI = null; }
        }

        #endregion
    }
}
