using Defiance;
using Defiance.SaveSystem;
using DG.Tweening;
using QFSW.QC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using static Defiance.FormulaParser;
using Random = UnityEngine.Random;

namespace Archmage
{
	[Obsolete("We have some static methods here, but other than that we're free to start deleting this.")]
	public partial class Spell
	{
		#region data members

		[Design] public string baseName;
		[Design] public string id;
		[Design] public string icon;
		[Design] public School school;
		[Design] public float tier1EffectValue1;
		[Design] public float tier1EffectValue2;
		[Design] public float tier1EffectValue3;
		[Design] public float tier2EffectValue1;
		[Design] public float tier2EffectValue2;
		[Design] public float tier2EffectValue3;
		[Design] public float tier3EffectValue1;
		[Design] public float tier3EffectValue2;
		[Design] public float tier3EffectValue3;
		
		[Design] public string effectWorld1PowerFormula;
		protected Token effectWorld1PowerFormulaParsed;
		[Design] public string effectWorld2PowerFormula;
		protected Token effectWorld2PowerFormulaParsed;
		[Design] public string effectWorld3PowerFormula;
		protected Token effectWorld3PowerFormulaParsed;

		[Design] public bool staticEndurance;
		[Design] public float staticEnduranceCost;
		
		[Design][Obsolete] protected string formulaWorld;
		[Design] protected string formulaMilitary;
		[Design] protected string formulaBuilding;
		[Design] protected string formulaPopulation;
		[Design] protected string formulaEconomy;
		[Design] protected string formulaUnrest;

		public List<CastOptionCategory> castOptionGroups = new List<CastOptionCategory>();

		protected Token formulaParsedWorld;
		protected Token formulaParsedMilitary;
		protected Token formulaParsedBuilding;
		protected Token formulaParsedPopulation;
		protected Token formulaParsedEconomy;
		protected Token formulaParsedUnrest;
		[Design] protected float militaryParsedEffectiveness;

		[Design] public List<Vector3> targetPattern = new List<Vector3>();

		[Design] public int stealthDifficulty = 20;
		[Design] public bool isHostile;
		
		[Design] public string worldDescription;
		public bool attemptingStealth;
		public bool stealthSuccess;
		[Obsolete] public bool isCrit;
		[Obsolete] public Character caster;

		private static List<Spell> availableSpells;
		public Location castLocation;

		#endregion
		#region properties

		public string GetName() => Rank != RankType.Normal ? $"{Rank} {baseName}" : baseName;

		public RankType Rank => RankType.Normal;

		#endregion
		#region worldcast stats methods

		/// <summary>
		/// Builds the tooltip text for a town attack; short range multiplies every effect, long
		/// range reduces building, population and economy by the town's military instead.
		/// </summary>
		public virtual string GetStatsTownAttack()
		{
			Town town = null;
			if (castLocation != null)
			{
				town = Game.Instance.world.GetTown(castLocation.Position);
			}

			if (town == null)
				return "No town to target in this location.\n";

			// military damage
			float militaryDamageMin = CalculateFormulaMin(formulaParsedMilitary);
			float militaryDamageMax = CalculateFormulaMax(formulaParsedMilitary);

			// building damage
			float buildingDamageMin;
			float buildingDamageMax;

			// population
			float populationDamageMin;
			float populationDamageMax;

			// economy
			float economyDamageMin;
			float economyDamageMax;

			// unrest
			float unrestDamageMin = CalculateFormulaMin(formulaParsedUnrest);
			float unrestDamageMax = CalculateFormulaMax(formulaParsedUnrest);

			// Short range means the target town is the player's current location; this test must
			// match the one in ApplyTownDamage so the preview agrees with the real cast.
			if (town == Game.Instance.player.currentLocation)
			{
				// Inside town
				buildingDamageMin = CalculateFormulaMin(formulaParsedBuilding);
				buildingDamageMax = CalculateFormulaMax(formulaParsedBuilding);

				// population
				populationDamageMin = CalculateFormulaMin(formulaParsedPopulation);
				populationDamageMax = CalculateFormulaMax(formulaParsedPopulation);

				// economy
				economyDamageMin = CalculateFormulaMin(formulaParsedEconomy);
				economyDamageMax = CalculateFormulaMax(formulaParsedEconomy);

				// immediate cast
				militaryDamageMin *= Constants.spellShortRangeMultiplier;
				militaryDamageMax *= Constants.spellShortRangeMultiplier;

				buildingDamageMin *= Constants.spellShortRangeMultiplier;
				buildingDamageMax *= Constants.spellShortRangeMultiplier;

				populationDamageMin *= Constants.spellShortRangeMultiplier;
				populationDamageMax *= Constants.spellShortRangeMultiplier;

				economyDamageMin *= Constants.spellShortRangeMultiplier;
				economyDamageMax *= Constants.spellShortRangeMultiplier;

				unrestDamageMin *= Constants.spellShortRangeMultiplier;
				unrestDamageMax *= Constants.spellShortRangeMultiplier;
			}
			else
			{
				// Long range
				buildingDamageMin = CalculateMilitaryAdjustedFormulaMin(formulaParsedBuilding, town);
				buildingDamageMax = CalculateMilitaryAdjustedFormulaMax(formulaParsedBuilding, town);

				// population
				populationDamageMin = CalculateMilitaryAdjustedFormulaMin(formulaParsedPopulation, town);
				populationDamageMax = CalculateMilitaryAdjustedFormulaMax(formulaParsedPopulation, town);

				// economy
				economyDamageMin = CalculateMilitaryAdjustedFormulaMin(formulaParsedEconomy, town);
				economyDamageMax = CalculateMilitaryAdjustedFormulaMax(formulaParsedEconomy, town);
			}

			// Building damage is a percent chance per building, so it is clamped to 0..100 for
			// display.
			buildingDamageMin = Mathf.Clamp(buildingDamageMin, 0, 100);
			buildingDamageMax = Mathf.Clamp(buildingDamageMax, 0, 100);

			StringBuilder builder = new StringBuilder();

			builder.AppendLine(GetStatsTargetLocation());
			builder.AppendLine(GetHostilityDescription());
			builder.AppendLine(GetRangeDescription());


			// Lines are skipped when the truncated max is zero, so a max of 0.7 hides the line
			// entirely.
			if ((int)militaryDamageMax != 0)
				builder.AppendLine("• " + Tag.SpellEffect($"{GetRangeString(militaryDamageMin, militaryDamageMax)} Military Damage"));

			if ((int)buildingDamageMax != 0)
				builder.AppendLine("• " + Tag.SpellEffect($"{GetRangeString(buildingDamageMin, buildingDamageMax)}% Chance of Building Damage"));

			if ((int)populationDamageMax != 0)
				builder.AppendLine("• " + Tag.SpellEffect($"{GetRangeString(populationDamageMin, populationDamageMax)} Citizens Killed"));

			if ((int)economyDamageMax != 0)
				builder.AppendLine("• " + Tag.SpellEffect($"{GetRangeString(economyDamageMin, economyDamageMax)} Damage to Economy"));

			if ((int)unrestDamageMax != 0)
				builder.AppendLine("• " + Tag.SpellEffect($"Increase Unrest by {GetRangeString(unrestDamageMin, unrestDamageMax)}"));

			return builder.ToString();
		}

		public string GetRangeString(float min, float max)
		{
			// Shows a single number when both ends truncate to the same integer, e.g. 3.2 and 3.9
			// print as "4" (N0 rounds while the test truncates).
			return (int)min != (int)max ? $"{min:N0} - {max:N0}" : $"{max:N0}";
		}

		public virtual bool IsHostileWorldAction() => isHostile;

		public virtual string GetStatsTargetLocation()
		{
			return $"Currently targeting: {GetLocationInfo(castLocation)}";
		}

		public virtual string GetHostilityDescription()
		{
			// The null-coalesce keeps an empty string in the builder if the tag helper returns
			// null.
			return IsHostileWorldAction() ? Tag.Bad("Hostile Action! Town will attempt to retaliate!") ?? string.Empty : string.Empty;
		}

		public virtual string GetRangeDescription()
		{
			Town town = null;
			if (castLocation != null)
			{
				town = Game.Instance.world.GetTown(castLocation.Position);
			}

			if (town == null)
				return "";

			if (town == Game.Instance.player.currentLocation)
			{
				return Tag.Bullet() + " " + Tag.SpellEffect($"Casting Range: Short, Power x{Constants.spellShortRangeMultiplier:N0}");
			}

			return Tag.Bullet() + " " + Tag.SpellEffect($"Casting Range: Long");
		}

		public virtual string GetMapTargetTooltip()
		{
			return HUDController.Instance.hexMapUI.GetLocationUnderMouse().GetToolTip();
		}

		public virtual string GetMapTargetPrompt(Location location)
		{
			return $"Target: {GetLocationInfo(location)}";
		}

		private string GetLocationInfo(Location location)
		{
			if (location == null)
				return string.Empty;

			string text = string.Empty;
			Town town = null;
			if (location != null)
			{
				town = Game.Instance.world.GetTown(location.Position);
			}
			
			if (town == null)
			{
				text += location;
			}
			else
				text += $"{town} (Town)";

			return text;
		}

		#endregion

		#region general methods

		/// <summary>
		/// The power level is ignored; the cost is the static cost when set, otherwise a flat 5.
		/// </summary>
		public float GetPlayerStaminaCost(SpellPowerLevel powerLevel)
		{
			if (staticEndurance)
				return staticEnduranceCost;
			return 5;
		}

		public float GetPlayerStaminaCost() => GetPlayerStaminaCost(GetCastLevel());

		/// <summary>
		/// Returns the value of a specific effect for this spell
		/// </summary>
		/// <param name="effectNumber">The effect to retrieve the value for</param>
		/// <param name="mode">The calculation mode for the expression</param>
		protected float GetWorldEffectValue(int effectNumber = 1, Mode mode = Mode.Regular)
		{
			// Get the correct formula
			Token formula = GetWorldEffectFormula(effectNumber);

			// Get the tier
			int tierNumber = (int)GetCastLevel() + 1;

			// Get spell school power
			float schoolPower = GetSpellSchoolPower();

			// Get the effect value
			float effectValue = GetEffectValue(effectNumber, tierNumber);

			// Evaluate
			return FormulaInternalEvaluate(formula, mode, schoolPower, effectValue);
		}

		/// <summary>
		/// Retrieves the parsed version of the world effect formula
		/// </summary>
		/// <param name="effectNumber">The effect number to retrieve</param>
		/// <returns>The parsed formula</returns>
		protected Token GetWorldEffectFormula(int effectNumber)
		{
			switch (effectNumber)
			{
				case 1:
					return effectWorld1PowerFormulaParsed;
				case 2:
					return effectWorld2PowerFormulaParsed;
				case 3:
					return effectWorld3PowerFormulaParsed;
				default:
					// Any effect number other than 2 or 3 falls back to the first formula.
					return effectWorld1PowerFormulaParsed;
			}
		}

		public SpellPowerLevel GetCastLevel()
		{
			return SpellPowerLevel.Low;
		}

		public float GetSpellSchoolPower()
		{
			// A missing caster is replaced by the player and kept, so later calls reuse it.
			if (caster == null)
				caster = Game.Instance.player;

			float schoolPower = 0;
			if (school != School.None)
			{
				schoolPower = caster.GetTotalSchoolStatValue(school);
			}

			return schoolPower;
		}

		/// <summary>
		/// For validation purposes only
		/// </summary>
		/// <param name="value">The value to pass to the formulae</param>
		/// <returns>true if all formulas could be evaluated</returns>
		public bool IsEveryFormulaValid(float value = 1)
		{
			bool success = true;

			List<ValueTuple<string, string>> formulas = new List<ValueTuple<string, string>>()
			{
				("formulaBuilding", formulaBuilding),
				("formulaEconomy", formulaEconomy),
				("formulaMilitary", formulaMilitary),
				("formulaPopulation", formulaPopulation),
				("formulaUnrest", formulaUnrest),
				("formulaWorld", formulaWorld),
			};

			foreach ((var name, var formula) in formulas)
			{
				Token parsedFormula = FormulaParser.Parse(formula);
				success = success && DLogger.TryCatchHelper(() => { parsedFormula.Evaluate(value, 0, Mode.Regular); }, () => $"validating {name} formula general evaluation: {formula}");
				success = success && DLogger.TryCatchHelper(() => { parsedFormula.EvaluateMin(value, 0); }, () => $"validating {name} formula min evaluation: {formula}");
				success = success && DLogger.TryCatchHelper(() => { parsedFormula.EvaluateMax(value, 0); }, () => $"validating {name} formula max evaluation: {formula}");
			}

			return success;
		}
		#endregion methods

		#region private methods
		/// <summary>
		/// Private method to evaluate the value of a specific effect for this spell
		/// </summary>
		private float GetEffectValue(int effectNumber, int tierNumber)
		{
			if (effectNumber == 1)
			{
				if (tierNumber == 1)
					return tier1EffectValue1;
				if (tierNumber == 2)
					return tier2EffectValue1;
				if (tierNumber == 3)
					return tier3EffectValue1;
			}
			if (effectNumber == 2)
			{
				if (tierNumber == 1)
					return tier1EffectValue2;
				if (tierNumber == 2)
					return tier2EffectValue2;
				if (tierNumber == 3)
					return tier3EffectValue2;
			}
			if (effectNumber == 3)
			{
				if (tierNumber == 1)
					return tier1EffectValue3;
				if (tierNumber == 2)
					return tier2EffectValue3;
				if (tierNumber == 3)
					return tier3EffectValue3;
			}

			// Effect or tier numbers outside 1..3 log an error and yield 0.
			DLogger.Error(791, "No effect number matching the requested values.");
			return 0;
		}

		/// <summary>
		/// Private method to shortcut the call to Evaluate an expression
		/// </summary>
		/// <param name="token">The parsed formula to use</param>
		/// <param name="mode">The evaluation mode</param>
		/// <param name="power">The school power</param>
		/// <param name="castLevel">The cast level (1,2,3)</param>
		/// <returns>The result of the evaluation</returns>
		private int FormulaInternalEvaluate(Token token, Mode mode, float power, float castLevel)
		{
			float adjustedPower = power;
			// A crit doubles the power and truncates it to an integer before evaluation.
			if (isCrit)
				adjustedPower = (int)(adjustedPower * 200f.ToPercent());
			// The result is truncated to int, so fractional formula results are lost for every
			// caller.
			return (int)token.Evaluate(mode,new float[] { adjustedPower, castLevel });
		}

		#endregion methods
		#region formula methods

		public float CalculateFormulaEffect(Token formula, Mode mode = Mode.Regular)
		{
			return FormulaInternalEvaluate(formula, mode, GetSpellSchoolPower(), (int)GetCastLevel() + 1);
		}

		public float CalculateFormulaMin(Token formula)
		{
			return CalculateFormulaEffect(formula, Mode.Min);
		}

		public float CalculateFormulaMax(Token formula)
		{
			return CalculateFormulaEffect(formula, Mode.Max);
		}

		public float CalculateMilitaryAdjustedFormulaEffect(Token formula, Town town)
		{
			float effect = CalculateFormulaEffect(formula, Mode.Regular);
			return AdjustForMilitary(effect, town);
		}

		public float CalculateMilitaryAdjustedFormulaMin(Token formula, Town town)
		{
			float effect = CalculateFormulaMin(formula);
			return AdjustForMilitary(effect, town);
		}

		public float CalculateMilitaryAdjustedFormulaMax(Token formula, Town town)
		{
			float effect = CalculateFormulaMax(formula);
			return AdjustForMilitary(effect, town);
		}

		/// <summary>
		/// Reduces an effect by the town's military, scaled by the military effectiveness
		/// </summary>
		private float AdjustForMilitary(float effect, Town town)
		{
			// Example: military 40 with effectiveness 0.5 gives a reduction of 0.2, so an effect
			// of 10 becomes 8; military above 100/effectiveness makes the result negative.
			float reduction = town.GetMilitary() / 100f * militaryParsedEffectiveness;
			return effect * (1f - reduction);
		}

		#endregion
		#region shared world stuff

		/// <summary>
		/// Casts this spell on the world map
		/// </summary>
		public virtual void CastOnWorld()
		{
			InventorySystemWindow.RefreshShowingInventories();

			Messenger<Spell>.Broadcast(Events.OnSpellCast, this);
		}

		/// <summary>
		/// Attacks the targets at the given location
		/// </summary>
		/// <param name="location">The target location</param>
		protected void AttackArea(Location location)
		{
			// Create the object to contain the result of this attack
			WorldCastResultData data = new WorldCastResultData();
			data.spellCast = this;
			data.hostile = true;
			
			// Apply room damage
			TryAttackLocationTargets(location,ref data);

			// Schedule the result scene after the spell effect has concluded
			Messenger<WorldCastResultData>.Broadcast(Events.ShowWorldCastSummary, data);
		}

		/// <summary>
		/// Attempts to attack any buildings at the given location
		/// </summary>
		protected void TryAttackLocationTargets(Location location, ref WorldCastResultData data)
		{
			Town town = null;
			if (location != null)
			{
				town = Game.Instance.world.GetTown(location.Position);
			}
			// Result data targets the town when there is one, otherwise the bare location.
			data.targetLocation = town != null ? town : location;

			if (town != null)
			{
				// The stealth roll happens before damage so the result data records it even if the
				// spell is dispelled.
				StealthCheck();
				data.stealthUsed = attemptingStealth;
				data.stealthSuccess = stealthSuccess;
				ApplyTownDamage(town, GetSpellSchoolPower(),ref data);
			}
			else
				data.otherInfo = "There was nothing to attack here.";
		}

		protected void StealthCheck()
		{
			// Without a stealth attempt, stealthSuccess is reset to false.
			stealthSuccess = false;
			if (!attemptingStealth)
				return;

			// Check stealth
			int roll = utility.d20();
			int bonus = 0;

			SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Stealth, stealthDifficulty, bonus, roll, false);
			// A critical success counts as success even if Success is false.
			stealthSuccess = result.Success || result.CritSuccess;
		}

		/// <summary>
		/// Applies damage effects to a town
		/// </summary>
		/// <param name="town">The target town</param>
		/// <param name="power">The school power of the caster (not implemented)</param>
		/// <param name="data">The result data of the cast</param>
		/// <param name="militaryEffectiveness">How much to consider the town's military when calculating the damage</param>
		protected void ApplyTownDamage(Town town, float power, ref WorldCastResultData data, float militaryEffectiveness = 1f)
		{
			bool isInternal = town == Game.Instance.player.currentLocation;

			// Store the dispel field data
			if (isInternal)
				data.dispeled = CheckDispel();

			// If the dispel didn't work, apply spell damage
			if (!data.dispeled)
			{
				// Military damage
				float miltaryAttackEffect = CalculateFormulaEffect(formulaParsedMilitary);

				// Building damage
				float buildingAttackEffect;

				// Population damage
				float populationAttackEffect;

				// Economy damage
				float economyAttackEffect;

				// Unrest
				float unrestAttackeffect = CalculateFormulaEffect(formulaParsedUnrest);

				// Damage caused from a long range cast
				if (!isInternal)
				{
					buildingAttackEffect = CalculateMilitaryAdjustedFormulaEffect(formulaParsedBuilding, town);
					populationAttackEffect = CalculateMilitaryAdjustedFormulaEffect(formulaParsedPopulation, town);
					economyAttackEffect = CalculateMilitaryAdjustedFormulaEffect(formulaParsedEconomy, town);
				}
				// Attack from a close by cast
				else
				{
					buildingAttackEffect = CalculateFormulaEffect(formulaParsedBuilding);
					populationAttackEffect = CalculateFormulaEffect(formulaParsedPopulation);
					economyAttackEffect = CalculateFormulaEffect(formulaParsedEconomy);

					miltaryAttackEffect *= Constants.spellShortRangeMultiplier;
					buildingAttackEffect *= Constants.spellShortRangeMultiplier;
					populationAttackEffect *= Constants.spellShortRangeMultiplier;
					economyAttackEffect *= Constants.spellShortRangeMultiplier;
					unrestAttackeffect *= Constants.spellShortRangeMultiplier;
				}



				// apply damage to military
				data.militaryDamage = Math.Min(miltaryAttackEffect, town.GetMilitary());
				town.DamageMilitary(data.militaryDamage);

				// destroy buildings
				foreach (Building building in DamageBuildings(town, buildingAttackEffect))
				{
					data.buildingsDestroyed.Add(building.name);
				}
				
				// population
				data.populationDamage = Math.Min((int)populationAttackEffect, town.currentPopulation);
				town.LosePopulation((int)data.populationDamage, Game.Instance.Now, "Attacked by player", true);

				// economy
				town.AdjustEconomy(economyAttackEffect);

				// unrest
				town.unrest += unrestAttackeffect;
				data.unrestCaused = unrestAttackeffect;
			}

			// Stealth failure, apply infamy and crimes
			if (!stealthSuccess)
			{
				town.CommitCrime(Crime.AssaultTown);

				// An emptied town gets no defence callback.
				if (town.currentPopulation > 0)
				{
                    data.townDefenseCallback = town.DefendTown;
                }
			}
		}

		/// <summary>
		/// Rolls whether the town's dispel field negates the spell
		/// </summary>
		/// <returns>true if the spell was dispelled</returns>
		protected bool CheckDispel()
		{
			var roll = utility.d100();
			// Dispelled when the d100 roll is at or below the town dispel chance.
			return roll <= Constants.townDispelFieldChance;
		}

		/// <summary>
		/// Calculate if all buildings are destroyed
		/// </summary>
		/// <param name="power">The total power of the attack, equally distributed to all buildings</param>
		/// <returns>A list of buildings that where destroyed</returns>
		protected List<Building> DamageBuildings(Town town, float power)
		{
			List<Building> destroyed = new List<Building>();
			// Iterates backwards because DamageBuilding may change the building list while
			// looping.
			for (int i = town.Buildings.Count - 1; i >= 0; i--)
			{
				if (town.Buildings[i] is Rubble)
					continue;
				// Power is a percent chance rolled separately for each non-rubble building, not a
				// total shared among them.
				if (utility.d100() <= power)
					destroyed.Add(town.DamageBuilding(town.Buildings[i]));
			}
			return destroyed;
		}

		/// <summary>
		/// Applies a change to the temperature at the given location
		/// </summary>
		/// <param name="location">The target location</param>
		/// <param name="label">The unique command that identifies the temperature adjustment</param>
		/// <param name="isLowering">Whether the temperature is lowered instead of raised</param>
		/// <returns>The amount that was added to the target location</returns>
		protected float ApplyTemperatureChange(Location location, string label, bool isLowering)
		{
			Location target = location.GetTopLevelLocation();

			// Find the environmental temperature change
			float totalChange = CalculateFormulaEffect(formulaParsedWorld);

			// if it is a lowering effect, invert the number
			if (isLowering)
				totalChange *= -1;


			// Setup duration
			float cachedHoursPerDay = WorldDate.hoursPerDay;

			// Apply the effect to the location
			if (target.staticTemperatureModifiers.ContainsKey(label))
			{
				target.staticTemperatureModifiers[label].magnitude += totalChange;
				target.staticTemperatureModifiers[label].duration = cachedHoursPerDay;
			}
			else
				target.staticTemperatureModifiers[label] = new LocationStaticModifier(totalChange, cachedHoursPerDay);

			return totalChange;
		}

		#endregion
		#region other stuff

		public override string ToString()
		{
			// GetName never returns null in practice when baseName is set; the fallback covers a
			// null baseName.
			if (GetName() != null)
				return GetName();
			return "Missing Name";
		}
		#endregion

		#region targetting
		public virtual void ApplyCastOption(CastOptionType type)
		{
			switch (type)
			{
				case CastOptionType.Stealth:
					attemptingStealth = true;
					break;
				case CastOptionType.NoStealth:
					attemptingStealth = false;
					break;
				default:
					break;
			}
		}
        #endregion

        #region static
        public static List<School> GetSpellSchools()
		{
			List<School> schools = new List<School>();
			foreach (School school in Enum.GetValues(typeof(School)))
			{
				if (school != School.None)
					schools.Add(school);
			}

			return schools;
		}

		public static Color GetSpellSchoolColor(School school)
		{
			// A failed parse leaves the default colour, which is transparent black.
			ColorUtility.TryParseHtmlString(Tag.schoolColors[school], out Color c);
			return c;
		}

		#endregion
	}
}
