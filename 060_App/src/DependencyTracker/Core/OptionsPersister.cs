/*
 * Moves each option's value between its live Value and its pending UnsavedValue. CaptureValues
 * copies live to pending, and RestoreValues writes pending back. ResetToDefaults changes only the
 * pending values, so defaults take effect only after RestoreValues.
 */
namespace DependencyTracker.Core
{
    internal class OptionsPersister : IProjectAction
    {
        private readonly IOptionCollection options;

        public OptionsPersister(IOptionCollection options)
        {
            this.options = options;
        }

        public void ResetToDefaults()
        {
            foreach (IOption item in options)
            {
                item.UnsavedValue = item.DefaultValue;
            }
        }

        public void CaptureValues()
        {
            foreach (IOption item in options)
            {
                item.UnsavedValue = item.Value;
            }
        }

        public void RestoreValues()
        {
            foreach (IOption item in options)
            {
                // For a FieldOption whose conversion fails, the field keeps its old value.
                item.Value = item.UnsavedValue;
            }
        }
    }
}
