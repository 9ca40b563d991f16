/*
 * Picks an editor controller for a window handle. It builds one candidate of each kind in a fixed
 * order and reads the window's class name and parent caption once. It returns the first candidate
 * that accepts them, so earlier entries win, or null when none does.
 */
using System;
using System.Security;

internal class EditorWindowFactory {
	public static IEditorWindow CreateRecognizer(IntPtr hwnd) {
		QueryEditorWindow[] controllers = new QueryEditorWindow[] {
			new QueryAnalyzerWindow(hwnd),
			new ManagementStudioRecognizer(hwnd),
			new SAPWindowController(hwnd),
			new DatabaseProjectWindow(hwnd), 
			new MSQueryAnalyzerController(hwnd), 
			new AquaDataStudioController(hwnd), 
			new UltraEditWindow(hwnd), 
			new StoredProcedureWindow(hwnd), 
			new CommandLineController(hwnd) 
		};

		string windowClassName = QueryEditorWindow.GetWindowClassName(hwnd);
		string rootWindowCaption = QueryEditorWindow.GetParentText(hwnd);
		
		foreach (QueryEditorWindow controller in controllers) {
			if (controller.Recognize(windowClassName, rootWindowCaption)) {
				Logger.GetInstance().Fine("Recognized " + controller);
				return controller;
			}
		}
	
		return null;
	}
}
