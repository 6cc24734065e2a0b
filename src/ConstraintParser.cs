/*
 * Turns constraint text such as '[player.gold] > 5' into Constraint objects, and offers helpers
 * that turn operand text into typed values. Parse tries each operator in a fixed order and reads
 * the bracketed field from the left side. When the field sits on the right, it falls back to an
 * inverted constraint. Results are memoized per exact input string in a static cache shared by all
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Defiance;

namespace Archmage
{
	public class ConstraintParser
	{
		/// <summary>
		/// Captures the text inside the first pair of square brackets, which marks a game-field
		/// reference: '[player.gold]' yields 'player.gold'.
		/// </summary>
		private static Regex regex = new Regex(@"\[([^\]]+)\]");
		/// <summary>
		/// Captures the first double-quoted run of at least one character, so an empty pair of
		/// quotes never matches.
		/// </summary>
		private static Regex regexString = new Regex(@"""([^""]+)""");
		/// <summary>
		/// Keyed by the exact, untrimmed input text, so ' [a] &gt; 1' and '[a] &gt; 1' are stored
		/// separately.
		/// </summary>
		private static Dictionary<string, Constraint> cache = new Dictionary<string, Constraint>();

		public static Constraint Parse(string text)
		{
			if (cache.ContainsKey(text))
			{
				return cache[text];
			}

			// Order matters: each two-character operator comes before its one-character prefix.
			// For '[a] <= 3', trying '<' first would split into '[a]' and '= 3' and be accepted
			// with the wrong operand.
			foreach (var (name, constructor) in new List<(string name, Func<Constraint> constructor)>()
			{
				("<=", () => new ConstraintLessThanOrEqualTo()),
				("<", () => new ConstraintLessThan()),
				(">=", () => new ConstraintGreaterThanOrEqualTo()),
				(">", () => new ConstraintGreaterThan()),
				("!=", () => new ConstraintNotEquals()),
				("==", () => new ConstraintEquals()),
				("=", () => new ConstraintEquals()),
				("between", () => new ConstraintBetween()),
				("is one of", () => new ConstraintOneOf()),
			})
			{
				var split = text.Split(name);
				// Exactly two pieces means the operator occurs once. Text containing it twice, or
				// not at all, moves on to the next operator, and null is returned if none fits.
				if (split.Length == 2)
				{
					var leftSide = split[0].Trim();
					var rightSide = split[1].Trim();

					var constraint = constructor();

					constraint.fieldName = ExtractCodeGenExpressionFrom(leftSide);

					constraint.SetOperand(rightSide);

					// No bracketed field on the left, as in '5 < [player.gold]', so the constraint
					// is rebuilt with the sides swapped.
					if (constraint.fieldName == "")
					{
						constraint = CreatedInvertedConstraint(text, leftSide, rightSide, constraint);
					}


					// The inverted branch may return null, and that null is stored too, so later
					// calls with the same text return null straight from the cache.
					cache.Add(text, constraint);

					return constraint;
				}
			}


			return null;
		}

		/// <summary>
		/// For '5 &lt; [player.gold]', this takes 'player.gold' from the right side, swaps in the
		/// CreateOpposite result, and sets '5' as its operand. It logs and yields null when neither
		/// side names a field or no opposite exists.
		/// </summary>
		private static Constraint CreatedInvertedConstraint(string text, string leftSide, string rightSide, Constraint constraint)
		{
			var rightFieldName = ExtractCodeGenExpressionFrom(rightSide);

			if (rightFieldName == "")
			{
				DLogger.Error(738, $"Unable to parse '{text}'. Constraints currently require at least one game-field to be compared to. i.e. [player.gold] > 5 is valid, but 7 > 5 is not.", ProcessTag.EncounterBard);
				constraint = null;
			}
			else
			{
				constraint = constraint.CreateOpposite();

				if (constraint == null)
				{
					DLogger.Error(739, $"Unable to invert '{text}'. Constraints require a field token on the left-hand side, such as '[player.Age] > 34' instead of '37 > 4'.", ProcessTag.EncounterBard);
					return null;
				}

				constraint.fieldName = rightFieldName;
				constraint.SetOperand(leftSide);
			}

			return constraint;
		}

		public static string ExtractCodeGenExpressionFrom(string text)
		{
			// Only the first bracket pair counts, so '[a] + [b]' yields 'a'. An empty string
			// signals that no field was found.
			var match = regex.Match(text);
			if (!match.Success) return "";
			return match.Groups[1].Value;
		}

		public static ConstraintValueNumeric ExtractNumericFrom(string text)
		{
			// Tried in order int, float, field: '3' becomes an int value, '2.5' a float value if
			// TryParseFloatSafely accepts it, and '[hp]' a numeric field reference; anything else
			// yields null.
			if (int.TryParse(text, out var value))
			{
				return new ConstraintValueInt(value);
			}
			else if (Defiance.utility.TryParseFloatSafely(text, out var floatValue))
			{
				return new ConstraintValueFloat(floatValue);
			}
			else
			{
				var fieldName = ExtractCodeGenExpressionFrom(text);
				if (fieldName != "")
				{
					return new ConstraintValueCodeGenNumeric(fieldName);
				}
			}

			return null;
		}

		public static ConstraintValue ExtractValueFrom(string text)
		{
			// Bracketed text is checked first, so here it becomes a general field value and never
			// reaches the numeric field branch of ExtractNumericFrom.
			var fieldName = ExtractCodeGenExpressionFrom(text);
			if (fieldName != "")
			{
				return new ConstraintValueCodeGen(fieldName);
			}

			var numericValue = ExtractNumericFrom(text);
			if (numericValue != null)
			{
				return numericValue;
			}
			else if (text.ToLower() == "true")
			{
				return new ConstraintValueGeneric<bool>(true);
			}
			else if (text.ToLower() == "false")
			{
				return new ConstraintValueGeneric<bool>(false);
			}
			else if (text.Contains("\""))
			{
				var matchString = regexString.Match(text);
				if (matchString.Success)
				{
					var stringValue = matchString.Groups[1].Value;
					return new ConstraintValueGeneric<string>(stringValue);
				}
			}

			// Read as an enum literal from the first and last dot-separated parts. 'A.B.C' looks
			// up type 'Archmage.A' and member 'C'. Type.GetType with a bare name only searches the
			// calling assembly and the core library.
			if (text.Contains("."))
			{
				var leftPart = text.Split(".").FirstOrDefault();
				var rightPart = text.Split(".").LastOrDefault();
				if (leftPart != "")
				{
					var type = Type.GetType("Archmage." + leftPart);
					if (type != null && Enum.TryParse(type, rightPart, out var enumValue))
					{
						// Builds ConstraintValueGeneric<T> for the found enum type by reflection,
						// passing the boxed enum value to its constructor.
						return (ConstraintValue)Activator.CreateInstance(typeof(ConstraintValueGeneric<>).MakeGenericType(new[] { type }), new[] { enumValue });
					}
				}
			}

			return null;
		}
	}
}
