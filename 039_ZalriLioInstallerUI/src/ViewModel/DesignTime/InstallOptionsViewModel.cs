/*
 * Gives the designer an install-options page where every path check passes. There are no install
 * checkers, the version-number option is not hidden, and two sample requested installs are listed.
 */
using System.Collections.Generic;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.UI.ViewModel;

namespace ZalriLio.Installer.UI.ViewModel.DesignTime
{
    internal class InstallOptionsViewModel : global::ZalriLio.Installer.UI.ViewModel.InstallOptionsViewModel
    {
        public IRequestedInstallViewModelCollection RequestedInstallViewModels => m_RequestedInstallViewModelCollection;

        public InstallOptionsViewModel() : base(new AlwaysTruePathValidator(), new List<IRequestedInstallChecker>(), hideVersionNumberOption: false)
        {
            // The collection is filled once here and read only through RequestedInstallViewModels.
            m_RequestedInstallViewModelCollection = new RequestedInstallViewModelCollection(new[] {
                    new RequestedInstallViewModel(new RequestedInstallViewModel.DesignTimeRequestedInstall("SQL Search")),
                    new RequestedInstallViewModel(new RequestedInstallViewModel.DesignTimeRequestedInstall("SQL Data Compare"))});
        }

        /// <summary>
        /// Reports every path, path string and subpath as Valid, so the designer never shows a path
        /// error.
        /// </summary>
        private class AlwaysTruePathValidator : IPathValidator
        {
            public PathValidity Validate(IInstallPath path)
            {
                return PathValidity.Valid;
            }

            public PathValidity ValidatePathString(string path)
            {
                return PathValidity.Valid;
            }

            public PathValidity ValidateSubpathString(string root, string subdirectory)
            {
                return PathValidity.Valid;
            }
        }

        /// <summary>
        /// The field is readonly, so this constructor is its only writer.
        /// </summary>
        private readonly IRequestedInstallViewModelCollection m_RequestedInstallViewModelCollection;
    }
}
