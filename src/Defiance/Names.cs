/*
 * Loads name libraries from an XML resource and generates random first and last names from the
 * selected library. The constructor records every library title, lets SelectLibrary set the
 * feature flags, then fills three static lists through BuildNameList. BuildNameList either reads
 * plain name lists ("Whole" libraries) or assembles names from parts ("Construct" libraries).
 * Generate and its helpers then pick from those lists with the caller's Random. Because the lists
 * are static, each new instance replaces them for all instances.
 */
using System;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.XPath;
using Archmage;

namespace Defiance
{
    using Random = System.Random;

    public class Names
    {
        /// <summary>
        /// Frequency flags set by SelectLibrary from the male first-name tiers; SelectLibrary sets
        /// common to true but never back to false.
        /// </summary>
        public bool common = false;
        public bool standard = false;
        public bool rare = false;

        public bool male = false;

        private XmlDocument document;
        private XPathNavigator navigator;
        private XPathNodeIterator nodes;

        /// <summary>
        /// Shared by every instance and reassigned by each constructor call.
        /// </summary>
        public static List<string> firstNamesFemale = new List<string>();
        public static List<string> firstNamesMale = new List<string>();
        public static List<string> lastNames = new List<string>();

        private string firstName = "";
        private string lastName = "";

        public bool createFirstName = false;
        public bool createLastName = false;
        public string library = "";

        private List<string> libraries = new List<string>();

        public Names(string _library)
        {
            TextAsset lDoc = (TextAsset) Resources.Load(Constants.DataLocation + "Names");

            document = new XmlDocument();
            document.LoadXml(lDoc.text);
            navigator = document.CreateNavigator();
            nodes = navigator.Select("/names/library");
            while (nodes.MoveNext())
            {
                libraries.Add(nodes.Current.GetAttribute("title", ""));
            }

            // Must run before the lists are built, since it sets library, which every
            // BuildNameList call below reads.
            SelectLibrary(_library);

            // female
            firstNamesFemale = BuildNameList(library, NameType.first, false, "common");
            // Tiers are weighted by repetition: common entries are added 21 times, standard twice
            // and rare once, so under a uniform pick a common name is 21 times as likely as a rare
            // one.
            for (int i = 0; i < 20; i++)
                firstNamesFemale.AddRange(BuildNameList(library, NameType.first, false, "common"));
            for (int i = 0; i < 2; i++)
                firstNamesFemale.AddRange(BuildNameList(library, NameType.first, false, "standard"));
            firstNamesFemale.AddRange(BuildNameList(library, NameType.first, false, "rare"));

            // male
            firstNamesMale = BuildNameList(library, NameType.first, true, "common");
            for (int i = 0; i < 20; i++)
                firstNamesMale.AddRange(BuildNameList(library, NameType.first, true, "common"));
            for (int i = 0; i < 2; i++)
                firstNamesMale.AddRange(BuildNameList(library, NameType.first, true, "standard"));
            firstNamesMale.AddRange(BuildNameList(library, NameType.first, true, "rare"));

            // Uses the defaults male = true and an empty frequency; for a Whole library the
            // first-name segments are skipped, giving .../last/name.
            lastNames = BuildNameList(library, NameType.last);
        }

        /// <summary>
        /// Builds one list per call; for Construct libraries the type argument is not used and the
        /// result depends on a utility.Random draw, so repeated calls can return different lists.
        /// </summary>
        private List<string> BuildNameList(string library, NameType type, bool male = true, string frequency = "")
        {
            List<string> list = new List<string>();

            navigator = document.CreateNavigator();
            string xPath = "names/library[@title='" + library + "']";

            XPathNavigator selectedNode = navigator.SelectSingleNode(xPath);

            if (selectedNode == null)
            {
                Debug.LogError("BuildNameList still broke, skipping");
                return list;
            }

            // Example: library "X", first, female, "rare" gives
            // names/library[@title='X']/first/female/rare/name.
            if (selectedNode.GetAttribute("type", "") == "Whole")
            {
                xPath = xPath + "/" + type;
                if (type == NameType.first)
                {
                    xPath = xPath + "/" + (male ? "male" : "female");
                    xPath = xPath + "/" + frequency;
                }

                xPath = xPath + "/name";

                XPathNodeIterator tmpNodes = navigator.Select(xPath);
                while (tmpNodes.MoveNext())
                {
                    list.Add(tmpNodes.Current.Value);
                }
            }

            if (selectedNode.GetAttribute("type", "") == "Construct")
            {
                xPath = xPath + "/" + (male ? "male" : "female");

                if (utility.Random(1) == 0)
                {
                    xPath = xPath + "/single";
                    xPath = xPath + "/" + frequency;
                    xPath = xPath + "/name";

                    XPathNodeIterator tmpNodes = navigator.Select(xPath);
                    while (tmpNodes.MoveNext())
                        list.Add(tmpNodes.Current.Value);
                }
                else
                {
                    xPath = xPath + "/compound";
                    // Compound names read their part count from the parts attribute of the
                    // compound element.
                    int parts = Convert.ToInt32(navigator.SelectSingleNode(xPath).GetAttribute("parts", ""));

                    string name = "";

                    // Each part draws one entry from its own list and appends it; with parts = 2
                    // the result is a part1 pick followed by a part2 pick, returned as a
                    // one-element list.
                    for (int i = 1; i <= parts; i++)
                    {
                        list.Clear();

                        string partXpath = xPath + "/part" + i;
                        partXpath = partXpath + "/" + frequency;
                        partXpath = partXpath + "/name";

                        XPathNodeIterator tmpNodes = navigator.Select(partXpath);
                        while (tmpNodes.MoveNext())
                            list.Add(tmpNodes.Current.Value);

                        int index = utility.Random(list.Count - 1);
                        name = name + list[index];
                    }
                    list.Clear();
                    list.Add(name);
                }
            }
            return list;
        }

        /// <summary>
        /// The parameters shadow the fields of the same names, so the caller's values decide which
        /// parts are produced. The space is added whenever a last name was produced, even if no
        /// first name was.
        /// </summary>
        public string Generate(Random random, bool createFirstName, bool createLastName, bool male = true)
        {
            // Cleared so that a part not requested on this call is not left over from an earlier
            // call.
            firstName = "";
            lastName = "";
            if (createFirstName)
            {
                firstName = GenerateFirstName(random, male);
            }

            if (createLastName)
            {
                lastName = GenerateLastName(random);
            }
            if (lastName.Length > 0)
            {
                return firstName + " " + lastName;
            }
            return firstName;
        }


        public string GenerateFirstName(Random random, bool male = true)
        {
            if (male)
                return utility.ChooseOne(random, firstNamesMale);
            else
                return utility.ChooseOne(random, firstNamesFemale);
        }


        public string GenerateLastName(Random random)
        {
            return utility.ChooseOne(random, lastNames);
        }

        /// <summary>
        /// Sets the creation and frequency flags from which elements exist under the named library;
        /// it does not rebuild the static lists.
        /// </summary>
        public void SelectLibrary(string libraryName)
        {
            library = libraryName;

            navigator = document.CreateNavigator();
            string xpath = "/names/library[@title='" + library + "']";

            nodes = navigator.Select(xpath + "/first");
            if (nodes.Count > 0)
            {
                createFirstName = true;
            }
            else
            {
                createFirstName = false;
            }

            nodes = navigator.Select(xpath + "/last");
            if (nodes.Count > 0)
            {
                createLastName = true;
            }
            else
            {
                createLastName = false;
            }

            // Only the male tiers are checked; the female tiers do not affect these flags.
            nodes = navigator.Select(xpath + "/first/male/standard");
            if (nodes.Count > 0)
            {
                standard = true;
            }
            else
            {
                standard = false;
                common = true;
            }

            nodes = navigator.Select(xpath + "/first/male/rare");
            if (nodes.Count > 0)
            {
                rare = true;
            }
            else
            {
                rare = false;
                common = true;
            }

            // For Construct libraries the standard flag is taken from the first compound part,
            // replacing the value found above, and createFirstName is forced on when that part has
            // a standard tier.
            if (navigator.SelectSingleNode(xpath).GetAttribute("type", "") == "Construct")
            {
                nodes = navigator.Select(xpath + "/male/compound/part1/standard");
                if (nodes.Count > 0)
                {
                    createFirstName = true;
                    standard = true;
                }
                else
                {
                    standard = false;
                    common = true;
                }
            }
        }
    }
}
