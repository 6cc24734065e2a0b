/*
 * Upgrades saved object data by giving quest rows a guid property looked up from their title.
 * Convert walks the saved objects and picks those whose $type names the quest data row. When a
 * row's title is a key in the table built by DefineTitleGuidMappings, Convert inserts the guid
 * right after the title property. Objects are edited in place in the same dictionary, which is
 * then handed to base.Convert.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Archmage
{
    public class SaveFileConverter_AddQuestGUIDs : SaveFileVersionConverter
    {
        /// <summary>
        /// The dictionary is keyed by saved object id. Only the JObject values are modified and no
        /// entries are added or removed, so editing them inside the foreach does not disturb the
        /// enumeration.
        /// </summary>
        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
        {
            // The table is rebuilt on every call. It is a plain Dictionary with the default string
            // comparer, so title matching is exact and case-sensitive: "Kill Skeletons for the
            // Conclave" is a key, but "Kill Skeletons for Conclave" would not match it.
            Dictionary<string, string> titleToGuid = DefineTitleGuidMappings();
            
            // The dictionary key is discarded because the guid depends only on fields inside the
            // object itself.
            foreach (var (_, obj) in objectData)
            {
                JObject quest = obj;
                // The full assembly-qualified type string must match exactly, so any other object
                // type is skipped even if it has a title field.
                if (quest["$type"].Value<string>() == "Archmage.Quest+QuestDataRow, Archmage.Core")
                {
                    string title = quest["title"].Value<string>();
                    // Quests whose title is not in the table are left without a guid and nothing
                    // is reported, so an unlisted title passes through unchanged.
                    if (titleToGuid.ContainsKey(title))
                    {
                        var guid = titleToGuid[title];
                        // AddAfterSelf puts the new property directly after title in the JObject's
                        // property order rather than at the end of the object.
                        quest.Property("title").AddAfterSelf(new JProperty("guid", guid));
                    }
                }
            }

            // The updated dictionary, not a copy, is what the base implementation receives.
            return base.Convert(objectData, folderPath);
        }

        /// <summary>
        /// Maps each known quest title to a 32-character hex string without dashes. The keys must
        /// stay unique, because a duplicate key in this collection initializer throws when the
        /// dictionary is built.
        /// </summary>
        private Dictionary<string, string> DefineTitleGuidMappings()
        {
            return new Dictionary<string, string>
            {
                {"Character Creation", "4d9decd9bb084d5291065f8ad80f0ba7"},
                {"Demo Quest", "554b7810323b41be8c8cbeabf829eb38"},
                {"Thwart Evil", "de6e6196d36540289ecc9b6f82a54a8a"},
                {"Gather Stone for Inquisitor", "2489f17df25a40d2920143f3c71554b8"},
                {"Gather Herbs for Healer", "528ed9f2ae194808963c063fb108f65d"},
                {"The Copper Crown", "b2317c9f9cff4880a780e448a9bcaa2a"},
                {"Towel", "2b1d00b36af948379ffd633882e67338"},
                {"Armorer - Wear Item into Combat (Starter)", "2ff6cab0129947ec821e8fa9ca94db46"},
                {"(Starter) Conclave - Kill Goblins", "5f47447dd1334791a4dfa329c777c1ca"},
                {"(Starter) Healer - Kill Spiders", "37f1ba3744204ad78856bb67e78a9975"},
                {"(Starter) Innkeeper - Spend Night", "ba86cffacfd846ad86c013d4e7366744"},
                {"(Starter) Mayor - Kill Skeletons", "30062f49578f428daf48b82fe10c14b0"},
                {"(Starter) Merchant - Kill Wolves", "8b1ef04ffe294047bb9875e65a2aba09"},
                {"(Starter) Outfitter - Gather Wood", "057610f5dee34bbbaeb5827254f78b12"},
                {"(Starter) Weaponsmith - Track Goblins", "e8ecc929326240db964a8aecd945c461"},
                {"Spell Slider", "a8aefd269d48485487638e2aed524f6c"},
                {"Gather Black Sand for Weaponsmith", "b86b9d5adf944005b79cf0c47bbede20"},
                {"Gather Cocoa for Innkeeper", "59e330a4fae14eef9b3d81f8795322fe"},
                {"Gather Copper for Armorer", "b069f494eeab431b9a18de77b155e497"},
                {"Gather Fireseed for Innkeeper", "41b9457c1a9b4bf89779ab2e02d8c04d"},
                {"Gather Ginger for Soldier", "ba394b0200964337bb3ce3fa60f67fe9"},
                {"Gather Herbs for Innkeeper", "108736e125394ba5b899d5e239393c4d"},
                {"Gather Honey for Innkeeper", "662532c2f9f942f3abcd7d92fee78d6e"},
                {"Gather Jade for Soldier", "b30e2b5c22a34dd1aa1f76dd5110cd3d"},
                {"Gather Lemongrass for Conclave", "3e3fdb9133f24b66956f6eae0ccd7f95"},
                {"Gather Marble for Mayor", "dda7435f94e44c6d9ffd76a84cf0dc84"},
                {"Gather Metal for Weaponsmith", "4d12f9a613234b3e943c653e397bab58"},
                {"Gather Purple Agave for Mayor", "d6a9f7939a074aaeb7c339cc40a6ead2"},
                {"Gather Roses for Soldier", "9816d78dedb84e158450575afc804442"},
                {"Gather Silver for Outfitter", "70da27c81ebd4459a3fc6e8a9f10d034"},
                {"Gather Snowmoss for Outfitter", "e8017de9a5d0406e93798c1e49c884ad"},
                {"Gather Stone for Conclave", "eeb0a21930a646bba6441e2516c9aec4"},
                {"Gather Wood for Outfitter", "dcadf044d5bf4a88b7c761ad7ba602b1"},
                {"Gather Yellow Agave for Armorer", "d3c2a4bdff264701a61cbceb509e0d8c"},
                {"Kill Goblins for Armorer", "e7e47ee8322f4f9280a452071794b0ac"},
                {"Kill Goblins for Conclave", "6209bcb365fe4eac9407dc4a9a2db18d"},
                {"Kill Goblins for Innkeeper", "465e7dc4b71949b69d5bacbb4dcdfc7f"},
                {"Kill Goblins for Mayor", "723997cd3f404ca1a6f686e5c883ad4e"},
                {"Kill Goblins for Outfitter", "59869291bc6946e08640da7b67fe9a66"},
                {"Kill Goblins for Soldier", "6080d0dd8b4945a9bb41424fb2901307"},
                {"Kill Goblins for Weaponsmith", "64d7be65ad8846b6a9f5218286d59028"},
                {"Kill Skeletons for Innkeeper", "b0b91604abb84f1b986a343bc9d83c87"},
                {"Kill Skeletons for Outfitter", "bbd280ca482949459e79effc37f2fc66"},
                {"Kill Skeletons for the Conclave", "a44f00afbae1482c89a9ba7261f9a397"},
                {"Kill Skeletons for Weaponsmith", "3c1c589db7b54917902f4442f1ad6b99"},
                {"Kill Spiders for Armorer", "62ea32b908e9433a8d0c105cc0ac1005"},
                {"Kill Spiders for Conclave", "01b9d37be316457c88aa25ba9a9b5b6f"},
                {"Kill Spiders for Innkeeper", "199640c4d8184612ad2098b16475f1a4"},
                {"Kill Spiders for Outfitter", "4a47205ae27c472688c773d462a72d86"},
                {"Kill Spiders for Soldier", "3b858ef086184f89a844cdc1c99b47cf"},
                {"Kill Spiders for the Mayor", "7f04a84242bc4b0f9f681b53f3a35114"},
                {"Kill Wolves for Armorer", "9afe41ae08f94ddda26e10c6697b18ca"},
                {"Kill Wolves for Mayor", "550dbcbeb3a14fe28dd9e8142b30c083"},
                {"Kill Wolves for Soldier", "94134fc47b1043d3bde652135baece55"},
                {"Kill Wolves for Weaponsmith", "8936b8406439403a92986726a894dda7"},
            };
        }
    }
}
