/*
 * Describes one base terrain type: fixed climate, movement and build values, plus lookup tables
 * that subclasses fill in FinalSetup once every type exists. The moisture thresholds and connected
 * environments work as a pair. CheckMoistureOutsideRange turns a moisture value into a relative
 * position, and GetEnvironmentByRelativePostion maps that position to the neighbouring type, or
 * back to this one. ApplyGemResources rolls each listed gem against gemChance and adds a vein to
 * the location when the roll succeeds.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage;

public class BaseEnvironmentType
{
	public string name;

	public BaseEnvironments environment;

	public Dictionary<EnvironmentFeatures, Feature> validTerrainFeatures;

	public Dictionary<EnvironmentalRelativePosition, BaseEnvironmentType> connectedEnvironments;

	/// <summary>
	/// Needs both Wetter and Dryer keys: the moisture methods below index them directly and throw
	/// KeyNotFoundException until FinalSetup has added them.
	/// </summary>
	public Dictionary<EnvironmentalRelativePosition, float> environmentalChangeThresholds;

	public List<Gems> validGems;

	public float gemChance = 5f;

	public float baseMoistureContent;

	public float baseTemperature;

	public float temperatureVariance;

	public float midnightTempReduction;

	public int height;

	public float pathingWeight;

	public float walkCost;

	public int hexTileTransitionWeight;

	public bool canHaveStructures = true;

	public BaseEnvironmentType()
	{
		this.validTerrainFeatures = new Dictionary<EnvironmentFeatures, Feature>();
		this.connectedEnvironments = new Dictionary<EnvironmentalRelativePosition, BaseEnvironmentType>();
		this.environmentalChangeThresholds = new Dictionary<EnvironmentalRelativePosition, float>();
		this.validGems = new List<Gems>();
		this.height = 1;
		this.walkCost = 2f;
	}

	public virtual void FinalSetup()
	{
	}

	public EnvironmentalRelativePosition CheckMoistureOutsideRange(float currentMoisture)
	{
		// Wetter is inclusive and Dryer exclusive. With Bog's 85 and 35, moisture 85 gives Wetter,
		// 35 gives WithinRange and 34.9 gives Dryer.
		if (currentMoisture >= this.environmentalChangeThresholds[EnvironmentalRelativePosition.Wetter])
		{
			return EnvironmentalRelativePosition.Wetter;
		}
		if (currentMoisture < this.environmentalChangeThresholds[EnvironmentalRelativePosition.Dryer])
		{
			return EnvironmentalRelativePosition.Dryer;
		}
		return EnvironmentalRelativePosition.WithinRange;
	}

	public float GetMoistureRangeMidpoint()
	{
		// Bog gives (85 + 35) / 2 = 60; an infinite threshold makes the result infinite.
		return (this.environmentalChangeThresholds[EnvironmentalRelativePosition.Wetter] + this.environmentalChangeThresholds[EnvironmentalRelativePosition.Dryer]) / 2f;
	}

	public BaseEnvironmentType GetEnvironmentByRelativePostion(EnvironmentalRelativePosition environmentalRelativePosition)
	{
		if (this.connectedEnvironments.ContainsKey(environmentalRelativePosition))
		{
			return this.connectedEnvironments[environmentalRelativePosition];
		}
		UnityEngine.Debug.Log($"Could not find an environment with the relative position {environmentalRelativePosition} with respect to {this.name}");
		// Falling back to this type means a missing link leaves the environment unchanged instead
		// of returning null.
		return this;
	}

	public void ApplyGemResources(Location location)
	{
		foreach (Gems validGem in this.validGems)
		{
			// Each gem rolls separately, so several veins can land on one location. The comparison
			// is strict, so with gemChance 5 a roll of 5 adds nothing.
			if (utility.d100() < this.gemChance)
			{
				this.ApplyGemResources(location, validGem);
			}
		}
	}

	public void ApplyGemResources(Location location, Gems gemType)
	{
		Gem gem = Game.gemList[gemType];
		location.AddResource(new GemVein(new GemItem(gem), gem.minimumVeinSize, gem.maximumVeinSize));
	}

	public virtual void ApplyEnvironmentResources(Location location)
	{
	}

	public virtual string GetEnvironmentName()
	{
		return this.name;
	}
}
