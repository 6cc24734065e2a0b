using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// Story class holds a story
    /// </summary>
    public class Story
    {
        // ------------------------------------------------------------------------------------------ member variables
        [Design]
        public StoryBlock bookmark; // where in the tree we are
        /// <summary>
        /// Every field marked with this attribute is part of the story's saved data.
        /// </summary>
        [Design]
        public string name; // the name of the story
        /// <summary>
        /// Rebuilt from the bookmark by Initialize, so it follows the tree rather than being the
        /// source of truth.
        /// </summary>
        [Design]
        public List<StoryBlock> theStory; // a flat list of the whole tree
        [Design]
        public StoryBlock lastChoice; // final bracnh
        [Design]
        public List<Role> roles; // list of speakers
        [Design]
        public bool dirty; // unsaved changes occured
        [Design]
        public bool ended; // the story has reached an ending
        [Design]
        public bool waitOnPlayer; // wait for player to pick a choice
        [Design]
        public string fileName; // where we save the file to, used to load from ingame events
        
        /// <summary>
        /// init the member variables
        /// </summary>
        private void Init()
        {
            theStory = new List<StoryBlock>();
            roles = new List<Role>();
            dirty = false;
            ended = false;
            waitOnPlayer = true;
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public Story()
        {
            Init();
            name = "New Story";           
        }
        
        /// <summary>
        /// Generate a test story
        /// </summary>
        public void Generate()
        {
            StoryBlock sb1 = new StoryBlock();
            bookmark = sb1;
            // The story needs at least two roles before this call, or roles[1] is out of range.
            sb1.speaker = roles[1];
            sb1.text = "<style=speaker>Tika: </style>\"I\'m so scared of the sherrif.\"";
            theStory.Add(sb1);

            StoryBlock sb2 = new StoryBlock();
            sb2.prompt = "Get involved";
            sb2.promptText = "That is terrible.  A wrong which must be righted!";
            sb2.speaker = roles[1];
            sb2.text = "\"Oh thank you milord! I will be forever indebted to you.\"  <style=narrator>She winks at you.</style>  \"You can find the sherrif gambling at one-eyed-jack\'s casino.\" Lorem Ipsum is simply dummy text of the printing and typesetting industry. Lorem Ipsum has been the industry\'s standard dummy text ever since the 1500s, when an unknown printer took a galley of type and scrambled it to make a type specimen book. It has survived not only five centuries, but also the leap into electronic typesetting, remaining essentially unchanged. It was popularised in the 1960s with the release of Letraset sheets containing Lorem Ipsum passages, and more recently with desktop publishing software like Aldus PageMaker including versions of Lorem Ipsum.";
            // The bookmark is sb1 at this point, so both choices hang off the root.
            bookmark.AddChoice(sb2);

            StoryBlock sb3 = new StoryBlock();
            sb3.prompt = "I don\'t care";
            sb3.promptText = "Trouble me not with thy petty disputes!";
            sb3.speaker = roles[1];
            sb3.text = "<style=speaker>Tika: </style>\"I\'m sorry to have brought it up. Lorem Ipsum is simply dummy text of the printing and typesetting industry. Lorem Ipsum has been the industry\'s standard dummy text ever since the 1500s, when an unknown printer took a galley of type and scrambled it to make a type specimen book. It has survived not only five centuries, but also the leap into electronic typesetting, remaining essentially unchanged. It was popularised in the 1960s with the release of Letraset sheets containing Lorem Ipsum passages, and more recently with desktop publishing software like Aldus PageMaker including versions of Lorem Ipsum.";
            bookmark.AddChoice(sb3);
            Initialize();


        }

        /// <summary>
        /// Re-Run to to reset everything after we close and open the story editor
        /// </summary>
        public void Initialize()
        {
            // Flattening again from the bookmark makes the root stand at index 0.
            theStory.Clear();
            AddStoryBlocks(bookmark);

            if (theStory.Count > 0)
            {
                // The bookmark is moved back to the root of the tree it was flattened from.
                bookmark = theStory[0];
            }

            // Runs after flattening so that every block in the tree gets its speakers swapped for
            // the role objects.
            HookUpRoles(bookmark);
        }
        
        /// <summary>
        /// Flatten the tree
        /// </summary>
        /// <param name="sb"></param>
        public void AddStoryBlocks(StoryBlock sb)
        {
            // A null block adds nothing, so an empty story leaves theStory empty.
            if (sb == null)
                return;

            theStory.Add(sb);

            foreach (StoryBlock item in sb.choices)
            {
                // The parent link is restored on every child, since loading a tree from data does
                // not set it.
                item.parent = sb;
                AddStoryBlocks(item);
            }
        }

        /// <summary>
        /// Match up speakers
        /// </summary>
        /// <param name="sb"></param>
        public void HookUpRoles(StoryBlock sb)
        {
            if (sb == null)
                return;

            MatchRole(sb);

            foreach (StoryBlock item in sb.choices)
            {
                HookUpRoles(item);
            }
        }

        /// <summary>
        /// Match up a speaker
        /// </summary>
        /// <param name="sb"></param>
        public void MatchRole(StoryBlock sb)
        {
            foreach (Role role in roles)
            {
                // Both speaker and promptSpeaker must be non-null, or reading the alias fails. If
                // no role has a matching alias, the block keeps its current object.
                if (role.alias == sb.speaker.alias)
                {
                    sb.speaker = role;
                }

                // Matching goes by alias only. If several roles share an alias, the last one in
                // the list wins.
                if (role.alias == sb.promptSpeaker.alias)
                {
                    sb.promptSpeaker = role;
                }
            }
        }

        /// <summary>
        /// Load a story
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static Story Load(string fileName)
        {
            DLogger.Log("Loading Story " + fileName, ProcessTag.Leak);

            // Returns null when the file does not exist. DTD processing and external resolution
            // are turned off for the reader.
            XmlSerializer serializer = new XmlSerializer(typeof(Story));

            if (File.Exists(fileName))
            {
                FileStream fs = new FileStream(fileName, FileMode.Open); ;
                var save = (Story)serializer.Deserialize(XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                fs.Close();
                // The loaded story is rebuilt so parent links and shared role objects are
                // restored.
                save.Initialize();
                return save;
            }

            return null;
        }
    }
}
