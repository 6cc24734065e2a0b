/*
 * Serializable design record for one job type, stored under its id in JobDataCache. It holds the
 * job's schedule, the tags it needs and creates, its key skill, skill tiers and friendship perk
 * percentages.
 */
using System;
using System.Collections.Generic;

namespace Archmage {
	[Serializable]
	public class JobDesignData {
		public string id;
		public bool isSelfEmployed;
		public string name;
		public WealthLevel incomeLevel;
		/// <summary>
		/// needs, creates, skillTiers and the four perk lists start as empty collections rather
		/// than null.
		/// </summary>
		public List<ItemTag> needs = new List<ItemTag>();
		public List<ItemTag> creates = new List<ItemTag>();
		public string[] createsByTemplateId;
		public int startTime;
		public int endTime;
		public List<int> daysOff;
		public Stat keySkill;
		public bool isAbleToBuy;
		public string icon;
		public JobType jobType;
		public bool mustBeFilledImmediately;
		public JobSkillTierDesignData[] skillTiers = Array.Empty<JobSkillTierDesignData>();
		
		//friendship perks
		public List<int> perkPercentsCasualFriend = new List<int>();
		/// <summary>
		/// The four perk lists run from casual friend to best friend, one list per friendship
		/// level.
		/// </summary>
		public List<int> perkPercentsGoodFriend = new List<int>();
		public List<int> perkPercentsCloseFriend = new List<int>();
		public List<int> perkPercentsBestFriend = new List<int>();
	}
}
