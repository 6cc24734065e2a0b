// Stand-in for Quantum Console (QFSW.QC): the attributes that mark console commands.
using System;

namespace QFSW.QC
{
	// Registers a static member (or a member of a MonoBehaviour in the scene) as a command, under its name or the alias.
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public sealed class CommandAttribute : Attribute
	{
		public readonly string Alias;
		public readonly string Description;

		public CommandAttribute(string aliasOverride = "", string description = "")
		{
			Alias = aliasOverride;
			Description = description;
		}
	}

	// Prefixes the names of the commands declared in the class (and its nested classes); an empty prefix is the class name.
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true, Inherited = false)]
	public sealed class CommandPrefixAttribute : Attribute
	{
		public readonly string Prefix;

		public CommandPrefixAttribute(string prefix = "")
		{
			Prefix = prefix;
		}
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public sealed class CommandDescriptionAttribute : Attribute
	{
		public readonly string Description;

		public CommandDescriptionAttribute(string description)
		{
			Description = description;
		}
	}
}
