/*
 * Name and value pair held by XmlElement; ToString renders it as name="value" with the value
 * unescaped.
 */
namespace Reflector.CodeModel.Assembly
{
	internal class XmlAttribute
	{
		private string name;
		private string value;

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		public override string ToString()
		{
			return this.Name + "=\"" + this.Value + "\"";
		}
	}
}
