/*
 * Describes loot the player can receive: a Reward holds gold, an item or a quest item along with
 * the title and image for its event card, and a RewardList collects several rewards. Claim
 * delivers a reward to the player's inventory, and GetRewardAsItem wraps gold in a Purse so a gold
 * reward can be handled as an item. Saving runs in two steps: CreateDataRow writes plain values
 * and stores referenced objects as row ids, Extract rebuilds an object from the plain values, and
 * FillReference then resolves the ids back into objects.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage;

/// <summary>
/// Each reader below checks gold, then item, then questItem and acts on the first one set, so a
/// reward holding both gold and an item behaves as gold only; gold counts only when above zero.
/// </summary>
public class Reward : ISaveable
{
    public int gold;
    public Item item;
    public QuestItem questItem;

    /// <summary>
    /// Defaults to 1 in the three value constructors and drops to 0 after Clear.
    /// </summary>
    public int weight;
    public int rangeMin;
    public int rangeMax;

    public string imageName;
    public string eventCardTitle;

    public bool isCritical;
        
    public Reward() { }
        
    public Reward(int g, int w = 1)
    {
        gold = g;
        eventCardTitle = "Treasure!";
        imageName = utility.ChooseWeighted(new[] { "goldCoins1", "goldcoins2", "goldcoins3" });
        weight = w;
    }
        
    public Reward(Item i, int w = 1)
    {
        item = i;
        // Books get their own card title and image; any other item, null included, gets the
        // generic ones.
        if (item is Book)
        {
            eventCardTitle = "Found a Book!";
            imageName = "foundbook";
        }
        else
        {
            eventCardTitle = "Found Item!";
            imageName = "founditem";
        }
        weight = w;
    }
        
    public Reward(QuestItem q, int w = 1)
    {
        questItem = q;
        weight = w;
        eventCardTitle = "Found Quest Item!";
        imageName = "questitem";
    }
        
    /// <summary>
    /// Resets only the payload and weight; imageName, eventCardTitle, the range and isCritical keep
    /// their values, and afterwards ToString reports nothing.
    /// </summary>
    public void Clear()
    {
        gold = 0;
        item = null;
        questItem = null;
        weight = 0;
    }

    public override string ToString()
    {
        if (gold > 0)
        {
            return $"{Tag.Gold(gold, true)}";
        }
            
        if (item != null)
        {
            return utility.GetArticle(item.DisplayName) + " " + item.DisplayName;
        }
            
        if (questItem != null)
        {
            return questItem.GetName();
        }
        return "nothing";
    }
        
    /// <summary>
    /// Same order as ToString, but names the item's runtime type instead of adding an article.
    /// </summary>
    public string Output()
    {
        if (gold > 0)
        {
            return $"{Tag.Gold(gold, true)}";
        }

        if (item != null)
        {
            return item.GetType().ToString() + " - " + item.DisplayName;
        }

        if (questItem != null)
        {
            return questItem.GetName();
        }
        return "nothing";
    }

    public void Claim()
    {
        if (gold > 0)
        {
            Game.Instance.player.inventory.AddGold(gold);
            return;
        }

        // A DungeonMap is used on the spot rather than stored in the inventory.
        if (item != null && !(item is DungeonMap))
        {
            Game.Instance.player.inventory.Add(item);
            return;
        }

        if (item is DungeonMap)
        {
            item.Use();
            return;
        }
            
        if (questItem != null)
        {
            Game.Instance.player.inventory.Add(questItem);
        }
    }
        
    // returns the item version of whatever this reward is.
    public Item GetRewardAsItem()
    {
        // Gold becomes a new Purse holding the amount; an empty reward returns null.
        if (gold > 0)
        {
            return new Purse(gold);
        }
            
        if (item != null)
        {
            return item;
        }
            
        if (questItem != null)
        {
            return questItem;
        }
        return null;
    }

    public virtual ulong CreateDataRow()
    {
        if (GameSaveSystem.visitedObjects.ContainsKey(this))
            return GameSaveSystem.visitedObjects[this];

        DataRow dataRow = new DataRow();

        GameSaveSystem.SaveRow(dataRow, this);

        // Referenced objects are saved first and stored as row ids, with 0 when absent.
        dataRow.itemID = item != null ? item.CreateDataRow() : 0;
        dataRow.questItemID = questItem != null ? questItem.CreateDataRow() : 0;
        dataRow.gold = gold;
        dataRow.weight = weight;
        dataRow.rangeMin = rangeMin;
        dataRow.rangeMax = rangeMax;
        dataRow.imageName = imageName;
        dataRow.eventCardTitle = eventCardTitle;
        dataRow.isCritical = isCritical;

        return dataRow.id;
    }

    public virtual void FillReference(BaseDataRow row)
    {
        DataRow dataRow = (DataRow)row;

        // The as casts leave a field null if the id resolves to an object of another type.
        item = GameSaveSystem.GetById(dataRow.itemID) as Item;
        questItem = GameSaveSystem.GetById(dataRow.questItemID) as QuestItem;
    }

    public class DataRow : BaseDataRow
    {
        public ulong itemID;
        public ulong questItemID;
        public int gold;
        public int weight;
        public int rangeMin;
        public int rangeMax;
        public string imageName;
        public string eventCardTitle;
        public bool isCritical;

        public DataRow()
        {
            id = GameSaveSystem.GetNextId();
            rowType = typeof(DataRow).ToString();
        }

        /// <summary>
        /// Only the plain values are copied here; item and questItem stay null until FillReference
        /// resolves the saved ids.
        /// </summary>
        public override ISaveable Extract()
        {
            return new Reward
            {
                gold = gold,
                weight = weight,
                rangeMin = rangeMin,
                rangeMax = rangeMax,
                imageName = imageName,
                eventCardTitle = eventCardTitle,
                isCritical = isCritical
            };
        }
    }
}

public class RewardList : ISaveable
{
    public List<Reward> rewards = new List<Reward>();

    [ForSerializationOnly]
    public RewardList() { }

    public RewardList(Reward reward)
    {
        rewards = new List<Reward>() { reward };
    }

    public void Add(Reward reward)
    {
        rewards.Add(reward);
    }

    public virtual ulong CreateDataRow()
    {
        if (GameSaveSystem.visitedObjects.ContainsKey(this))
            return GameSaveSystem.visitedObjects[this];

        DataRow dataRow = new DataRow();

        GameSaveSystem.SaveRow(dataRow, this);

        dataRow.rewards.ToID(rewards);

        return dataRow.id;
    }

    public virtual void FillReference(BaseDataRow row)
    {
        DataRow dataRow = (DataRow)row;

        rewards.ToReferencedObject(dataRow.rewards);
    }

    public class DataRow : BaseDataRow
    {
        public List<ulong> rewards = new List<ulong>();

        public DataRow()
        {
            id = GameSaveSystem.GetNextId();
            rowType = typeof(DataRow).ToString();
        }

        public override ISaveable Extract()
        {
            // Returns an empty list; FillReference then fills rewards from the saved ids.
            return new RewardList();
        }
    }
}
