using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Lists.FunctionToolTip;
using ZalriLio.SQLPrompt.CommonUI.ToolTipHandling;
using ZalriLio.SqlPrompt.Engine.Filter;
using ZalriLio.SqlPrompt.Engine.NewEngine;
using ZalriLio.SqlPrompt.Engine.Script;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Candidates.Converters;
using ZalriLio.SqlPrompt.Metadata.Candidates.Convertible;
using ZalriLio.SqlPrompt.Metadata.IntelliSense;
using ZalriLio.Util;
using Candidate=ZalriLio.SqlPrompt.Metadata.Candidates.Candidate;

namespace ZalriLio.SqlPrompt.Engine
{
	public class PromptEngineEmulator : IDisposable
	{
		readonly IPrompt4Engine prompt;
		readonly PopupManager popups;
		readonly AutoCompleter autoCompleter;
		private ScriptChangeEventArgs storedOldScriptChange;


		public IPrompt4Engine Prompt4Engine
		{
			[DebuggerStepThrough]
			get { return prompt; }
		}

		internal PromptEngineEmulator(IPrompt4Engine engine, IScriptProvider scriptProvider)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			if (scriptProvider == null)
				throw new ArgumentNullException("scriptProvider");

			prompt = engine;
			prompt.ScriptProvider = (IScriptProviderIndexed) scriptProvider;
			prompt.ScriptChanged += OnPromptOnScriptChanged;
			prompt.ProcessingMetaDataFinished += OnMetaDataFinished;

			popups = new PopupManager(this);
			popups.ShowPopupRequested += PopupManager_ShowPopupRequested;
			autoCompleter = new AutoCompleter(this);
		}

		public PromptEngineEmulator(EngineOptions options, LayoutOptions layoutOptions, IScriptProvider scriptProvider)
			: this(new SqlPrompt4Engine(options, layoutOptions), scriptProvider)
		{
		}

		static readonly ILog log = LogService.GetLogger(typeof(PromptEngineEmulator).FullName);

		static readonly ICollection<char> AutoPopupTriggerChars = new[] {'.', '(', ',', '+', '-', '*', '/', '%', '=', '&', '|', '^', '>', '<', '~', ':'};

		/// <summary>
		/// Analogous to SmartEngine.
		/// </summary>
		public bool ApplyCompletionFor(IList<ICandidate> columns, ZalriLio.SQLPrompt.CommonUI.Editor.Selection selection)
		{
			var columnCandidates = new List<IColumnCandidate>(columns.Count);
			foreach (var column in columns)
			{
				columnCandidates.Add((IColumnCandidate)column);
			}
			var group = new ColumnGroupCandidate(columnCandidates);
			ApplyCompletionFor(group, selection);
			return true;
		}

		// required for the SQL Prompt tests
		internal void ApplyCompletionFor(ICandidate candidate, ZalriLio.SQLPrompt.CommonUI.Editor.Selection selection)
		{
			ApplyCompletionFor(candidate, selection, CompletionKey.Enter);
		}

        public bool ApplyCompletionFor(ICandidate candidate, ZalriLio.SQLPrompt.CommonUI.Editor.Selection selection, CompletionKey completionKey)
		{
			if (candidate == null)
				throw new ArgumentNullException("candidate");

			// see [SQLPC-4432]; it is not entirely clear what our engine is supposed to be thread-safe for,
			// but clearly, engine.Index needs to be accurate for a completion to be applied properly,
			// and it is always read from the UI thread.  Updating it before the completion offers (at least)
			// some chance that it will be closer to accurate that it would be otherwise
			if (updateIndexFromControl != null)
			    hookedPromptIndex = updateIndexFromControl();

			var start = Index;
			var end = FilterStartIndex;

			// A non-empty selection replaces the caret-to-filter range; its two ends are sorted so
			// end is always the lower index and start the higher.
			if (selection != null && !selection.IsEmpty)
			{
				var selectionStart = prompt.ScriptProvider.ReifyPosition(selection.Start);
				var selectionEnd = prompt.ScriptProvider.ReifyPosition(selection.End);

				end = Math.Min(selectionStart, selectionEnd);
				start = Math.Max(selectionStart, selectionEnd);
			}

			var textToApply = GetSuggestions.GetCompletionFragment(candidate, prompt.Options, prompt.LayoutOptions, end, start,
				new Func<int, string>(GetLineText));

			int prodCaretIndex;
			var puttingCompletedTokenIntoPlaceOfAnOpenParen = PuttingCompletedTokenIntoPlaceOfAnOpenParen(textToApply, completionKey, out prodCaretIndex);

			var endPosition = textToApply.EndPosition;
			
			if (!(candidate is SmartSubstitutionCandidate))
			{
				// When the raw filter opened with "[" and the next script character is "]", the
				// replacement range grows by one so the existing "]" is overwritten rather than
				// doubled.
				if (!(candidate is CandidateForDatabaseSubstitution) && currentSuggestions.RawFilter.StartsWith("[") &&
					prompt.ScriptProvider.GetText(start, start + 1) == "]")
				{
					endPosition++;
				}
			}
			
			// A caret index worked out from the completion key takes precedence; a negative value
			// keeps the fragment's own caret position.
			textToApply = new IndexedCompletionFragment(textToApply.Fragment, textToApply.StartPosition, endPosition,
														prodCaretIndex >= 0 ? prodCaretIndex : textToApply.CaretPosition);

			OnApplyingCompletionFragment(textToApply);
			
			var caretPosition = textToApply.GetCaretPosition(prompt.ScriptProvider);

			prompt.ScriptProvider.ApplyChange(caretPosition);

			return (puttingCompletedTokenIntoPlaceOfAnOpenParen);
		}


		/// <summary>
		/// Fired when a completion fragment is about to be applied to the script.
		/// </summary>
		public event EventHandler<CompletionFragmentEventArgs> ApplyingCompletionFragment;

		private void OnApplyingCompletionFragment(IndexedCompletionFragment fragment)
		{
			var eh = ApplyingCompletionFragment;
			if (eh != null)
				eh(this, new CompletionFragmentEventArgs(fragment));
		}

		Suggestions currentSuggestions;

		public Suggestions GetSuggestions
		{
			get
			{
				// Suggestions are cached until reset clears them, so every Index change, script
				// change or options change forces a fresh fetch on the next read.
				if (currentSuggestions != null) return currentSuggestions;
				currentSuggestions = prompt.GetCandidates(Index);
				OnErrorsChanged();
				return currentSuggestions;
			}
		}

		// required for the SQL Prompt tests
		public void OptionsChanged()
		{
			reset();
		}

		internal void reset()
		{
			currentSuggestions = null;
		}

		public bool IsWildcardExpansionAvailable
		{
			get
			{
				// A null suggestions result counts as expansion being available.
				Suggestions suggestions = GetSuggestions;
				if (suggestions != null && !suggestions.IsWildcardExpansionAvailable())
					return false;

				return true;
			}
		}

		// source fields expand in SqlPromptService.HandleColumnExpansion
		public void ApplyWildcardExpansion()
		{
			// This reads the cached field directly, so GetSuggestions or another property that
			// fills the cache must have been read first.
			if (currentSuggestions.WildcardCandidate != null)
			{
				ApplyCompletionFor(currentSuggestions.WildcardCandidate, null);
			}
		}

		public bool IsFastSnippetInsertionAvailable
		{
			get
			{
				Snippet forSnippetInjection;
				return GetSuggestions.TryGetSnippet(out forSnippetInjection);
			}
		}

		// source fields expand in SqlPromptService.HandleInjectSnippet
		public bool ApplyFastSnippetInsertion()
		{
			Snippet forSnippetInjection;
			var result = GetSuggestions.TryGetSnippet(out forSnippetInjection);
			if (result)
			{
				ApplyCompletionFor(forSnippetInjection, null);
			}

			return result;
		}

		public void Dispose()
		{
			DisposeUtils.Dispose(prompt);
			DisposeUtils.Dispose(popups);
		}

		public CaretPosition CaretPosition
		{
			[DebuggerStepThrough]
			private get { return Prompt4Engine.ScriptProvider.PositionFromIndex(Index); }
			set
			{
				// The position is stored as a delegate so it can be resolved again later, when a
				// completion is applied, rather than only now.
				updateIndexFromControl = () => prompt.ScriptProvider.ReifyPosition(value);
				Index = Prompt4Engine.ScriptProvider.IndexFromPosition(value);
			}
		}

		public int FilterStartIndex
		{
			get { return GetSuggestions.FilterStartIndex; }
		}

		private int hookedPromptIndex;

		public int Index
		{
			get { return hookedPromptIndex; }
			set
			{
				reset();

				hookedPromptIndex = value;

				// A script change deferred because the caret was elsewhere is replayed once the
				// caret reaches that change's end index.
				if (storedOldScriptChange != null && storedOldScriptChange.NewEndIndex == Index)
				{
					OnPromptOnScriptChanged(storedOldScriptChange);
					storedOldScriptChange = null;
				}

				//	For queryplan it's ok to fire this event without any filter change
				OnFilterChanged();
			}
		}

		public void RefreshCache()
		{
			if (currentSuggestions != null && currentSuggestions.Database != null)
			{
				currentSuggestions.Database.ServerOwner.Refresh();
				currentSuggestions.Database.ReLoad();
			}
			else
			{
				prompt.RefreshCache();
			}
		}

		#region Private Methods

		private void OnPromptOnScriptChanged(object sender, ScriptChangeEventArgs e)
		{
			reset();

			// Popup decisions for an edit are made only once the caret sits at the end of the
			// inserted text; otherwise the event is kept until Index catches up.
			if (Index == e.NewEndIndex)
			{
				storedOldScriptChange = null;
				OnPromptOnScriptChanged(e);
			}
			else
			{
				storedOldScriptChange = e;
			}
		}

		private void OnMetaDataFinished(object sender, CacheEventArgs e)
		{
			// When metadata loading was skipped, the cached suggestions are kept; otherwise they
			// are rebuilt and listeners notified.
			if (!e.LoadingWasSkipped)
			{
				try
				{
					reset();
					currentSuggestions = this.Prompt4Engine.GetCandidates(Index);
					OnErrorsChanged();
					OnFilterChanged();
				}
				catch (Exception ex)
				{
					// Errors are logged and swallowed so a failure while rebuilding suggestions
					// does not escape this event handler.
					log.Error("Error occured when processing metadatafinished", ex);
				}
			}
		}

		private void OnPromptOnScriptChanged(ScriptChangeEventArgs e)
		{
			var autoPopupEnabled = Prompt4Engine.Options.AutoPopupEnabled;
			//
			// NOTE: Keep this in sync with the same logic in PromptHandler.ConvertVsScriptChangeToSqlPrompt
			//

			// VS versions from before 2015 are not able to discern when we're inserting a surrogate pair
			// (as in the case of text composition), so we just have to jump through a few more hoops
			// to be sure that we don't break on whitespace/symbols that are part of a surrogate pair
			if (e.InsertedText.Length == 1 ||
				(e.InsertedText.Length == 2 && Char.IsSurrogatePair(e.InsertedText[0], e.InsertedText[1])))
			{
				char insertedChar = e.InsertedText[0];

				string lineTextUpToCaret = prompt.ScriptProvider.GetLineTextToPosition(e.StartIndex);

				/* 1. Show popup automatically after a character trigger */
				if (Char.IsLetter(insertedChar) || insertedChar == '#' /* create temp table */)
				{
					// A popup opens for a letter or "#" only when it starts a word: at the start
					// of the line, after whitespace, or after a trigger character; automated edits
					// never open it.
					if ((lineTextUpToCaret.Length == 0 || Char.IsWhiteSpace(lineTextUpToCaret[lineTextUpToCaret.Length - 1]) || AutoPopupTriggerChars.Contains(lineTextUpToCaret[lineTextUpToCaret.Length - 1]))
						&& !e.IsAutomatedEdit && autoPopupEnabled != false)
					{
						OnShowPopupRequested(new PopupRequestEventArgs());
					}
				}
				else if (insertedChar == '.')
				{
					if (autoPopupEnabled)
						OnShowPopupRequested(new PopupRequestEventArgs());
				}
				/* 2. Hide SmartAbbreviate tooltip on space or autosnippit key */
				else if (Char.IsWhiteSpace(insertedChar) || AutoPopupTriggerChars.Contains(insertedChar))
				{
					popups.ExpandCurrentIfSingleItem(e.NewEndIndex);
				}
			}
		}

		void PopupManager_ShowPopupRequested(object sender, PopupRequestEventArgs e)
		{
			OnShowPopupRequested(e);
		}

		public event EventHandler<PopupRequestEventArgs> ShowPopupRequested;

		protected virtual void OnShowPopupRequested(PopupRequestEventArgs e)
		{
			EventHandler<PopupRequestEventArgs> temp = ShowPopupRequested;
			if (temp != null)
			{
				temp(this, e);
			}
		}

		public event EventHandler ErrorsChanged;

		protected virtual void OnErrorsChanged()
		{
			EventHandler temp = ErrorsChanged;
			if (temp != null)
			{
				temp(this, EventArgs.Empty);
			}
		}

		public event EventHandler FilterChanged;

		protected virtual void OnFilterChanged()
		{
			EventHandler temp = FilterChanged;
			if (temp != null)
			{
				temp(this, EventArgs.Empty);
			}
		}

		public event EventHandler HidePopupRequested
		{
			add { popups.HidePopupRequested += value; }
			remove { popups.HidePopupRequested -= value; }
		}

		/// <summary>
		/// Returns the text of the line up to the index asked for.
		/// </summary>
		private string GetLineText(int i)
		{
			return Prompt4Engine.ScriptProvider.GetLineTextToPosition(i);
		}

		private static bool PuttingCompletedTokenIntoPlaceOfAnOpenParen(IndexedCompletionFragment fragment, CompletionKey completionKey, out int prodCaretIndex)
		{
			prodCaretIndex = fragment.CaretPosition;
			switch (completionKey)
			{
				// Enter and Tab always report true; MouseClick always reports false; the remaining
				// keys depend on the fragment's text.
				case CompletionKey.Enter:
				case CompletionKey.Tab:
					return true;
				case CompletionKey.MouseClick:
					// A mouse click could mean anything. Also, when a mouse is selected, there should be no
					// way to send a fragment ending in a space to the editor (i.e. position will always
					// be >= 0, and a completion being applied will always replace an existent filter).
					return false;
			}

			int fragmentLocalCaretIndex;
			if (completionKey == CompletionKey.OpenParenthesis)
			{
				// A negative caret means no caret position was set; for a fragment ending in "()"
				// the caret is put between the two parentheses.
				if (prodCaretIndex < 0) // When prepopulating with a closing parenthesis
				{
					if (fragment.Fragment.EndsWith("()"))
						prodCaretIndex = fragment.StartPosition + fragment.Fragment.Length - 1;
				}
				else
				{
					fragmentLocalCaretIndex = prodCaretIndex - fragment.StartPosition;

					// If no open paren precedes the caret, nothing matters. Otherwise, check that all characters between
					// left and right parens are insignificant. At that point, we can position the caret to the
					// right paren and return.
					var indexOf = fragment.Fragment.IndexOf('(', fragmentLocalCaretIndex);
					// A "(" at any index of the fragment, including index 0, is treated as a match here.
					if (indexOf >= 0)
					{
						var indexOfClosingParen = BackBeforeInsignificantCharacters(fragmentLocalCaretIndex, indexOf, fragment.Fragment);
						// The caret moves just past the "(" only when everything between the old
						// caret and that "(" is whitespace.
						if (indexOfClosingParen)
							prodCaretIndex = fragment.StartPosition + indexOf + 1;
					}
				}
			}

			char completedTriggerChar;
			if (prodCaretIndex >= 0)
			{
				fragmentLocalCaretIndex = prodCaretIndex - fragment.StartPosition;
				// This assumes the caret is past the first character of the fragment; a caret at
				// the fragment start would read index -1.
				completedTriggerChar = fragment.Fragment[fragmentLocalCaretIndex - 1];
			}
			else
				completedTriggerChar = fragment.Fragment[fragment.Fragment.Length - 1];

			switch (completionKey)
			{
				case CompletionKey.OpenParenthesis:
					return completedTriggerChar == '(';
				case CompletionKey.ClosingSquareBrace:
					return completedTriggerChar == ']';
				case CompletionKey.Spacebar:
					return Char.IsWhiteSpace(completedTriggerChar);
				default: // this shouldn't happen any more
					return false;
			}
		}


		/// <summary>
		/// Checks that every character between <c>start</c> and <c>end</c> is insignificant.
		/// </summary>
		private static bool BackBeforeInsignificantCharacters(int startindex, int endIndex, string fragment)
		{
			// endIndex must be a valid index into the fragment; the range checked is startindex
			// inclusive to endIndex exclusive.
			if (endIndex >= fragment.Length)
				throw new ArgumentOutOfRangeException("endIndex","Index was too large");
			for (int i = startindex; i < endIndex; ++i)
			{
				if (!Char.IsWhiteSpace(fragment[i]))
					return false;
			}
			return true;
		}

		private Func<int> updateIndexFromControl;

		#endregion
	}
}
