// Stand-in for Quantum Console (QFSW.QC): the command processor. It finds the members that carry [Command] in the
// loaded assemblies and runs a typed line such as `Game.PassDays 3`: the first word names the command (the
// [CommandPrefix] prefixes of the enclosing classes + the member name or alias), the rest are its arguments (a quoted
// string is one argument). It picks the overload by argument count, converts the arguments to the parameter types,
// invokes it and logs what it returns or throws. A command returning IEnumerator<ICommandAction> runs its actions;
// one that waits for input (a Choice) takes the next line typed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace QFSW.QC
{
	public static class QuantumConsoleProcessor
	{
		private sealed class Command
		{
			public string Name;
			public MemberInfo Member;
			public ParameterInfo[] Parameters;
		}

		// A line the console cannot run: logged as an error, without a stack trace.
		private sealed class InputException : Exception
		{
			public InputException(string message) : base(message) { }
		}

		private static Dictionary<string, List<Command>> table;
		private static ActionContext pending;

		public static IEnumerable<string> CommandNames => Table.Keys;

		private static Dictionary<string, List<Command>> Table => table ??= Scan();

		public static void GenerateCommandTable() => table = Scan();

		/// <summary>
		/// Quantum Console's processor throws when a line names no command or its arguments don't
		/// fit; this stub logs the error and returns null instead. While a Choice waits for input,
		/// the whole line is taken as its answer rather than parsed as a command.
		/// </summary>
		public static object InvokeCommand(string commandString)
		{
			try
			{
				if (pending != null)
				{
					ActionContext context = pending;
					pending = null;
					context.input = commandString;
					RunActions(context);
					return null;
				}

				List<string> words = Split(commandString);
				if (words.Count == 0) return null;
				object result = Invoke(words[0], words.Skip(1).ToList());
				Report(result);
				return result;
			}
			catch (InputException e)
			{
				Debug.LogError(e.Message);
				return null;
			}
			catch (Exception e)
			{
				Debug.LogException(e is TargetInvocationException { InnerException: not null } ? e.InnerException : e);
				return null;
			}
		}

		private static Dictionary<string, List<Command>> Scan()
		{
			var commands = new Dictionary<string, List<Command>>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic || assembly.FullName.StartsWith("System") || assembly.FullName.StartsWith("Microsoft")) continue;
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}

				foreach (Type type in types)
				{
					const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
					foreach (MemberInfo member in type.GetMembers(all))
					{
						if (member is MethodInfo { IsGenericMethodDefinition: true }) continue;
						foreach (CommandAttribute attribute in member.GetCustomAttributes<CommandAttribute>())
						{
							string name = Prefix(type) + (string.IsNullOrEmpty(attribute.Alias) ? member.Name : attribute.Alias);
							var command = new Command { Name = name, Member = member, Parameters = (member as MethodInfo)?.GetParameters() };
							if (!commands.TryGetValue(name, out List<Command> overloads)) commands[name] = overloads = new List<Command>();
							overloads.Add(command);
						}
					}
				}
			}

			return commands;
		}

		// The prefixes of the type and the types around it, outermost first.
		private static string Prefix(Type type)
		{
			string prefix = "";
			for (Type t = type; t != null; t = t.DeclaringType)
			{
				foreach (CommandPrefixAttribute attribute in t.GetCustomAttributes<CommandPrefixAttribute>(false))
				{
					prefix = (string.IsNullOrEmpty(attribute.Prefix) ? t.Name : attribute.Prefix) + prefix;
				}
			}

			return prefix;
		}

		private static List<string> Split(string line)
		{
			var words = new List<string>();
			var word = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char c in line ?? "")
			{
				if (c == '"')
				{
					quoted = !quoted;
					any = true;
				}
				else if (char.IsWhiteSpace(c) && !quoted)
				{
					if (any) words.Add(word.ToString());
					word.Clear();
					any = false;
				}
				else
				{
					word.Append(c);
					any = true;
				}
			}

			if (any) words.Add(word.ToString());
			return words;
		}

		private static object Invoke(string name, List<string> args)
		{
			if (!Table.TryGetValue(name, out List<Command> overloads))
			{
				string match = Table.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
				if (match == null) throw new InputException($"No command named {name}.");
				overloads = Table[match];
			}

			InputException conversionError = null;
			foreach (Command command in overloads)
			{
				object[] values;
				try
				{
					values = Convert(command, args);
				}
				catch (InputException e)
				{
					conversionError = e;
					continue;
				}

				if (values == null) continue;
				return Call(command, values);
			}

			throw conversionError ?? new InputException($"No overload of {name} takes {args.Count} argument(s).");
		}

		// The argument values for the command, or null if it takes another number of arguments.
		private static object[] Convert(Command command, List<string> args)
		{
			switch (command.Member)
			{
				case MethodInfo:
					ParameterInfo[] parameters = command.Parameters;
					if (args.Count > parameters.Length || args.Count < parameters.Count(p => !p.IsOptional)) return null;
					return parameters.Select((p, i) => i < args.Count ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
				case PropertyInfo property:
					return args.Count == 0 ? Array.Empty<object>() : args.Count == 1 && property.CanWrite ? new[] { Parse(args[0], property.PropertyType) } : null;
				case FieldInfo field:
					return args.Count == 0 ? Array.Empty<object>() : args.Count == 1 && !field.IsInitOnly ? new[] { Parse(args[0], field.FieldType) } : null;
				default:
					return null;
			}
		}

		private static object Parse(string text, Type type)
		{
			Type underlying = Nullable.GetUnderlyingType(type);
			if (underlying != null)
			{
				if (text == "null") return null;
				type = underlying;
			}

			try
			{
				if (type == typeof(string) || type == typeof(object)) return text;
				if (!type.IsValueType && text == "null") return null;
				if (type.IsEnum) return Enum.Parse(type, text, true);
				if (type == typeof(bool) && int.TryParse(text, out int flag)) return flag != 0;
				return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			}
			catch (Exception e) when (e is FormatException or InvalidCastException or ArgumentException or OverflowException)
			{
				throw new InputException($"Cannot read '{text}' as {type.Name}.");
			}
		}

		private static object Call(Command command, object[] values)
		{
			object target = null;
			bool isStatic = command.Member switch
			{
				MethodInfo m => m.IsStatic,
				PropertyInfo p => (p.GetMethod ?? p.SetMethod).IsStatic,
				FieldInfo f => f.IsStatic,
				_ => true,
			};
			if (!isStatic)
			{
				target = UnityEngine.Object.FindObjectOfType(command.Member.DeclaringType);
				if (target == null) throw new InputException($"No {command.Member.DeclaringType.Name} in the scene for {command.Name}.");
			}

			switch (command.Member)
			{
				case MethodInfo method:
					return method.Invoke(target, values);
				case PropertyInfo property when values.Length == 1:
					property.SetValue(target, values[0]);
					return null;
				case PropertyInfo property:
					return property.GetValue(target);
				case FieldInfo field when values.Length == 1:
					field.SetValue(target, values[0]);
					return null;
				case FieldInfo field:
					return field.GetValue(target);
				default:
					return null;
			}
		}

		private static void Report(object result)
		{
			switch (result)
			{
				case null:
					return;
				case IEnumerator<ICommandAction> actions:
					RunActions(new ActionContext(actions));
					return;
				case Task task:
					task.ContinueWith(t =>
					{
						if (t.IsFaulted) Debug.LogException(t.Exception.InnerException);
						else if (t.GetType().IsGenericType) Report(t.GetType().GetProperty("Result").GetValue(t));
					});
					return;
				default:
					Debug.Log(Format(result));
					return;
			}
		}

		private static string Format(object value) => value switch
		{
			null => "null",
			string s => s,
			IDictionary dictionary => "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(k => Format(k) + ": " + Format(dictionary[k]))) + "}",
			IEnumerable items => "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]",
			_ => value.ToString(),
		};

		// Runs the actions until one waits for input; the next line typed resumes them.
		private static void RunActions(ActionContext context)
		{
			while (true)
			{
				if (context.current != null)
				{
					bool finished = context.current.IsFinished;
					if (context.cancelled) return;
					if (!finished)
					{
						pending = context;
						return;
					}

					context.current = null;
				}

				if (!context.actions.MoveNext()) return;
				context.current = context.actions.Current;
				context.current?.Start(context);
			}
		}
	}
}
