using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects;

namespace ZalriLio.SqlServer.SharedGUI.Services.ProjectLister
{
    public class ProjectListerService : IProjectListerService
    {
        readonly ISqlServerProjectLoaderService m_ProjectLoaderService;
        readonly string[] m_ProjectFileExtensions  = new[]{ "sdc", "scp" };

        public ProjectListerService(ISqlServerProjectLoaderService projectLoaderService)
        {
            m_ProjectLoaderService = projectLoaderService;
        }

        /// <summary>
        /// Lists the .sdc and .scp files directly inside projectFolder; subfolders are not
        /// searched. Every file found yields one entry, and an empty folder yields an empty list.
        /// </summary>
        public async Task<List<IProjectDetailsViewModel>> GetProjectList(string projectFolder)
        {
            var projectFilenames = Enumerable.Empty<string>();
            await Task.Factory.StartNew(() => projectFilenames = m_ProjectFileExtensions
                                            .Aggregate(projectFilenames,
                                              (current, extension) => current.Concat(Directory.EnumerateFiles(projectFolder, "*." + extension, SearchOption.TopDirectoryOnly))));
            // A three-letter search pattern such as *.sdc also matches longer extensions like
            // .sdcx, so only names that really end in a listed extension are kept.
            projectFilenames = projectFilenames.Where(x => m_ProjectFileExtensions.Any(x.EndsWith));

            var projects = new List<IProjectDetailsViewModel>();
            // A broken file does not stop the listing. It is added as an invalid entry that
            // carries the file name and a reason.
            foreach (var proj in projectFilenames)
            {
                try
                { 
                    // An XmlException maps to Corrupt, UnauthorizedAccessException to
                    // CouldNotOpen, and anything else to Other. The specific catches must stay
                    // ahead of the general one.
                    var project = m_ProjectLoaderService.LoadFromDisk(proj);
            
                    var detailsViewModel = project.ToProjectDetailsViewModel();
                
                    projects.Add(detailsViewModel);
                }
                catch (XmlException)
                {
                    // The XML is not valid
                    projects.Add(new InvalidProjectDetailsViewModel(Path.GetFileName(proj), InvalidProjectReason.Corrupt));
                }
                catch (UnauthorizedAccessException)
                {
                    projects.Add(new InvalidProjectDetailsViewModel(Path.GetFileName(proj), InvalidProjectReason.CouldNotOpen));
                }
                catch (Exception)
                {
                    projects.Add(new InvalidProjectDetailsViewModel(Path.GetFileName(proj), InvalidProjectReason.Other));
                }
            }
            
            return projects;
        }
        
    }
}
