/*
 * Holds the registered languages in order and the active one, raising an event after each
 * registration, removal or change of the active language so views can refresh. Handlers live in
 * private delegate fields that the event accessors combine and remove.
 */
using System;
using System.Collections;
using Reflector.CodeModel;

namespace Reflector.Application
{
	class LanguageManager : ILanguageManager
	{
		event EventHandler activeLanguageChanged;
		event EventHandler languageAdded;
		event EventHandler languageRemoved;
		ILanguage activeLanguage;
		/// <summary>
		/// Registration order is the index order that Languages[i] and the picker rely on.
		/// </summary>
		LanguageCollection languages = new LanguageCollection();

		public event EventHandler ActiveLanguageChanged
		{
			add { activeLanguageChanged = (EventHandler)Delegate.Combine(activeLanguageChanged, value); }
			remove { activeLanguageChanged = (EventHandler)Delegate.Remove(activeLanguageChanged, value); }
		}

		public event EventHandler LanguageAdded
		{
			add { languageAdded = (EventHandler)Delegate.Combine(languageAdded, value); }
			remove { languageAdded = (EventHandler)Delegate.Remove(languageAdded, value); }
		}

		public event EventHandler LanguageRemoved
		{
			add { languageRemoved = (EventHandler)Delegate.Combine(languageRemoved, value); }
			remove { languageRemoved = (EventHandler)Delegate.Remove(languageRemoved, value); }
		}

		public ILanguage ActiveLanguage
		{
			get { return activeLanguage; }
			set 
			{
				// Fires on every set, even when the same language is assigned again.
				activeLanguage = value;
				OnActiveLanguageChanged(EventArgs.Empty);
			}
		}

		public void RegisterLanguage(ILanguage language)
		{
			languages.Add(language);
			OnLanguageAdded(EventArgs.Empty);
		}

		public void UnregisterLanguage(ILanguage language)
		{
			// Listeners see the removal first; if the removed language was active,
			// ActiveLanguageChanged follows as a second event.
			languages.Remove(language);
			OnLanguageRemoved(EventArgs.Empty);

			// Removing active A from [A, B] makes B active; removing the last language leaves
			// ActiveLanguage pointing at the removed one.
			if (language == ActiveLanguage && this.Languages.Count != 0)
				ActiveLanguage = this.Languages[0];
		}

		public ILanguageCollection Languages
		{
			get { return languages; }
		}

		protected virtual void OnActiveLanguageChanged(EventArgs e)
		{
			if (activeLanguageChanged != null)
				activeLanguageChanged(this, EventArgs.Empty);
		}

		protected virtual void OnLanguageAdded(EventArgs e)
		{
			if (languageAdded != null)
				languageAdded(this, EventArgs.Empty);
		}

		protected virtual void OnLanguageRemoved(EventArgs e)
		{
			if (languageRemoved != null)
				languageRemoved(this, EventArgs.Empty);
		}

		class LanguageCollection : CollectionBase, ILanguageCollection
		{
			public void Add(ILanguage language)
			{
				List.Add(language);
			}

			public void Remove(ILanguage language)
			{
				List.Remove(language);
			}

			public ILanguage this[int index]
			{
				get { return (ILanguage)List[index]; }
			}
		}
	}
}
