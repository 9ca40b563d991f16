using System;
using System.Runtime.Serialization;

namespace ZalriLio.Profiler.Engine
{
	/// <summary>
	/// Holds a COM+ application to profile, by its name in the COM+ catalogue.
	/// </summary>
	[Serializable]
	public sealed class COMPlusApplicationDefinition : ApplicationDefinition, ISerializable
	{
		private string _comPlusApplication;

		public COMPlusApplicationDefinition()
		{
		}

		public COMPlusApplicationDefinition(string comPlusApplication)
		{
			_comPlusApplication = comPlusApplication;
		}

		public override AppType Type
		{
			get { return AppType.COMPlus; }
		}

		public new void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Version", 2f);
			info.AddValue("COMPlusApplication", _comPlusApplication);
		}

		public COMPlusApplicationDefinition(SerializationInfo info, StreamingContext context)
		{
			_comPlusApplication = info.GetString("COMPlusApplication");
		}

		public string COMPlusApplication
		{
			get { return _comPlusApplication; }
			set { _comPlusApplication = value; }
		}
	}
}
