/*
 * Creates the Json.NET serializer for Bard data, plus a binder that swaps the assembly name in
 * stored type tags between the editor and core assemblies before the normal type lookup.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using UnityEngine;

namespace Archmage.Bard.Shared
{
    public class BardShared
    {
        public static JsonSerializer GetSerializer()
		{
			// Each call builds a new serializer. Reference preservation brings shared objects back
			// as one instance, and Auto type names tag subclasses held in base-typed fields.
			return JsonSerializer.Create(new JsonSerializerSettings()
			{
				SerializationBinder = new BardSerializationBinder(),
				PreserveReferencesHandling = PreserveReferencesHandling.Objects,
				TypeNameHandling = TypeNameHandling.Auto,
				Formatting = Formatting.Indented,
				MaxDepth = 256
			});
		}
    }
    
    public class BardSerializationBinder : DefaultSerializationBinder
	{
		private const string EditorNamespace = "ArchmageEditor";
		private const string Namespace = "Archmage.Core";

		private bool isInEditor = false;
		
		public override Type BindToType(string assemblyName, string typeName)
		{
			// Only an exact match on one of the two names is rewritten; any other assembly name
			// passes through unchanged.
			if(isInEditor && assemblyName == Namespace)
				assemblyName = EditorNamespace;
			else if(!isInEditor && assemblyName == EditorNamespace)
				assemblyName = Namespace;
			
			return base.BindToType(assemblyName, typeName);
		}
	}
}
