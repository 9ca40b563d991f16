/*
 * Builds a design-time environments grid view model by passing the environment list of a fake tab
 * coloring grid view model to the base constructor.
 */
using System.Collections.Generic;
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.DesignTimeViewModels
{
    internal class FakeEditEnvironmentsGridViewModel : EditEnvironmentsGridViewModel
    {
        public FakeEditEnvironmentsGridViewModel() : base(GetFakeEnvironements())
        {
        }

        private static List<EnvironmentViewModel> GetFakeEnvironements()
        {
            var vm = new FakeTabColoringGridViewModel();
            return vm.Environments;
        }
    }
}
