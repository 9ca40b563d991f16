/*
 * Mirrors the manager's languages in a drop-down and keeps the selection and active language in
 * step both ways: manager events rebuild or reselect items, and a user selection sets the active
 * language.
 */
using System;
using System.Windows.Forms;

namespace Reflector.Application
{
	class LanguagePicker : ComboBox
	{
		LanguageManager languageManager;

		public LanguagePicker(LanguageManager languageManager)
		{
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.Width = 90;

			this.languageManager = languageManager;
			this.languageManager.ActiveLanguageChanged += new EventHandler(LanguageManager_ActiveLanguageChanged);
			this.languageManager.LanguageAdded += new EventHandler(LanguageManager_LanguageAdded);
			this.languageManager.LanguageRemoved += new EventHandler(LanguageManager_LanguageRemoved);

			UpdateLanguage();
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			CodeModel.ILanguage language = languageManager.Languages[this.SelectedIndex];
			// Reselecting from UpdateActiveLanguage re-enters here, but the language already
			// matches, so no further change event fires.
			if (language != languageManager.ActiveLanguage)
				languageManager.ActiveLanguage = language;

			base.OnSelectedIndexChanged (e);
		}

		void LanguageManager_LanguageAdded(object sender, EventArgs e)
		{
			this.UpdateLanguage();
		}

		void LanguageManager_LanguageRemoved(object sender, EventArgs e)
		{
			this.UpdateLanguage();
		}

		void LanguageManager_ActiveLanguageChanged(object sender, EventArgs e)
		{
			UpdateActiveLanguage();
		}

		void UpdateLanguage()
		{
			this.Items.Clear();
			for(int index=0; index < this.languageManager.Languages.Count; index++)
			{
				// Item i holds language i's name, so SelectedIndex maps straight to
				// Languages[index].
				this.Items.Add(this.languageManager.Languages[index].Name);
			}
			UpdateActiveLanguage();
		}

		void UpdateActiveLanguage()
		{
			// No break: with a duplicate registration the last match is selected; with no match
			// the selection stays as it was.
			for(int index=0; index < this.languageManager.Languages.Count; index++)
			{
				if (this.languageManager.ActiveLanguage == this.languageManager.Languages[index])
					this.SelectedIndex = index;
			}
		}
	}
}
