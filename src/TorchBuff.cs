/*
 * A timed light buff that plays torch ignition and loop sounds through MasterAudio when it starts,
 * and stops the loop's bus when it expires. Both constructors run Init, so a restored torch has
 * its type, icon and name before SetBaseBuff applies the saved values. The source may be any
 * object, not only a string.
 */
using DarkTonic.MasterAudio;
using Defiance;
using SaveSystem = Defiance.SaveSystem;

namespace Archmage
{
    public class TorchBuff : Buff
    {
        [SaveSystem.ForSerializationOnly]
        private TorchBuff()
        {
            Init();
        }

        public TorchBuff(float duration, object _source)
        {
            Init();
            // duration is truncated to a whole number, so 2.9 becomes 2, and that is the value
            // given to SetExpiration.
            this.duration = (int)duration;
            SetExpiration(this.duration);
            source = _source;
        }

        protected override void Init()
        {
            buffType = BuffType.Light;
            icon = "torch";
            // The name is built from the buff type with ToSpacedString, so buffType must be set
            // before this line.
            name = buffType.ToSpacedString(' ');
            durationType = DurationType.Time;
        }

        public override void StartEffect()
        {
            // Two sounds are started by name: a one-off ignition and the active torch sound.
            MasterAudioObjectController.PlaySound("IgniteTorch");
            MasterAudioObjectController.PlaySound("ActiveTorch");
            DLogger.Log("Torch buff now active", ProcessTag.Elements);
        }

        protected override void ExpireInternal()
        {
            // Stops the whole bus named "ActiveTorch" rather than a single sound instance;
            // StartEffect played a sound of that same name.
            MasterAudio.StopBus("ActiveTorch");
            DLogger.Log("Torch buff expired", ProcessTag.Elements);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this as SaveSystem.ISaveable);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }

        public class DataRow : Buff.BuffDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(TorchBuff.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                TorchBuff torchBuff = new TorchBuff();
                this.SetBaseBuff(torchBuff);
                return torchBuff;
            }
        }
    }
}
