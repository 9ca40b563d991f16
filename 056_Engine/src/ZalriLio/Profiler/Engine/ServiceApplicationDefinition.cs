/*
 * Describes a service to profile by its executable path, service name and arguments, and reports
 * itself as AppType.Service. Serialization stores just these three strings plus a version of 2.
 * The deserialization constructor reads the three strings back and does not read the version.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace ZalriLio.Profiler.Engine
{
	[Serializable]
	public sealed class ServiceApplicationDefinition : ApplicationDefinition, ISerializable
	{
		private string _executablePath;
		private string _serviceName;
		private string _arguments;

		#region Constructors
		public ServiceApplicationDefinition() : base()
		{
		}
		#endregion

		#region Serialization
		public override AppType Type
		{
			get{return AppType.Service;}
		}
		/// <summary>
		/// Because the class lists ISerializable again, this 'new' method is the one the interface
		/// maps to, so the formatter calls it instead of the base method.
		/// </summary>
		public new void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Version", 2f);
			info.AddValue("ExecutablePath", _executablePath);
			info.AddValue("ServiceName", _serviceName);
			info.AddValue("Arguments", _arguments);
		}
		public ServiceApplicationDefinition(SerializationInfo info, StreamingContext context)
		{
			this._executablePath = info.GetString("ExecutablePath");
			this._serviceName = info.GetString("ServiceName");
			this._arguments = info.GetString("Arguments");
		}
		#endregion
		public string ServiceName
		{
			get { return _serviceName; }
			set { _serviceName = value; }
		}

		public string Arguments
		{ 
			get { return _arguments;}
			set { _arguments = value;}
		}

		public string ExecutablePath
		{ 
			get { return _executablePath;}
			set { _executablePath = value;}
		}
	}

}
