/*
 * A quest item that, when used, places another item in a newly created vault at a nearby location
 * and queues an event card describing it. Generate chooses the carried item, which can itself be a
 * TreasureMap, so clues can nest up to a fixed depth. Saving writes the map's kind and the ids of
 * its vault and quest item. FillReference later turns those ids back into objects once all rows
 * are loaded.
 */
using System;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;
using Random = System.Random;

namespace Archmage
{
    public class TreasureMap : Item
    {
        /// <summary>
        /// One of the words picked in MakeKind. It sets the icon, the name, and the [journal] text
        /// in the map description.
        /// </summary>
        public string kind;
        public Vault vault;
        public Item questItem;
        /// <summary>
        /// Nesting level of this map. Generate only wraps the quest item in another map while this
        /// value is below 2.
        /// </summary>
        public int recursiveDepth;

        public TreasureMap()
        {
            // While a save is loading, Initialize is skipped, so kind, name and id come from the
            // DataRow instead of fresh random values.
            if (ApplicationMaster.isLoading)
                return;
            Initialize();
        }

        public TreasureMap(Item item, int recursiveDepth)
        {
            // Initialize resets recursiveDepth to 0, so the assignment below must come after it.
            Initialize();
            this.questItem = item;
            this.recursiveDepth = recursiveDepth;
        }

        void Initialize()
        {
            MakeKind();
            name = "Quest " + kind.Capitalize();
            id = Game.Instance.GetNextId().ToString();
            recursiveDepth = 0;
        }

        protected override void UseInternal(Random random)
        {
            // A map that was created or restored with a quest item skips generation.
            if (questItem == null)
                Generate();
            GenerateVault(Game.Instance.player.currentLocation);
            // If CreateVault found no location, nothing else happens: no name, no event card and
            // no notice.
            if (vault == null)
                return;

            var npc = Character.GeneratePlaceholderNPC(random);
            vault.name = Dungeon.GenerateName(random, npc.LastName);
            vault.dungeon.name = vault.name;

            var notice = new EventCardData(
                $"Information on {GetRealQuestItem(questItem)}!",
                Stat.Scholarship.ToString(),
                GetMapDescription(),
                EventCardAction.None);
            EventCardManager.QueueEventCard(notice);
            Game.Instance.Notice("Location added to your map.");
        }

        protected override void RefreshDescriptionState()
        {
            if (questItem == null)
            {
                itemSpecificText = string.Format(
                    "Contains a clue to a mysterious location.");
                return;
            }
            itemSpecificText =
                $"Contains a clue to the location of the {questItem.GetName()}.";
        }

        // Generates a random quest item
        public void Generate(Character giver = null)
        {
            if (questItem == null)
                questItem = GenerateItem(giver);

            // Maybe nest it in another map, recursion depth of 2
            if (utility.d100() <= 33 && recursiveDepth < 2)
                questItem = new TreasureMap(questItem, recursiveDepth + 1);
        }

        // This generates the vault with the quest item.
        public void GenerateVault(Location origin)
        {
            if (vault == null)
                vault = CreateVault(origin);
            if (vault == null)
                return;
            // The quest item is added to the vault's dungeon each time this runs, whether the
            // vault was just created or already existed.
            vault.dungeon.AddTreasure(questItem);
        }

        string GetMapDescription()
        {
            var description =
                "You find a [journal] containing information on the [item]. It is no longer here, but was taken to " +
                "a new location [region-name]. You mark it on your map.";
            // This needs a non-null vault, which UseInternal has already checked. The item name
            // comes from the unwrapped quest item, so a nested map names the item it points to.
            return description
                .Replace("[region-name]", vault.ParentLocation.LocationDescription())
                .Replace("[journal]", kind)
                .Replace("[item]", GetRealQuestItem(questItem).GetName());
        }

        /// <summary>
        /// Selects the quest item for the given quest giver.
        /// </summary>
        /// <returns>A randomly chosen ring, gem or amulet.</returns>
        Item GenerateItem(Character giver = null)
        {
            if (giver != null)
            {
                var job = giver.Get<Job>(Facts.job).JobType;

                if (job == JobType.Innkeeper)
                    return GenerateItemForMayor();

                if (job == JobType.Mayor)
                    return GenerateItemForMayor();

                if (job == JobType.ConclaveChapterHead)
                    return GenerateItemForMayor();
            }

            Debug.Log("Randomly generating item, since quest giver was null");
            return GenerateItemForMayor();
        }

        Item GenerateItemForMayor()
        {
            return utility.Choose<Item>(new Ring(), new GemItem(), new Amulet());
        }

        Item GenerateItemForInn(Random random)
        {
            var item = utility.ChooseOne(random, TreasureMaster.GetLargeReward(random)).item;

            // Avoid recursion problems
            if (item is TreasureMap)
                return Weapon.CreateWeaponRandom(random, utility.RandomRange(random, 1, 50), false);
            return item;
        }

        Item GenerateItemForConclave(Random random)
        {
            return utility.Choose<Item>(random,
                Book.BookFactory(random),
                new Ring(),
                new GemItem(),
                new Amulet());
        }

        Vault CreateVault(Location origin)
        {
            // Candidates come from GetLocationsInRange with bounds 4 and 8 and must pass
            // Lair.CanBuildLairHere. The top-level location of every existing lair and every town
            // safe-zone location are excluded.
            var locations =
                (from loc in Game.Instance.world.GetLocationsInRange(origin, 4, 8)
                    where Lair.CanBuildLairHere(loc)
                    select loc)
                .Except(Game.Instance.world.lairs.Select(l => l.GetTopLevelLocation()))
                .Except(Game.Instance.world.GetTownSafeZone())
                .ToList();
            if (locations.Count > 0)
                return Vault.CreateVault(utility.random, utility.ChooseOne(utility.random, locations));

            Debug.LogErrorFormat("No potential locations for a new vault.");
            return null;
        }

        public Item GetRealQuestItem(Item questItem)
        {
            // Unwraps exactly one level: for a nested map this returns the item it carries,
            // otherwise it returns the item itself.
            return questItem is TreasureMap
                ? (questItem as TreasureMap).questItem
                : questItem;
        }

        private void MakeKind()
        {
            kind = utility.Choose("map", "journal", "note", "letter", "log", "record");
            // This is the default icon, which the kind "note" keeps. The checks below replace it
            // for other kinds, for example "record" gives "Quest Log".
            icon = "Quest Clue";

            if (kind == "map")
                icon = "map";
            if (kind == "letter")
                icon = "letter";
            if (kind == "journal")
                icon = "Quest Journal";
            if (kind == "log")
                icon = "Quest Log";
            if (kind == "record")
                icon = "Quest Log";
        }

        public class DataRow : Item.ItemDataRow
        {
            public string kind;
            public ulong vaultId;
            public ulong questItemId;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(TreasureMap.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                TreasureMap item = new TreasureMap();
                SetBaseItem(item);

                item.kind = kind;

                return item;
            }
        }

        public override ulong CreateDataRow()
        {
            // Reusing the id of an object already visited keeps a map and the items it references
            // from being written twice.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            DataRow row = new DataRow();
            // The row is saved first, and only then are the rows for the vault and quest item
            // created. A missing vault or quest item is stored as id 0.
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseItemRow(this);

            row.kind = kind;
            row.vaultId = vault?.CreateDataRow() ?? 0;
            row.questItemId = questItem?.CreateDataRow() ?? 0;

            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            DataRow r = row as DataRow;

            // The as casts leave vault or questItem null when the looked-up object is null or of
            // another type.
            vault = GameSaveSystem.GetById(r.vaultId) as Vault;
            questItem = GameSaveSystem.GetById(r.questItemId) as Item;
        }
    }
}
