/*
 * Records, per character id, the latest insult, flattery and attack involving each NPC, and offers
 * them back as dialogue topics. The constructor subscribes ProcessNPCInteraction to
 * VerbAction.verbPerformed, which stamps each event with Game.Instance.Now. IsTopicValid decides
 * whether a topic applies to the current NPC, and IsValidForDialogueLine picks the matching line
 * variant. NotifyTopicSelected deletes the record once its topic is chosen, so the topic is not
 * raised again. The dictionary goes to and from saves through SaveData and LoadData.
 */
using System.Linq;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
	[System.Serializable]
	public class TopicTrackerNPCInteractions : TopicTracker
	{
		/// <summary>
		/// Keyed by characterId. An entry exists once any verb has touched that character, or once
		/// they were present at an attack; its three records stay null until the matching event
		/// happens.
		/// </summary>
		SerializableDictionary<int, NPCInteractionData> data = new SerializableDictionary<int, NPCInteractionData>();

		[System.Serializable]
		public class NPCInteractionData
		{
			public NPCFlatterData flatterData;
			public NPCInsultData insultData;
			public NPCAttackData attackData;
		}

		[System.Serializable]
		public class NPCFlatterData
		{
			public WorldDate date;
			/// <summary>
			/// Taken from the verb payload, which is cast to bool.
			/// </summary>
			public bool successful;
		}
		[System.Serializable]
		public class NPCInsultData
		{
			public WorldDate date;
		}
		[System.Serializable]
		public class NPCAttackData
		{
			public WorldDate date;
			/// <summary>
			/// True for the character who was attacked, false for others present who only saw it.
			/// </summary>
			public bool wasAttacked;
		}

		public TopicTrackerNPCInteractions()
		{
			VerbAction.verbPerformed += ProcessNPCInteraction;
		}
		~TopicTrackerNPCInteractions()
		{
			VerbAction.verbPerformed -= ProcessNPCInteraction;
		}

		public override bool IsTopicValid(string topic)
		{
			if (Game.Instance == null)
			{
				return false;
			}

			var currentNPC = Game.Instance.CurrentNPC;

			if (currentNPC == null)
			{
				return false;
			}

			if (data.ContainsKey(currentNPC.characterId) == false)
			{
				return false;
			}

			// Topic names here are matched exactly, while the later methods compare them ignoring
			// case.
			var npcInteractionData = data[currentNPC.characterId];

			if (topic == "RecentlyInsulted")
			{
				// A record counts only if it has a date whose pureMinutes is nonzero; a zero
				// timestamp is treated as no event.
				if (npcInteractionData.insultData == null || npcInteractionData.insultData.date == null || npcInteractionData.insultData.date.pureMinutes == 0UL)
				{
					return false;
				}
				return true;
			}
			else if (topic == "RecentlyFlattered")
			{
				if (npcInteractionData.flatterData == null || npcInteractionData.flatterData.date == null || npcInteractionData.flatterData.date.pureMinutes == 0UL)
				{
					return false;
				}
				return true;
			}
			else if (topic == "RecentlyJoked")
			{
				// Joking is not tracked, so this topic never applies.
				return false;
			}
			else if (topic == "AttackedSame")
			{
				// AttackedSame and AttackedOther share one record and are told apart by
				// wasAttacked.
				if (npcInteractionData.attackData == null || npcInteractionData.attackData.date == null || npcInteractionData.attackData.date.pureMinutes == 0UL || npcInteractionData.attackData.wasAttacked == false)
				{
					return false;
				}
				return true;
			}
			else if (topic == "AttackedOther")
			{
				if (npcInteractionData.attackData == null || npcInteractionData.attackData.date == null || npcInteractionData.attackData.date.pureMinutes == 0UL || npcInteractionData.attackData.wasAttacked == true)
				{
					return false;
				}
				return true;
			}

			return false;
		}

		public override bool IsValidForDialogueLine(string topic)
		{
			if (Game.Instance == null || Game.Instance.CurrentNPC == null)
			{
				return false;
			}

			var currentNPCId = Game.Instance.CurrentNPC.characterId;
			if (data.ContainsKey(currentNPCId) == false)
			{
				return false;
			}

			if (topic.Equals("FlatterFail", System.StringComparison.OrdinalIgnoreCase))
			{
				var flatterData = data[currentNPCId].flatterData;
				if (flatterData == null)
				{
					return false;
				}
				// Here only a date that is present and zero is rejected; a record with a null date
				// passes and is judged by its flag alone.
				if (flatterData.date != null && flatterData.date.pureMinutes == 0UL)
				{
					return false;
				}
				return flatterData.successful == false;
			}
			else if (topic.Equals("FlatterSuccess", System.StringComparison.OrdinalIgnoreCase))
			{
				var flatterData = data[currentNPCId].flatterData;
				if (flatterData == null)
				{
					return false;
				}
				if (flatterData.date != null && flatterData.date.pureMinutes == 0UL)
				{
					return false;
				}
				return flatterData.successful == true;
			}
			else if (topic.Equals("AttackedSame", System.StringComparison.OrdinalIgnoreCase))
			{
				var attackData = data[currentNPCId].attackData;
				if (attackData == null)
				{
					return false;
				}
				if (attackData.date != null && attackData.date.pureMinutes == 0UL)
				{
					return false;
				}
				return attackData.wasAttacked == true;
			}
			else if (topic.Equals("AttackedOther", System.StringComparison.OrdinalIgnoreCase))
			{
				var attackData = data[currentNPCId].attackData;
				if (attackData == null)
				{
					return false;
				}
				if (attackData.date != null && attackData.date.pureMinutes == 0UL)
				{
					return false;
				}
				return attackData.wasAttacked == false;
			}

			return false;
		}

		public override void NotifyTopicSelected(string topic)
		{
			if (Game.Instance == null || Game.Instance.CurrentNPC == null)
			{
				return;
			}

			var currentNPCId = Game.Instance.CurrentNPC.characterId;
			if (data.ContainsKey(currentNPCId) == false)
			{
				return;
			}

			var npcInteractionData = data[currentNPCId];

			// Clearing the record makes IsTopicValid return false for this topic and NPC until the
			// next matching verb, so each event yields one line.
			if (topic.Equals("RecentlyInsulted", System.StringComparison.OrdinalIgnoreCase))
			{
				npcInteractionData.insultData = null;
			}
			else if (topic.Equals("RecentlyFlattered", System.StringComparison.OrdinalIgnoreCase))
			{
				npcInteractionData.flatterData = null;
			}
			else if (topic.Equals("AttackedSame", System.StringComparison.OrdinalIgnoreCase) || topic.Equals("AttackedOther", System.StringComparison.OrdinalIgnoreCase))
			{
				// Both attack topics read the same record, so choosing either one clears both.
				npcInteractionData.attackData = null;
			}
		}

		private void ProcessNPCInteraction(Character character, Character.Verb verb, object payload)
		{
			// Every acting character gets an entry first, so the Process methods below can index
			// data directly.
			if (data.ContainsKey(character.characterId) == false)
			{
				data[character.characterId] = new NPCInteractionData();
			}

			if (verb == Character.Verb.Insult)
			{
				ProcessInsulted(character.characterId);
			}
			else if (verb == Character.Verb.Flatter)
			{
				// The payload must be a boxed bool for Flatter; anything else throws on this cast.
				ProcessFlattered(character.characterId, (bool)payload);
			}
			else if (verb == Character.Verb.Attack)
			{
				ProcessAttacked(character.characterId);
			}
		}

		private void ProcessInsulted(int characterId)
		{
			var insultData = new NPCInsultData();
			insultData.date = Game.Instance.Now;

			data[characterId].insultData = insultData;
		}
		private void ProcessFlattered(int characterId, bool success)
		{
			var flatterData = new NPCFlatterData();
			flatterData.date = Game.Instance.Now;
			flatterData.successful = success;

			data[characterId].flatterData = flatterData;
		}

		private void ProcessAttacked(int characterId)
		{
			var attackData = new NPCAttackData();
			attackData.date = Game.Instance.Now;
			attackData.wasAttacked = true;

			data[characterId].attackData = attackData;

			// Everyone else present in the conversation gets an "attacked someone else" record
			// stamped with the current time.
			var charactersInBuilding = SystemConversation.Instance.GetCharactersPresent()
				.Where(x => x.characterId != characterId);

			foreach (var character in charactersInBuilding)
			{
				var cid = character.characterId;
				if (data.ContainsKey(cid) == false)
				{
					data[cid] = new NPCInteractionData();
				}
				// A bystander whose record says they were attacked themselves keeps it, so seeing
				// a later attack does not overwrite being the victim.
				if (data[cid].attackData == null || data[cid].attackData.wasAttacked == false)
				{
					attackData = new NPCAttackData();
					attackData.date = Game.Instance.Now;
					attackData.wasAttacked = false;

					data[cid].attackData = attackData;
				}
			}
		}

		[System.Serializable]
		public class TopicTrackerSaveDataNPCInteraction : TopicTrackerSaveData
		{
			public SerializableDictionary<int, NPCInteractionData> interactions;
		}

		public TopicTrackerSaveDataNPCInteraction SaveData()
		{
			// The save object shares the live dictionary rather than a copy.
			return new TopicTrackerSaveDataNPCInteraction() { id = "Interactions", interactions = data };
		}

		public void LoadData(TopicTrackerSaveDataNPCInteraction saveData)
		{
			if (saveData == null)
			{
				data = new SerializableDictionary<int, NPCInteractionData>();
				return;
			}
			data = saveData.interactions;
		}

		public override void Dispose()
		{
			// Clears the dictionary in place, so a save object made earlier by SaveData also loses
			// its entries.
			data.Clear();
		}
	}

}
