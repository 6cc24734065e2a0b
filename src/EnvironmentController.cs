/*
 * Builds and holds the single shared set of terrain features and base environments. The first read
 * of Instance creates the controller, stores it and runs Init. Init constructs every Feature and
 * every BaseEnvironmentType, then calls FinalSetup on the features and then on the environments,
 * so environments can resolve each other and their features through Instance. The lookup methods
 * log a critical error and return null when nothing matches. Clean drops the instance so that the
 * next read rebuilds everything.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage;

public class EnvironmentController
{
	private static EnvironmentController _instance;

	public Dictionary<BaseEnvironments, BaseEnvironmentType> environmentsAvailable;

	public List<Feature> featuresAvailable;

	public static EnvironmentController Instance
	{
		get
		{
			if (EnvironmentController._instance == null)
			{
				// The instance is stored before Init runs, so FinalSetup calls inside Init that
				// read Instance get this same object instead of creating another.
				EnvironmentController._instance = new EnvironmentController();
				// In DevMode, the profiling of Init is switched to reporting.
				if (Constants.DevMode)
				{
					ProfilerEx.report = true;
				}
				using (new ProfilerEx("Init()", ""))
				{
					EnvironmentController._instance.Init();
				}
			}
			return EnvironmentController._instance;
		}
	}

	public void Init()
	{
		this.featuresAvailable = new List<Feature>();
		this.featuresAvailable.Add(new FeatureAshCovered());
		this.featuresAvailable.Add(new FeatureBaseBog());
		this.featuresAvailable.Add(new FeatureBaseDesert());
		this.featuresAvailable.Add(new FeatureBaseGrasslands());
		this.featuresAvailable.Add(new FeatureBasePlains());
		this.featuresAvailable.Add(new FeatureBaseTundra());
		this.featuresAvailable.Add(new FeatureBrush());
		this.featuresAvailable.Add(new FeatureCactus());
		this.featuresAvailable.Add(new FeatureForest());
		this.featuresAvailable.Add(new FeatureHills());
		this.featuresAvailable.Add(new FeatureIceberg());
		this.featuresAvailable.Add(new FeatureLake());
		this.featuresAvailable.Add(new FeatureMarsh());
		this.featuresAvailable.Add(new FeatureMountain());
		this.featuresAvailable.Add(new FeatureOcean());
		this.featuresAvailable.Add(new FeatureChasm());
		this.featuresAvailable.Add(new FeatureSwamp());
		this.featuresAvailable.Add(new FeatureVolcanoActive());
		this.featuresAvailable.Add(new FeatureVolcanoDormant());
		this.environmentsAvailable = new Dictionary<BaseEnvironments, BaseEnvironmentType>();
		this.environmentsAvailable.Add(BaseEnvironments.Desert, new Desert());
		this.environmentsAvailable.Add(BaseEnvironments.Tundra, new Tundra());
		this.environmentsAvailable.Add(BaseEnvironments.Plains, new Plains());
		this.environmentsAvailable.Add(BaseEnvironments.Grasslands, new Grasslands());
		this.environmentsAvailable.Add(BaseEnvironments.Bog, new Bog());
		this.environmentsAvailable.Add(BaseEnvironments.BodyOfWater, new BodyOfWater());
		// All six environments already exist at this point, which matters because each
		// environment's FinalSetup looks up its neighbours by enum and stores the result.
		foreach (Feature item in this.featuresAvailable)
		{
			item.FinalSetup();
		}
		foreach (KeyValuePair<BaseEnvironments, BaseEnvironmentType> entry in this.environmentsAvailable)
		{
			// FinalSetup fills its dictionaries with Add, so it can run only once per object; a
			// second call throws ArgumentException on duplicate keys.
			entry.Value.FinalSetup();
		}
	}

	public static void Clean()
	{
		// Code holding the old controller keeps its objects; only later reads of Instance build a
		// new set.
		EnvironmentController._instance = null;
	}

	public BaseEnvironmentType GetBaseEnvironment(BaseEnvironments environments)
	{
		if (this.environmentsAvailable.ContainsKey(environments))
		{
			return this.environmentsAvailable[environments];
		}
		DLogger.Error(868, $"Could not find an environment for the following environment type {environments}", ErrorSeverity.Critical, ProcessTag.Environment);
		return null;
	}

	public Feature GetEnvironmentFeatureByName(string name)
	{
		// This is a linear scan with exact, case-sensitive string comparison, and the first
		// feature with a matching name wins.
		foreach (Feature item in this.featuresAvailable)
		{
			if (item.name == name)
			{
				return item;
			}
		}
		DLogger.Error(869, "Could not find an environment for the following environment feature with name: " + name, ErrorSeverity.Critical, ProcessTag.Environment);
		return null;
	}

	public Feature GetEnvironmentFeatureByType(EnvironmentFeatures feature)
	{
		Feature match = (from x in this.featuresAvailable
			where x.type == feature
			select x).FirstOrDefault();
		// None is allowed to have no feature without logging an error.
		if (match == null && feature != EnvironmentFeatures.None)
		{
			DLogger.Error(870, $"Could not find an environment for the following environment feature: {feature}", ErrorSeverity.Critical, ProcessTag.Environment);
		}
		return match;
	}
}
