/*
 * Holds an environment's name and colour string, and converts between that pair and server
 * categories. The parameterless constructor gives an empty name and a colour with a random hue.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.ConnectionColoring;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels
{
    internal class EnvironmentViewModel : ViewModelBase
    {
        public string Name
        {
            get => _name;
            set => SetField(ref _name, value);
        }

        public string Color
        {
            get => _color;
            set => SetField(ref _color, value);
        }

        /// <summary>
        /// One Random shared by all instances and used only by the parameterless constructor.
        /// </summary>
        private static readonly Random _randomHueGenerator = new Random();
        private string _color;
        private string _name;

        public EnvironmentViewModel(string name, string color)
        {
            Name = name;
            Color = color;
        }

        public EnvironmentViewModel(IServerCategory category)
        {
            Name = category.Name;
            Color = category.Color.ToString();
        }

        public EnvironmentViewModel()
        {
            Name = string.Empty;
            // Next(0, 3600) yields 0 to 3599, so the hue runs from 0.0 to 359.9 in steps of 0.1.
            // For example, 1234 gives a hue of 123.4.
            var serverCategory = new HsvColor(_randomHueGenerator.Next(0, 3600) * 0.1, 0.8, 0.8);
            Color = serverCategory.ToColor().ToString();
        }

        public ServerCategory ToServerCategory()
        {
            return new ServerCategory(Name, Color);
        }

    }
}
