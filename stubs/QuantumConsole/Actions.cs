// Stand-in for Quantum Console (QFSW.QC, QFSW.QC.Actions): the actions a command can yield. Text goes to the log;
// a Choice lists its items and takes the next line typed (the item's number or text).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QFSW.QC
{
	public interface ICommandAction
	{
		bool IsFinished { get; }

		void Start(ActionContext context);
	}

	public sealed class ActionContext
	{
		internal readonly IEnumerator<ICommandAction> actions;
		internal ICommandAction current;
		internal string input;
		internal bool cancelled;

		internal ActionContext(IEnumerator<ICommandAction> actions)
		{
			this.actions = actions;
		}

		// The line typed since the action started, if any.
		public bool TryReadLine(out string line)
		{
			line = input;
			input = null;
			return line != null;
		}

		// Ends the running command.
		public void Cancel() => cancelled = true;
	}
}

namespace QFSW.QC.Actions
{
	public class Value : ICommandAction
	{
		private readonly object value;

		public Value(object value, bool newline = true)
		{
			this.value = value;
		}

		public bool IsFinished => true;

		public void Start(ActionContext context) => Debug.Log(value);
	}

	public class Typewriter : ICommandAction
	{
		private readonly string text;

		public Typewriter(string text)
		{
			this.text = text;
		}

		public bool IsFinished => true;

		public void Start(ActionContext context) => Debug.Log(text);
	}

	// Headless, there is no frame to wait for between the command's steps.
	public class WaitFrame : ICommandAction
	{
		public bool IsFinished => true;

		public void Start(ActionContext context) { }
	}

	public class Choice<T> : ICommandAction
	{
		public class Config
		{
			public string ItemFormat = "{0}";
			public string Delimiter = " ";
			public Color SelectedColor;
		}

		private readonly List<T> choices;
		private readonly Action<T> onSelect;
		private readonly Config config;
		private ActionContext context;
		private bool selected;

		public Choice(IEnumerable<T> choices, Action<T> onSelect) : this(choices, onSelect, new Config()) { }

		public Choice(IEnumerable<T> choices, Action<T> onSelect, Config config)
		{
			this.choices = choices.ToList();
			this.onSelect = onSelect;
			this.config = config;
		}

		public void Start(ActionContext context)
		{
			this.context = context;
			Debug.Log(string.Join(config.Delimiter, choices.Select((c, i) => string.Format(config.ItemFormat, c, i))));
		}

		// An answer that names no item cancels the command.
		public bool IsFinished
		{
			get
			{
				if (selected || context == null || !context.TryReadLine(out string line)) return selected;
				line = line.Trim();
				int index = int.TryParse(line, out int number) && number >= 0 && number < choices.Count
					? number
					: choices.FindIndex(c => string.Equals(c?.ToString(), line, StringComparison.OrdinalIgnoreCase));
				if (index < 0)
				{
					Debug.Log($"'{line}' is none of the choices; the command was cancelled.");
					context.Cancel();
					return false;
				}

				selected = true;
				onSelect(choices[index]);
				return true;
			}
		}
	}
}
