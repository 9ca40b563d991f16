/*
 * Maps each object type to the folder name that the by-object-type path chooser puts in front of
 * the filename. Several types share a folder, such as "Service Broker", "Security" or "Storage",
 * and a few map to an empty string.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser
{
	public static class FolderChooser
	{
		/// <summary>
		/// Path.Combine with an empty folder returns the filename alone, so None, logins,
		/// credentials and crypto keys are placed at the root.
		/// </summary>
		private static readonly IDictionary<ObjectType, string> s_Folders = new Dictionary<ObjectType, string>()
		{
			{ObjectType.None, string.Empty},
			{ObjectType.Table, "Tables"},
			{ObjectType.StoredProcedure, "Stored Procedures"},
			{ObjectType.View, "Views"},
			{ObjectType.Default, "Defaults"},
			{ObjectType.Storage, "Storage"},
			{ObjectType.Function, "Functions"},
			{ObjectType.Role, "Security"},
			{ObjectType.Rule, "Rules"},
			{ObjectType.User, "Security"},
			{ObjectType.Type, "User Defined Types"},
			{ObjectType.Login, string.Empty}, 
			{ObjectType.DatabaseTrigger, "Database Triggers"},
			{ObjectType.Assembly, "Assemblies"},
			{ObjectType.Synonym, "Synonyms"},
			{ObjectType.XMLSchemaCollection, "XMLSchemaCollections"},
			{ObjectType.MessageType, "Service Broker"},
			{ObjectType.Contract, "Service Broker"},
			{ObjectType.Queue, "Service Broker"},
			{ObjectType.Service, "Service Broker"},
			{ObjectType.Route, "Service Broker"},
			{ObjectType.RemoteServiceBinding, "Service Broker"},
			{ObjectType.Dataspace, "Storage"},
			{ObjectType.FileGroup, "Storage"},
			{ObjectType.Credential, string.Empty},
			{ObjectType.CryptoKey, string.Empty},
			{ObjectType.Permission, "Security"},
			{ObjectType.EventNotification, "Service Broker"},
			{ObjectType.Schema, "Security"},
			{ObjectType.ServerTrigger, "Security"},
			{ObjectType.Partition, "Storage"},
			{ObjectType.Data, "Data"},
			{ObjectType.ExtendedProperty, "Extended Properties"},
			{ObjectType.Sequence, "Sequences"},
			{ObjectType.SearchPropertyList, "Search Property Lists"}
		};

		public static string GetDefaultFolder(ObjectType objectType)
		{
			// A type that has no entry in the table throws KeyNotFoundException, so each new
			// object type needs an entry here.
			return s_Folders[objectType];
		}
	}
}
