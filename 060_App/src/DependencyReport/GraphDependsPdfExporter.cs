/*
 * Exports the diagram image, the dependency report, or both to a PDF file behind a progress
 * dialog. Export stores the options, registers two dialog steps and hands WriteFile to
 * RunWithProgress, which runs it on a thread-pool thread while the dialog shows modally. WriteFile
 * builds an A4 document, saves it, releases the steps with Finish and Close, then tries to open
 * the file.
 */
using System;
using System.Diagnostics;
using App.Core;
using App.Diagram;
using Aspose.Words;
using Dependencies.Progress;
using IProgressReporter = Dependencies.Progress.IProgressReporter;

namespace DependencyReport
{
    internal class GraphDependsPdfExporter
    {
        private string _filename;
        private bool _exportPngPreview;
        private bool _exportDependencies;
        private IProgressReporter _dialog;

        private readonly ResourceStrings _resources = new ResourceStrings("Controls.GraphNodeDependsControl");

        public GraphDependsPdfExporter()
        {
        }

        public void Export(String output, bool exportPreview, bool exportDependencies)
        {
            _filename = output;
            _exportPngPreview = exportPreview;
            _exportDependencies = exportDependencies;
            _dialog = ProgressDialogReporter.Create();
            _dialog.Icon = AppHost.MainForm.Icon;
            _dialog.SetStatus(_resources["ExportPDF_Title"], _resources["ExportPDF_Success"]);
            _dialog.SetHeading(_resources["ExportPDF_Composing"]);
            _dialog.SetHeading(_resources["ExportPDF_Saving"]);
            _dialog.RunWithProgress(AppHost.MainForm, WriteFile);
        }

        private void WriteFile(IProgressReporter dialog)
        {
            try
            {
                var builder = new Aspose.Words.DocumentBuilder(new Document());
                builder.PageSetup.PaperSize = Aspose.Words.PaperSize.A4;
                builder.PageSetup.LeftMargin = 50;
                builder.PageSetup.RightMargin = 50;
                builder.PageSetup.TopMargin = 80;
                builder.PageSetup.BottomMargin = 40;

                if (_exportPngPreview)
                {
                    DiagramImageWriter.InsertDiagram(builder);
                }

                if (_exportDependencies)
                {
                    var reportBuilder = new PdfReportBuilder(builder);
                    // With the preview present, the report starts on a new page and its footer is
                    // left out.
                    reportBuilder.WriteReport(_dialog, _exportPngPreview);
                }

                // Releases the composing step; the SetStep calls that follow then report progress
                // for the saving step.
                _dialog.Finish();
                _dialog.SetStep(50);

                // Bookmarks, such as those placed on each node heading, become first-level PDF
                // outline entries.
                builder.Document.Save(_filename, new Aspose.Words.Saving.PdfSaveOptions() { OutlineOptions = { DefaultBookmarksOutlineLevel = 1 } });
                _dialog.SetStep(100);

                // Releases the saving step and sets closing, so any later steps pass without
                // waiting.
                _dialog.Close();

                try
                {
                    // Opens the saved PDF with whatever application the shell associates with it.
                    var proc = Process.Start(_filename);
                    if (proc != null)
                        proc.Dispose();
                }
                catch (Exception)
                {
                    // ignore -- can't open the file
                }
            }
            catch (Exception exception)
            {
                // Aborts the dialog, whose current step throws this message.
                _dialog.SetTitle(exception.Message);
            }
            finally
            {
                // Undoes the printing state DiagramImageWriter sets, even when no preview was
                // written.
                ObjectNode.NonTransparentImages = false;
                AppHost.Project.Diagram.SetPrinting(false);
            }
        }

    }
}
