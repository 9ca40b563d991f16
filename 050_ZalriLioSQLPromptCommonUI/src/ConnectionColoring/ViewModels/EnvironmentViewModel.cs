/*
 * Holds an editable environment name and its color string, and converts it to and from a
 * ServerCategory.
 */
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SqlPrompt.Options.ConnectionColoring;
using System;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels
{
	internal class EnvironmentViewModel : ViewModelBase
	{
		private string _color;
		private string _name;

		public string Name
		{
			get => _name;
			set => SetField(ref _name, value, nameof(Name));
		}

		public string Color
		{
			get => _color;
			set => SetField(ref _color, value, nameof(Color));
		}

		public EnvironmentViewModel(string name, string color)
		{
			Name = name;
			Color = color;
		}

		public EnvironmentViewModel(IServerCategory category)
		{
			Name = category.Name;
			Color = category.Color;
		}

		public EnvironmentViewModel()
		{
			Name = string.Empty;
			// Next(0, 3600) is exclusive of 3600, so the hue runs from 0.0 to 359.9 in 0.1 steps,
			// with the other two components fixed at 0.8.
			var hsvColor = new HsvColor(_randomHueGenerator.Next(0, 3600) * 0.1, 0.8, 0.8);
			Color = hsvColor.ToColor().ToString();
		}

		/// <summary>
		/// A single shared Random is used so that environments created in quick succession do not
		/// get the same seed.
		/// </summary>
		private static readonly Random _randomHueGenerator = new Random();

		public ServerCategory ToServerCategory()
		{
			return new ServerCategory(Name, Color);
		}
	}
}
