/*
 * Base for knowledge cards that pair a memory and a reaction with a random value and card display
 * data. As an ISaveable, each subclass's CreateDataRow saves a row derived from
 * AbstractKnowledgeDataRow, which copies the plain fields both ways. Memory, reaction and created
 * date are saved as their own rows and stored by id. On load, a row's Extract rebuilds the plain
 * fields, and FillReference later looks the references up by those ids.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public abstract class Knowledge : ISaveable
    {
        public abstract ulong CreateDataRow();
        public ulong id;

        public Reaction reaction;
        public Memory memory;

        public int knowledgeValue;
        public WorldDate created;

        // Card Configuration
        protected readonly string basePath = "Textures/EventCards/";

        public string spritePath;
        public string title;
        public string description;
        public bool consumeOnUse;

        public Stat skillStat;

        public string skillText;
        public Tuple<int, int, int> cardTint;

        [ForSerializationOnly]
        public Knowledge()
        {
        }
        public Knowledge(Memory memory, 
                         string title,
                         string description,
                         string sprite)
        {
            // id comes from the game's id sequence, separate from the save row id. knowledgeValue
            // is drawn by RandomRangeWeighted(1, 9), and spritePath gets basePath in front, e.g.
            // earth becomes Textures/EventCards/earth.
            id = Game.Instance.GetNextId();
            created = Game.Instance.Now;
            knowledgeValue = utility.RandomRangeWeighted(1, 9);
            spritePath = basePath + sprite;
            this.memory = memory;
            this.title = title;
            this.description = description;
        }

        /// <summary>
        /// Requires reaction to be set; the shown subclass constructors assign one.
        /// </summary>
        public ReactionEffectRange GetReactionEffects()
        {
            return reaction.GetReactionEffectRange();
        }

        /// <summary>
        /// row must be an AbstractKnowledgeDataRow. Each reference is resolved from its saved id,
        /// where 0 marks a reference that was null at save time.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            AbstractKnowledgeDataRow dataRow = row as AbstractKnowledgeDataRow;
            memory = GameSaveSystem.GetById(dataRow.memoryID) as Memory;
            reaction = GameSaveSystem.GetById(dataRow.reactionID) as Reaction;
            created = GameSaveSystem.GetById(dataRow.createdID) as WorldDate;
        }

        public abstract class AbstractKnowledgeDataRow : BaseDataRow
        {
            /// <summary>
            /// Save row ids of the referenced objects, or 0 when a reference was absent.
            /// </summary>
            public ulong memoryID;
            public ulong reactionID;
            public ulong createdID;

            // Own Data
            public ulong InstanceSavedID;
            public int knowledgeValue;
            public string spritePath;
            public string title;
            public string description;
            public bool consumeOnUse;

            public AbstractKnowledgeDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(AbstractKnowledgeDataRow).ToString();
            }

            /// <summary>
            /// Calling CreateDataRow on each reference also saves that object and returns its row
            /// id.
            /// </summary>
            public virtual void SetBaseKnowledgeRow(Knowledge knowledge)
            {
                memoryID =
                    (knowledge.memory == null) ? 0 : knowledge.memory.CreateDataRow();
                reactionID =
                    knowledge.reaction == null ? 0 : knowledge.reaction.CreateDataRow();
                createdID =
                   (knowledge.created == null) ? 0 : knowledge.created.CreateDataRow();
                InstanceSavedID = knowledge.id;
                knowledgeValue = knowledge.knowledgeValue;
                spritePath = knowledge.spritePath;
                title = knowledge.title;
                description = knowledge.description;
                consumeOnUse = knowledge.consumeOnUse;
            }

            /// <summary>
            /// Restores only the plain fields. The shown subclasses set skill and tint in their
            /// parameterless constructors, and references arrive through FillReference.
            /// </summary>
            public virtual void SetBaseKnowledge(Knowledge knowledge)
            {
                knowledge.id = InstanceSavedID;
                knowledge.knowledgeValue = knowledgeValue;
                knowledge.spritePath = spritePath;
                knowledge.title = title;
                knowledge.description = description;
                knowledge.consumeOnUse = consumeOnUse;
            }
        }
    }
}
