/*
 * Emotional States
 * The primary emotion of the character happiness(extraversion), sadness(anxiety), anger (reactivity), and disgust(-conscientiousness)
 * Different events will push the character's emotion in different directions
 *  The glass half full person is an excellent example of someone who is Happy - has an exciting experience
 *  The office worker - Sad, been fired and is depressed
 *  The HOA Board member - Anger, Doesn't like the way his neighbor mows his grass and is angry
 *  The angry neighbor - Disgust, sees nothing wrong with his yard and the state of his yard disgusts the HOA board member
 */
using UnityEngine;
using System.Collections.Generic;
using Defiance;
using Archmage;
using System.Linq;
using Defiance.SaveSystem;
using Archmage.Bard.Shared;

namespace Archmage {
	/// <summary>
	/// Holds four emotion scores, each clamped to 0..100; the highest score is the dominant
	/// emotion.
	/// </summary>
	public class EmotionalState :ISaveable {
		public Dictionary<Emotion, float> states = new Dictionary<Emotion, float>() { { Emotion.Neutral, 0 }, { Emotion.Happy, 0 }, { Emotion.Disgust, 0 }, { Emotion.Sad, 0 } };
		public WorldDate lastBalance;

		public event System.Action OnUpdate;

		// used for testing dialog option sensitivity. 
		private bool returnTemporaryEmotionalState = false;
		private global::Archmage.Bard.Shared.Emotion temporaryEmotionalState; 
	
		public EmotionalState() {
			// While a save is loading, the game clock may not be ready, so lastBalance is set in
			// OnLoad after loading finishes.
			if (ApplicationMaster.isLoading) {	// Loading from file! We have to wait!
				GameSaveSystem.OnAfterLoading += OnLoad;
			} 
			else {
				lastBalance = Game.Instance.Now;
			}
		}

		public void OnLoad() {
			lastBalance = Game.Instance.Now;
			// Unsubscribes so this handler runs once even if later loads happen.
			GameSaveSystem.OnAfterLoading -= OnLoad;
		}
	
		/// <summary>
		/// Gets the dominant emotion, or the temporary one if it is set
		/// </summary>
		/// <returns>The emotional state of the bard that will be displayed on screen </returns>
		public Emotion Get() {
			// A temporary emotion overrides the scores until ResetTemporaryEmotionState is called.
			if(returnTemporaryEmotionalState) {
				return temporaryEmotionalState;
			}
			// Ties keep the earlier entry because only a strictly greater value replaces it; with
			// all scores at 0 this is the first key, Neutral.
			KeyValuePair<Emotion, float> ans = states.FirstOrDefault();
			foreach (KeyValuePair<Emotion, float> pair in states) {
				if (pair.Value > ans.Value) {
					ans = pair;
				}
			}
			return ans.Key;
		}

		///<summary>
		/// Set the character to neutral
		///</summary>
		public void Reset() {
			// Iterates over a copy of the keys, because assigning to the dictionary while
			// enumerating its live key collection throws.
			foreach (Emotion e in states.Keys.ToList()) {
				states[e] = 0;
			}
			if (OnUpdate != null) {
				OnUpdate();
			}
		}

		public void SetEmotionState(Emotion emotion) {
			// Clearing first makes the chosen emotion the only nonzero score, so it is dominant at
			// 100.
			Reset();
			Adjust(emotion, 100);
		}

		
		public void SetTemporaryEmotionState(Emotion emotion) {
			returnTemporaryEmotionalState = true;
			temporaryEmotionalState = emotion;
			if(OnUpdate != null) {
				OnUpdate();
			}
		}

		public void ResetTemporaryEmotionState() {
			returnTemporaryEmotionalState = false;
			temporaryEmotionalState = Emotion.Neutral;
			if(OnUpdate != null) {
				OnUpdate();
			}
		}	

		/// <summary>
		/// Adjust the emotional state at runtime
		/// </summary>
		/// <param name="emotion">Emotion.</param>
		/// <param name="value">Value.</param>
		public void Adjust(Emotion emotion, float value) {
			// Raising an emotion not in the initial four would throw, because the indexer read
			// requires the key to exist. Example: 95 + 10 clamps to 100.
			states[emotion] = utility.Clamp(states[emotion] + value, 0, 100);
			if (OnUpdate != null) {
				OnUpdate();
			}
		}

		public string GetName() {
			return Get().ToString();
		}


		public Color GetColor() {
			// Disgust gets the red-toned colour; every other emotion shares the green one.
			if (Get() == Bard.Shared.Emotion.Disgust) return new Color(0.8392157f, 0.2784314f, 0.2784314f);
			else return new Color(0.5686275f, 0.8392157f, 0.2784314f);


		}
	
		#region SaveSystem
		public virtual ulong CreateDataRow() {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
				return GameSaveSystem.visitedObjects[this];
			}
			else {
				DataRow dataRow = new DataRow();
				GameSaveSystem.SaveRow(dataRow, this);
				dataRow.lastBalance = (lastBalance != null) ? lastBalance.CreateDataRow() : 0;
				dataRow.states = states;
				return dataRow.id;
			}
		}
		public virtual void FillReference(Defiance.SaveSystem.BaseDataRow row) {
			DataRow emotionalStateDataRow = row as DataRow;
			lastBalance = GameSaveSystem.GetById(emotionalStateDataRow.lastBalance) as WorldDate;
			states = emotionalStateDataRow.states;
		}
		[System.Serializable]
		public class DataRow:Defiance.SaveSystem.BaseDataRow {
			public ulong lastBalance;
			public Dictionary<Emotion, float> states;

			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(EmotionalState.DataRow).ToString();
			}
			public override ISaveable Extract() {
				// Extract only builds a fresh instance; the scores and lastBalance are filled by
				// FillReference.
				return new EmotionalState();
			}
		}
		#endregion
	}
}
