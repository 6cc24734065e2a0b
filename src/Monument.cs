/*
 * Provides the shared behaviour of visitable civic monuments: a menu with Examine and Leave.
 * Examine shows the text from the subclass's GenerateDescription, and leaving closes that
 * description window. Create is the factory that builds a monument for a great person.
 */
using System;
using Defiance.SaveSystem;

namespace Archmage
{
	public abstract class Monument : Building
	{
		public Monument()
		{
			this.name = "Monument";
			this.menuPrompt = "Monument";
			this.helpText = "A placed dedicated to somebody, something or other.";
			this.canVisit = true;
			this.baseBackground = "Textures/scene/Monument";
			this.buildingCategory = BuildingCategory.Civic;
			this.buildingType = BuildingType.Monument;
			this.requiresSomeoneToAnswerDoor = false;
			this.consumesBuildingSlot = false;
			this.buildingAudioData.audioID = "AMB_Town_Monument_Med";
		}

		protected abstract string GenerateDescription();


		protected override void RefreshTradeMenuInternal(object payload = null)
		{
			// Leave is registered both as a menu entry and as the menu's leave callback, so either
			// path runs MenuOptionLeaveBuilding.
			Menu.MenuAdd("Examine", "Take a closer look.", new Action<object>(Examine));
			Menu.MenuAdd(Tag.Highlight("Leave"), "", "CANCEL", new Action<object>(MenuOptionLeaveBuilding));
			Menu.RegisterMenuLeaveCallback(new Action<object>(MenuOptionLeaveBuilding));
		}

		public void Examine(object payload)
		{
			Player.Log("Player is examining a monument");
			WindowDescription.Display(GenerateDescription());
		}

		protected override void MenuOptionLeaveBuildingInternalBefore(object payload)
		{
			WindowDescription.Close();
		}

		public static Monument Create(GreatPerson greatPerson)
		{
			return new MonumentToAGreatPerson(greatPerson);
		}
	}
}
