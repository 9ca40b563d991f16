/*
 * Declares the editor's user settings as one interface that extends INotifiableOptions. It covers
 * suggestions and their popup delay, which keys complete from the candidate list, candidate list
 * and schema panel sizes, hints, tips, execution warnings, formatter style and keyboard overrides.
 * Only Licensed, CandidateListUserFont and KeyboardBindingOverrides are read-only; every other
 * property has a setter. It also declares a SaveOptions call and an EnabledChanged event.
 * Implementers decide how saving works and when the event is raised.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using ZalriLio.SQLPrompt.CommonUI.Options;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public interface IUIOptions : INotifiableOptions
    {
        void SaveOptions();
        bool Licensed { get; }

        event EventHandler EnabledChanged;
        bool SuggestionsEnabled { get; set; }
        /// <summary>
        /// There is no setter here. A caller changes the font through the settable
        /// CandidateListUserFontFamily and CandidateListUserFontSize members further down.
        /// </summary>
        Font CandidateListUserFont { get; }
        bool CandidateListCompleteEnter { get; set; }
        bool MarkSyntaxErrors { get; set; }
        bool CandidateListCompleteSpace { get; set; }
        bool CandidateListCompleteTab { get; set; }
        bool CandidateListOrderColumnsAlphabetically { get; set; }
        bool CandidateListCompleteDot { get; set; }
        bool CandidateListCompleteComma { get; set; }
        bool CandidateListCompleteSquareBrackets { get; set; }
        bool CandidateListCompleteParentheses { get; set; }
        bool CandidateListCompleteSemicolon { get; set; }
        bool CandidateListDisplayTypeInfo { get; set; }
        bool ShowSchemaPanel { get; set; }
        int SchemaPanelDelayMilliseconds { get; set; }
        int SuggestionsPopupDelayMilliseconds { get; set; }
        bool EnableCtrlLeftCtrlRight { get; set; }
        bool EnableShiftlLeftShiftRight { get; set; }

        bool EnableObjectDefns { get; set; }
        bool EnableParamHints { get; set; }

        bool EnableLayout { get; set; }
        int SchemaPanelWidth { get; set; }
        int SchemaPanelHeight { get; set; }
        bool SchemaPanelShowTable { get; set; }
        int CandidateListWidth { get; set; }
        int CandidateListHeight { get; set; }
        float CandidateListColumnDivider { get; set; }
        bool CandidateListSaveSizeBetweenSessions { get; set; }
        bool CandidateListUseEditorFont { get; set; }
        string CandidateListUserFontFamily { get; set; }
        float CandidateListUserFontSize { get; set; }
        string CurrentStylePath { get; set; }
        bool CurrentStyleModified { get; set; }
        bool ShowColumnPickerTip { get; set; }
        bool ShowSwitchToColumnPickerTip { get; set; }
        bool ShowDontDisplayObjectDescriptionBoxTip { get; set; }
        bool ShowSnippetTemplateParameterDialog { get; set; }
        bool ShowSchemaPrefixes { get; set; }
        bool HighlightChanges { get; set; }
        bool DisableTabColoring { get; set; }
        bool AlwaysRecreateCommands { get; set; }
        /// <summary>
        /// Getter only, so callers can work only through the object this returns and cannot put
        /// another in its place.
        /// </summary>
        IKeyboardBindingOverrides KeyboardBindingOverrides { get; }
        bool UseCamelHumps { get; set; }
        bool ShowExecutionWarnings { get; set; }
        bool ShowExecutionWarningsForInnerJoins { get; set; }
        bool ShowExecutionWarningsForProcsAndTriggers { get; set; }
        bool ShowExecutionWarningsForTruncateStatements { get; set; }
        bool EnableSurroundWithPopup { get; set; }
        bool EnableHighlightMatchingObjects { get; set; }
        string FormatterActiveStyleName { get; set; }
        bool MigratedStyles { get; set; }
    }
}
