/*
 * Builds TextMeshPro rich-text strings for the UI: colored spans, sprite icons, rarity, stat and
 * school styling, and signed numbers colored by whether they help or hurt. Most helpers funnel
 * into Color(string, string), which wraps text in a color tag and adds the leading '#' that the
 * Colors constants leave out. Combat text goes a different way: stats and buffs map to CombatColor
 * values, which damageColors turns into hex strings. Everything is static, and the only shared
 * state is the lookup tables.
 */
using System;
using Defiance;
using System.Collections.Generic;

namespace Archmage
{
	public static class Tag
	{
		/// <summary>
		/// Hex color strings stored without '#'; some carry two extra alpha digits. Color adds the
		/// '#', while GoodOpen and BadOpen prepend it themselves.
		/// </summary>
		public static class Colors
		{
			public static readonly string Good = "427900";

			public static readonly string Bad = "b22525";

			public static readonly string Gold = "fff082";

			public static readonly string Failure = "b22525";

			public static readonly string Success = "27c652";

			public static readonly string Stamina = "f4c842";

			public static readonly string Time = "995837";

			public static readonly string Skill = "e88630";

			public static readonly string Romance = "d647c5";

			public static readonly string Loyalty = "8c47d6";

			public static readonly string Wood = "b85e00";

			public static readonly string Stone = "acb2b2";

			[Obsolete]
			public static readonly string RedOrange = "EE3A30";

			[Obsolete]
			public static readonly string Yellow = "E99A22";

			[Obsolete]
			public static readonly string Grey = "666666";

			[Obsolete]
			public static readonly string Blue = "595ab5";

			[Obsolete]
			public static readonly string Purple = "452E7F";

			[Obsolete]
			public static readonly string Lime = "B0B735";

			public static readonly string Flavor = "8E8E8EFF";

			public static readonly string SpellEffect = "FFFFFFFF";

			public static readonly string Highlight = "87ff7eff";

			public static readonly string Speaker = "FF7E7EFF";

			public static readonly string Narrator = "8E8E8EFF";

			public static readonly string Better = "c6ff00ff";

			public static readonly string Average = "ffc600ff";

			public static readonly string NotBad = "ff8d4fff";

			public static readonly string SpellTitle = "FFFFFFFF";

			public static readonly string Ara = "EBBFF5FF";

			public static readonly string Field = "8E8E8E";
		}

		/// <summary>
		/// StatOpen indexes this table directly, so only these five stats can be opened; any other
		/// Stat throws KeyNotFoundException.
		/// </summary>
		public static Dictionary<Stat, string> statColorStrings = new Dictionary<Stat, string>
		{
			{ Archmage.Stat.Arcane, "#bb47d8" },
			{ Archmage.Stat.Fire, "#e3682c" },
			{ Archmage.Stat.Ice, "#2a98c7" },
			{ Archmage.Stat.Storm, "#542ec0" },
			{ Archmage.Stat.Earth, "#956840" }
		};

		/// <summary>
		/// Read by School when drawn without an icon and by SchoolOpen; a School outside these five
		/// keys throws on lookup. GetSchoolColor is a separate switch that also covers None.
		/// </summary>
		public static Dictionary<School, string> schoolColors = new Dictionary<School, string>
		{
			{ Archmage.School.Arcane, "#bb47d8" },
			{ Archmage.School.Fire, "#e3682c" },
			{ Archmage.School.Ice, "#2a98c7" },
			{ Archmage.School.Storm, "#542ec0" },
			{ Archmage.School.Earth, "#956840" }
		};

		/// <summary>
		/// Maps elemental stats to combat colors so Stat can reuse CombatColor; a stat missing here
		/// falls back to plain text with a logged error.
		/// </summary>
		public static Dictionary<Stat, CombatColor> statColors = new Dictionary<Stat, CombatColor>
		{
			{
				Archmage.Stat.Arcane,
				Archmage.CombatColor.Purple
			},
			{
				Archmage.Stat.Fire,
				Archmage.CombatColor.Orange
			},
			{
				Archmage.Stat.Ice,
				Archmage.CombatColor.Blue
			},
			{
				Archmage.Stat.Storm,
				Archmage.CombatColor.Teal
			},
			{
				Archmage.Stat.Earth,
				Archmage.CombatColor.Green
			}
		};

		/// <summary>
		/// Lookup behind CombatColor; a key missing here makes CombatColor log an error and return
		/// the text unstyled.
		/// </summary>
		public static Dictionary<CombatColor, string> damageColors = new Dictionary<CombatColor, string>
		{
			{
				Archmage.CombatColor.Red,
				"#f03839"
			},
			{
				Archmage.CombatColor.Yellow,
				"#e6c251"
			},
			{
				Archmage.CombatColor.Pink,
				"#eb669c"
			},
			{
				Archmage.CombatColor.Orange,
				"#df812d"
			},
			{
				Archmage.CombatColor.Teal,
				"#6de8d5"
			},
			{
				Archmage.CombatColor.Purple,
				"#b17ce4"
			},
			{
				Archmage.CombatColor.Blue,
				"#6db5e8"
			},
			{
				Archmage.CombatColor.Green,
				"#33b759"
			},
			{
				Archmage.CombatColor.Grey,
				"#9b9b9b"
			},
			{
				Archmage.CombatColor.None,
				"#000000"
			}
		};

		public static string GetEffectTypeColor(DamageType type)
		{
			// Unlisted damage types throw ArgumentOutOfRangeException, and EffectTypeColor, Damage
			// and ApplyElementalTextColor pass that exception on to their callers.
			return type switch
			{
				Archmage.DamageType.Arcane => "#bb47d8", 
				Archmage.DamageType.Fire => "#e3682c", 
				Archmage.DamageType.Ice => "#6eb0e2", 
				Archmage.DamageType.Earth => "#956840", 
				Archmage.DamageType.Storm => "#542ec0", 
				Archmage.DamageType.Physical => "#9b9b9b", 
				Archmage.DamageType.Celestial => "#aa7d0b", 
				_ => throw new ArgumentOutOfRangeException("type", type, null), 
			};
		}

		public static string GetSchoolColor(School type)
		{
			return type switch
			{
				Archmage.School.Arcane => "#bb47d8", 
				Archmage.School.Fire => "#e3682c", 
				Archmage.School.Ice => "#6eb0e2", 
				Archmage.School.Earth => "#956840", 
				Archmage.School.Storm => "#542ec0", 
				Archmage.School.None => "#9b9b9b", 
				_ => throw new ArgumentOutOfRangeException("type", type, null), 
			};
		}

		public static string EffectTypeColor(DamageType type, string text)
		{
			return Color(GetEffectTypeColor(type), text);
		}

		/// <summary>
		/// Begins with a newline so the divider starts on its own line.
		/// </summary>
		public static string Line()
		{
			return "\n-------------------------";
		}

		public static string Bullet()
		{
			return "•";
		}

		/// <summary>
		/// Only exactly 1 keeps the singular name; 0 and larger counts go through Pluralize, so 1
		/// gives "1 book" and 0 gives "0 " followed by the plural.
		/// </summary>
		public static string Count(ulong value, string singularName)
		{
			string text = value + " ";
			if (value == 1L)
			{
				text += singularName;
			}
			else
			{
				text += singularName.Pluralize();
			}
			return text;
		}

		public static string RarityOpen(Rarity r)
		{
			// Common, Rare, Epic and Legendary open color tags, Uncommon opens a named style, and
			// any other value falls back to the common style.
			if (r == Archmage.Rarity.Common)
			{
				return "<color=#ffffff>";
			}
			if (r == Archmage.Rarity.Uncommon)
			{
				return "<style=uncommon>";
			}
			if (r == Archmage.Rarity.Rare)
			{
				return "<color=#4fd5ff><b>";
			}
			if (r == Archmage.Rarity.Epic)
			{
				return "<color=#595ab5><b>";
			}
			if (r == Archmage.Rarity.Legendary)
			{
				return "<color=#ffed96><b>";
			}
			return "<style=common>";
		}

		public static string RarityClose(Rarity r)
		{
			return "</b></color>";
		}

		/// <summary>
		/// Wraps the enum's own name, so Rare renders as "Rare" in the Rare color.
		/// </summary>
		public static string Rarity(Rarity r)
		{
			return string.Format("{0}{1}{2}", RarityOpen(r), r.ToString(), RarityClose(r));
		}

		public static string Rarity(string s, Rarity r)
		{
			return string.Format("{0}{1}{2}", RarityOpen(r), s, RarityClose(r));
		}

		public static string Field(string s)
		{
			return Color(Colors.Field, s);
		}

		public static string Narrator(string s)
		{
			return Color(Colors.Narrator, s);
		}

		public static string SpellTitle(string title)
		{
			return Color(Colors.SpellTitle, title);
		}

		[Obsolete("Create or use a custom method instead. We aren't using custom TextMeshPro tags anymore.")]
		public static string SurroundWithTag(string textToSurround, string TagName)
		{
			return "<style=" + TagName + ">" + textToSurround + CloseStyle();
		}

		public static string CloseStyle()
		{
			return "</style>";
		}

		public static string StatOpen(Stat s)
		{
			return $"<color={statColorStrings[s]}>";
		}

		public static string StatClose(Stat s)
		{
			return "</color>";
		}

		public static string StatSkillRequirement(Stat s, int needed)
		{
			int playerTotal = (int)Game.Instance.player.GetTotalStatValue(s);
			// The player's total is cast to int and shown in the good color when it meets or
			// exceeds needed: with needed 5, a total of 7 gives a good "(7)" and a total of 4 a
			// bad "(4)". HandleAnimal gets its display name spelled out; other stats use
			// ToSpacedString.
			return string.Format("{0} {1} {2} ({3})", Field("Requires:"), (s == Archmage.Stat.HandleAnimal) ? "Animal Handling" : s.ToSpacedString(), needed, (playerTotal - needed >= 0) ? Good(playerTotal) : Bad(playerTotal));
		}

		public static string School(School s, bool withIcon = true)
		{
			string text = "";
			// With an icon, only the sprite named after the school is returned, with no text;
			// without one, the name is colored from schoolColors.
			if (withIcon)
			{
				text += Icon(s.ToString());
				return text;
			}
			return Color(schoolColors[s], s.ToString());
		}

		public static string SchoolOpen(School s)
		{
			return "<color=" + schoolColors[s] + ">";
		}

		public static string SchoolClose(School s)
		{
			return "</color>";
		}

		public static string IconWeight()
		{
			return Icon("weight");
		}

		public static string IconGold()
		{
			return Icon("gold");
		}

		/// <summary>
		/// Quest icons carry their own tint attribute; the default tint applies when the caller
		/// passes none.
		/// </summary>
		public static string IconQuest(string tint = "#FFD74E")
		{
			return "<sprite name=\"quest\" color=\"" + tint + "\">";
		}

		public static string IconJobQuest(string tint = "#FFFFFF")
		{
			return "<sprite name=\"jobquest\" color=\"" + tint + "\">";
		}

		public static string IconWood()
		{
			return Icon("wood");
		}

		public static string IconStone()
		{
			return Icon("stone");
		}

		public static string IconStamina()
		{
			return Icon("stamina");
		}

		public static string IconTime()
		{
			return Icon("time");
		}

		public static string IconRelationship()
		{
			return Icon("relationship");
		}

		public static string IconRelationshipBad()
		{
			return Icon("relationshipbad");
		}

		public static string IconWill()
		{
			return Icon("will");
		}

		public static string AP()
		{
			return "<sprite name=\"actionpoint\">";
		}

		public static string Ara()
		{
			return "<sprite name=\"arapoint\">";
		}

		public static string AP(int count)
		{
			string text = "";
			// Repeats the action-point sprite count times; zero or negative counts give an empty
			// string.
			for (int i = 0; i < count; i++)
			{
				text += AP();
			}
			return text;
		}

		public static string Icon(string iconName)
		{
			return "<sprite name=\"" + iconName + "\">";
		}

		public static string Flavor(string text)
		{
			return Color(Colors.Flavor, text);
		}

		public static string SkillOpen()
		{
			return string.Format("<color=#{0}>", Colors.Skill);
		}

		public static string SkillClose()
		{
			return "</color>";
		}

		public static string Skill(string s, bool appendSkill = true)
		{
			return string.Format("{0}{1}{2}{3}", SkillOpen(), s, appendSkill ? " Skill" : "", SkillClose());
		}

		public static string Wood(int g, bool withicon = true)
		{
			// N0 formats with the current culture's group separator and no decimals, so 1234
			// becomes "1,234" under an English culture, and the icon is appended after it.
			return Wood(g.ToString("N0"), withicon);
		}

		public static string Wood(string s, bool withicon = true)
		{
			if (withicon)
			{
				return Color(Colors.Wood, s) + " " + IconWood();
			}
			return Color(Colors.Wood, s);
		}

		public static string Stone(int g, bool withicon = true)
		{
			return Stone(g.ToString("N0"), withicon);
		}

		public static string Stone(string s, bool withicon = true)
		{
			if (withicon)
			{
				return Color(Colors.Stone, s) + " " + IconStone();
			}
			return Color(Colors.Stone, s);
		}

		public static string Gold(int g, bool withicon = true)
		{
			return Gold(g.ToString("N0"), withicon);
		}

		public static string Gold(string s, bool withicon = true)
		{
			if (withicon)
			{
				return Color(Colors.Gold, s) + " " + IconGold();
			}
			return Color(Colors.Gold, s);
		}

		public static string Time(int s, bool withicon = true)
		{
			// Appends "hrs" to the number, so 3 becomes "3hrs"; unlike Wood, Stone and Gold, time
			// and stamina put the icon before the value.
			return Time($"{s}hrs", withicon: withicon);
		}

		public static string Time(string s, bool withicon = true)
		{
			if (withicon)
			{
				return IconTime() + " " + Color(Colors.Time, s);
			}
			return Color(Colors.Time, s);
		}

		/// <summary>
		/// Weight has no color, only the number followed by the weight icon.
		/// </summary>
		public static string Weight(int s)
		{
			return s + " " + IconWeight();
		}

		public static string Stamina(int s, bool withicon = true)
		{
			return Stamina($"{s}", withicon: withicon);
		}

		public static string Stamina(string s, bool withicon = true)
		{
			if (withicon)
			{
				return IconStamina() + " " + Color(Colors.Stamina, s);
			}
			return Color(Colors.Stamina, s);
		}

		public static string Relationship(int s, bool withicon = true)
		{
			// Zero and positive values take the success color with a sign from PlusMinus. Negative
			// values already carry their minus sign from Concat and use the failure color and the
			// bad icon.
			if (s >= 0)
			{
				return Relationship(PlusMinus(s), withicon);
			}
			return RelationshipBad(string.Concat(s), withicon);
		}

		public static string Relationship(string s, bool withicon = true)
		{
			if (withicon)
			{
				return IconRelationship() + " " + Success(s);
			}
			return Success(s);
		}

		public static string RelationshipBad(string s, bool withicon = true)
		{
			if (withicon)
			{
				return IconRelationshipBad() + " " + Failure(s);
			}
			return Failure(s);
		}

		public static string Success(string s)
		{
			return Color(Colors.Success, s);
		}

		public static string Failure(string s)
		{
			return Color(Colors.Failure, s);
		}

		private static string GoodOpen()
		{
			return "<color=#" + Colors.Good + ">";
		}

		private static string GoodClose()
		{
			return "</color>";
		}

		private static string BadOpen()
		{
			return "<color=#" + Colors.Bad + ">";
		}

		private static string BadClose()
		{
			return "</color>";
		}

		/// <summary>
		/// Zero counts as good here, since only values below zero open the bad tag.
		/// </summary>
		public static string GoodBadOpen(float f)
		{
			if (f < 0f)
			{
				return BadOpen();
			}
			return GoodOpen();
		}

		public static string GoodBad(string text, bool isGood)
		{
			if (isGood)
			{
				return GoodOpen() + text + GoodClose();
			}
			return BadOpen() + text + BadClose();
		}

		public static string PlusMinus(float adjust, bool toInt = false)
		{
			// With toInt, the float is truncated toward zero before formatting, so 2.9 is
			// formatted as 2.
			return (toInt ? (int)adjust : adjust).ToStringPlusMinus(false, false);
		}

		public static string GoodBadNumber(float adjust, bool toInt = false, bool flip = false)
		{
			// Flip hands off to GoodBadNumberReverse, where increases are bad.
			if (flip)
			{
				return GoodBadNumberReverse(adjust, toInt);
			}
			// The branch is chosen before toInt truncates, so 0.7 with toInt prints a good "+0";
			// exactly 0 returns an uncolored "0". Negatives need no added sign.
			if (adjust > 0f)
			{
				return $"{GoodOpen()}+{(toInt ? ((int)adjust) : adjust)}{GoodClose()}";
			}
			if (adjust < 0f)
			{
				return $"{BadOpen()}{(toInt ? ((int)adjust) : adjust)}{BadClose()}";
			}
			return "0";
		}

		public static string GoodBadNumberReverseNoSymbol(float adjust, bool toInt = false)
		{
			// Negative is good here, and positive values get no plus sign, so 3 renders as a bad
			// "3" and -3 as a good "-3".
			if (adjust < 0f)
			{
				return $"{GoodOpen()}{(toInt ? ((int)adjust) : adjust)}{GoodClose()}";
			}
			if (adjust > 0f)
			{
				return $"{BadOpen()}{(toInt ? ((int)adjust) : adjust)}{BadClose()}";
			}
			return "0";
		}

		public static string GoodBadNumberReverse(float adjust, bool toInt = false)
		{
			// Mirror of GoodBadNumber: a rise gets a "+" and the bad color, a fall gets the good
			// color, and zero gives a plain "0".
			if (adjust > 0f)
			{
				return $"{BadOpen()}+{(toInt ? ((int)adjust) : adjust)}{BadClose()}";
			}
			if (adjust < 0f)
			{
				return $"{GoodOpen()}{(toInt ? ((int)adjust) : adjust)}{GoodClose()}";
			}
			return "0";
		}

		public static string GoodBadNumberOrNothing(float adjust, string description, bool toInt = false)
		{
			// An empty description selects the format without the trailing space and fourth
			// placeholder, so the result is just the signed, colored number.
			string text = (description.IsEmpty() ? "{0}{1}{2}" : "{0}{1}{2} {3}");
			if (adjust > 0f)
			{
				return string.Format(text, GoodOpen(), adjust.ToStringPlusMinus(truncateZeroes: false, toInt), GoodClose(), description);
			}
			if (adjust < 0f)
			{
				return string.Format(text, BadOpen(), adjust.ToStringPlusMinus(truncateZeroes: false, toInt), BadClose(), description);
			}
			// Zero yields an empty string rather than "0", letting callers leave the entry out
			// entirely.
			return "";
		}

		public static string Bad(string s)
		{
			return Color(Colors.Bad, s);
		}

		public static string Bad(int i)
		{
			return Bad(i.ToString());
		}

		public static string Bad(float f)
		{
			return Bad(f.ToString());
		}

		public static string NotBad(string s)
		{
			return Color(Colors.NotBad, s);
		}

		public static string Average(string s)
		{
			return Color(Colors.Average, s);
		}

		public static string Better(string s)
		{
			return Color(Colors.Better, s);
		}

		public static string Good(string s)
		{
			// Builds the tag through GoodOpen, which uses the same Colors.Good value that Color
			// would.
			return $"{GoodOpen()}{s}{GoodClose()}";
		}

		public static string Good(int s)
		{
			return Good(s.ToString());
		}

		public static string Romance(int s)
		{
			return Romance(s.ToString());
		}

		public static string Romance(string s)
		{
			return Color(Colors.Romance, s);
		}

		public static string Loyalty(int s)
		{
			return Loyalty(s.ToString());
		}

		public static string Loyalty(string s)
		{
			return Color(Colors.Loyalty, s);
		}

		public static string Highlight(string textToSurround)
		{
			return Color(Colors.Highlight, textToSurround);
		}

		public static string SpellEffect(string textToSurround)
		{
			return Color(Colors.SpellEffect, textToSurround);
		}

		public static string Ara(string s)
		{
			return Color(Colors.Ara, s);
		}

		public static string HighlightYellow(string textToSurround)
		{
			return Color(Colors.Yellow, textToSurround);
		}

		public static string TitleOpen()
		{
			return "<size=125%><b>";
		}

		public static string TitleClose()
		{
			return "</b></size>";
		}

		public static string Title(string s)
		{
			return $"{TitleOpen()}{s}{TitleClose()}";
		}

		public static string TownName(string s)
		{
			return $"{"<color=#ffef3cff><b>"}{s}{"</b></color>"}";
		}

		public static string Color(string color, string s)
		{
			// The color must be non-empty, since its first character is read. A leading '#' is
			// added when missing, so "b22525" and "#b22525" give the same tag.
			if (color[0] != '#')
			{
				color = "#" + color;
			}
			return $"<color={color}>{s}</color>";
		}

		public static string Color(UnityEngine.Color color, string s, string alpha = "ff")
		{
			// ToHtmlStringRGB yields six hex digits without '#', and alpha adds two more, so pure
			// red with the default alpha becomes "#FF0000ff".
			return Color(UnityEngine.ColorUtility.ToHtmlStringRGB(color) + alpha, s);
		}

		public static string DropInitial(string s)
		{
			// A leading letter is enlarged in a decorative font and the rest of the string follows
			// it; otherwise the whole string is prefixed with a bold tag. An empty string throws
			// when its first character is read.
			if (char.IsLetter(s[0]))
			{
				return $"{"<line-height=1em><color=#690519FF><font=\"Fancy FleurCornerCaps SDF\"><size=2.5em>"}{s[0].ToString()}{"</size></voffset></font></color>"}{s.Substring(1)}";
			}
			return $"<b>{s}";
		}

		public static string Buff(string text)
		{
			// Uses a fixed inline color rather than a Colors constant.
			return "<color=#E2E537FF>" + text + "</color>";
		}

		public static string Damage(DamageType type, float damage)
		{
			// Produces text such as "12 Fire Damage" in the type's color; the float prints in its
			// default format.
			return EffectTypeColor(type, $"{damage} {type} Damage");
		}

		public static string BattleTurn(string text)
		{
			return Color(Colors.Highlight, text);
		}

		public static string BattleRound(string text)
		{
			return Color(Colors.Highlight, text);
		}

		public static string ApplyElementalTextColor(string text, List<DamageType> effectType)
		{
			// Null or empty lists are colored as Physical; otherwise only the first damage type is
			// used, so a Fire-then-Ice list reads in the Fire color.
			if (effectType == null || effectType.Count == 0)
			{
				return EffectTypeColor(Archmage.DamageType.Physical, text);
			}
			return EffectTypeColor(effectType[0], text);
		}

		public static string ApplySpellUpgradeColor(string text)
		{
			return "<color=#" + Colors.Yellow + ">" + text + "</color>";
		}

		public static string CombatColor(string text, CombatColor color)
		{
			if (!damageColors.ContainsKey(color))
			{
				DLogger.Error(794, $"The color '{color}' isn't a supported combat log color. Defaulting to plain text.", ErrorSeverity.Important, ProcessTag.Text);
				return text;
			}
			// Comparing with 0 checks the enum's zero value; a color with that value returns the
			// text unwrapped.
			if (color != 0)
			{
				string str = damageColors[color];
				return "<color=" + str + ">" + text + "</color>";
			}
			return text;
		}

		public static string Stat(string text, Stat stat)
		{
			if (!statColors.ContainsKey(stat))
			{
				DLogger.Error(795, $"The stat '{stat}' doesn't have a combat specific color. Defaulting to plain text.", ErrorSeverity.Important, ProcessTag.Text);
				return text;
			}
			return CombatColor(text, statColors[stat]);
		}

		public static string Buff(string text, Buff buff)
		{
			// Buffs with no combat color skip the lookup and stay plain.
			if (buff.color == Archmage.CombatColor.None)
			{
				return text;
			}
			return CombatColor(text, buff.color);
		}

		public static string DamageType(string text, DamageType effectType)
		{
			// Only Physical differs: it maps to Grey, and every other damage type is drawn in
			// Purple.
			return CombatColor(text, (effectType == Archmage.DamageType.Physical) ? Archmage.CombatColor.Grey : Archmage.CombatColor.Purple);
		}
	}
}
