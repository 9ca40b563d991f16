/*
 * Produces an interactive HTML report. It passes the target's base file name to the stylesheet as
 * reportFileName, runs the inherited XSLT pipeline, and then copies the application's
 * Reporting/images files into a folder beside the output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Collections;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.DalbeBex.Engine;


//Used to write out diffs as an interactive HTML report, together with its images.
internal class InteractiveReport : XsltReportGenerator {
    public InteractiveReport(Project project, IEnumerable<Difference> diff, ZalriLio.DalbeBex.Engine.Options options) : base(project, diff, options) {
    }

    protected override string XSL_name {
        get {
            return "DalbeBexInteractiveReportTemplate.xsl";
        }
    }

    protected override bool RunXsltStep(bool includeIdenticals, bool includeAllObjectsWithDifferences, string targetFileName, int percentage) {
        // For a target of out/diff.html this gives diff, which the stylesheet receives and which
        // also names the diff_images folder.
        string reportfileName = Path.GetFileNameWithoutExtension(targetFileName);
        try {
            // XsltArgumentList.AddParam throws when a parameter with the same name and namespace
            // already exists, so any value left by an earlier run on this object is removed first.
            XSLTParameters.RemoveParam("reportFileName", "");
        } catch {
        }
        XSLTParameters.AddParam("reportFileName", "", reportfileName);

        bool result = base.RunXsltStep(includeIdenticals, includeAllObjectsWithDifferences, targetFileName, percentage);
        // This runs whatever the base step returned, so images are copied even after a false
        // result.
        DoLocalizedReport(targetFileName, reportfileName);
        return result;
    }

    private void DoLocalizedReport(string targetFileName, string reportfileName) {
        string imagesDir = Path.Combine(Application.StartupPath, "Reporting", "images");
        string imagesTargetDir = Path.Combine(Path.GetDirectoryName(targetFileName), reportfileName + "_images");
        if(!Directory.Exists(imagesTargetDir)) {
            Directory.CreateDirectory(imagesTargetDir);
        }

        String[] files = Directory.GetFiles(imagesDir);

        foreach(string s in files) {
            String fileName = Path.Combine(imagesTargetDir, Path.GetFileName(s));
            // Files of the same name already in the target folder are overwritten.
            File.Copy(s, fileName, true);
        }
    }
}
