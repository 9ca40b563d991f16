/*
 * Builds an environments grid view model whose rows are the Environments list of a newly made
 * FakeTabColoringGridViewModel.
 */
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.DesignTimeViewModels
{
    internal class FakeEditEnvironmentsGridViewModel : EditEnvironmentsGridViewModel
    {
        public FakeEditEnvironmentsGridViewModel() : base(GetFakeEnvironements())
        {
        }

        /// <summary>
        /// Static, because it runs inside the base constructor call, before any instance member can
        /// be used.
        /// </summary>
        private static System.Collections.Generic.List<EnvironmentViewModel> GetFakeEnvironements()
        {
            var fakeModel = new FakeTabColoringGridViewModel();
            return fakeModel.Environments;
        }
    }
}
