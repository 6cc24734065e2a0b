/*
 * Builds and manages readable books: it rolls a new book's random details, tracks study progress,
 * formats description text, prices the book and saves or loads it. Init sets the common fields and
 * then calls the FillBookDetailsInternal hook so a subclass can fill its own fields before
 * GenerateTitle names the book. Study adds progress until StudyComplete holds, and FinishBook then
 * marks the book read, which drops its gold value to zero. Saving flattens the fields into a
 * BookDataRow in which object references become ids. Loading copies the scalars back in
 * SetBaseItem and resolves the ids in FillReference.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using DarkTonic.MasterAudio;

namespace Archmage
{
    public abstract class Book : Item
    {
        /// <summary>
        /// Serialized form of the fields Book holds, and each concrete book type derives its own
        /// DataRow from it. Enums are stored as ints, and references to other saveable objects are
        /// stored as ulong ids, with 0 written for a null reference.
        /// </summary>
        public abstract class BookDataRow : ItemDataRow
        {
            public int type;
            public int bookQuality;
            public int language;
            public string author;
            public float difficulty;
            public float totalStudyTime;
            public float studyProgress;
            public int rarity;
            public float effect;
            public int value;
            public int libraryPrestige;
            public bool read;
            public string image;
            public ulong published;
            public ulong bindingData;
            public ulong libraryReturnLocation;
            public ulong libraryReturnDate;

            /// <summary>
            /// Copies the stored scalars onto a freshly extracted book and casts the ints back to
            /// their enums. type and language are not assigned because on Book they are get-only
            /// properties read from the item template. The four id fields are resolved separately,
            /// by Book.FillReference.
            /// </summary>
            protected override void SetBaseItem(Item item)
            {
                base.SetBaseItem(item);
                (item as Book).bookQuality = (BookQuality)this.bookQuality;
                (item as Book).author = this.author;
                (item as Book).difficulty = this.difficulty;
                (item as Book).totalStudyTime = this.totalStudyTime;
                (item as Book).studyProgress = this.studyProgress;
                (item as Book).rarity = (Rarity)this.rarity;
                (item as Book).effect = this.effect;
                (item as Book).libraryPrestige = this.libraryPrestige;
                (item as Book).read = this.read;
                (item as Book).image = this.image;
                (item as Book).baseValue = this.value;
            }

            /// <summary>
            /// Inverse of SetBaseItem, called from each subclass's CreateDataRow once its row
            /// exists. baseValue is saved under the name value.
            /// </summary>
            public override void SetBaseItemRow(Item item)
            {
                base.SetBaseItemRow(item);
                Book b = item as Book;
                this.type = (int)b.type;
                this.bookQuality = (int)b.bookQuality;
                this.language = (int)b.language;
                this.author = b.author;
                this.difficulty = b.difficulty;
                this.totalStudyTime = b.totalStudyTime;
                this.studyProgress = b.studyProgress;
                this.rarity = (int)b.rarity;
                this.effect = b.effect;
                this.libraryPrestige = b.libraryPrestige;
                this.read = b.read;
                this.image = b.image;
                this.value = b.baseValue;
                // Each referenced object writes its own row and contributes its id, and a null
                // reference is saved as 0.
                this.published = b.published != null ? b.published.CreateDataRow() : 0;
                this.bindingData = b.bindingData != null ? b.bindingData.CreateDataRow() : 0;
                this.libraryReturnLocation = b.libraryReturnLocation != null ? b.libraryReturnLocation.CreateDataRow() : 0;
                this.libraryReturnDate = b.libraryReturnDate != null ? b.libraryReturnDate.CreateDataRow() : 0;
            }
        }

        /// <summary>
        /// Every book is marked unique.
        /// </summary>
        public Book()
        {
            this.unique = true;
        }
        /// <summary>
        /// Read from the item template on each access rather than stored, so it cannot be assigned
        /// directly.
        /// </summary>
        [Design]public BookType type { get { return this.newItemTemplate.GetInstanceValue<string>("type", this.ownerContext).ToEnum<BookType>(); } }
        [Design]public string author = "Unknown";
        public BookQuality bookQuality;
        public WorldDate published;
        /// <summary>
        /// Falls back to Language.Common when the template has no language value.
        /// </summary>
        [Design]public Language language { get { return this.newItemTemplate.GetInstanceValueOrDefault<string>("language", Language.Common.ToString(), this.ownerContext).ToEnum<Language>(); } }
        public float difficulty;
        public float totalStudyTime;
        public float studyProgress;
        public Rarity rarity;
        public float effect;
        [Design]public string image = "success";
        public int libraryPrestige;
        public bool read = false;
        public BookBindingData bindingData;
        public Location libraryReturnLocation;
        public WorldDate libraryReturnDate;

        List<GreatPerson.ClassType> acceptableClassTypes = new List<GreatPerson.ClassType>();

        // BOOK RARITY
        protected const int CommonChance = 65, RareChance = 25, EpicChance = 7, LegendaryChance = 3;

        /// <summary>
        /// Order matters here. FillBookDetailsInternal runs after the common fields are set, so a
        /// subclass can overwrite them (BookRecipe replaces rarity and totalStudyTime).
        /// GenerateTitle runs last because subclass titles draw on fields that hook sets.
        /// </summary>
        public override void Init()
        {
            this.published = new WorldDate(Game.Instance.StartWorldDate.Year, 1, 1);
            this.bookQuality = utility.ChooseWeighted(BookQuality.Introductory, BookQuality.Novice, BookQuality.Adept, BookQuality.Acolyte, BookQuality.Expert, BookQuality.Master);
            this.rarity = RollRarity();
            // Library prestige follows the rolled rarity: Common 1, Rare 2, Epic 3, Legendary 5,
            // and 1 for any other value.
            switch (rarity)
            {
                case Rarity.Common:
                    this.libraryPrestige = 1;
                    break;
                case Rarity.Rare:
                    this.libraryPrestige = 2;
                    break;
                case Rarity.Epic:
                    this.libraryPrestige = 3;
                    break;
                case Rarity.Legendary:
                    this.libraryPrestige = 5;
                    break;
                default:
                    this.libraryPrestige = 1;
                    break;
            }
            // Default study time between 60 and 180, before any subclass adjustment.
            this.totalStudyTime = utility.RandomRange(60, 180);
            bool male = utility.Choose(true, false);
            this.author = WorldGenerator.names.Generate(utility.random, true, true, male);
            // The publication date is picked between 200 and 15 years before the current game
            // date, replacing the start-of-year date assigned above.
            WorldDate oldestDate = Game.Instance.Now.SubtractYears(200);
            WorldDate youngestDate = Game.Instance.Now.SubtractYears(15);
            this.published = WorldDate.PickDateBetween(utility.random, oldestDate, youngestDate);
            this.id = this.GetName() + this.published.ToString();

            FillBookDetailsInternal();
            this.name = GenerateTitle();
        }

        /// <summary>
        /// The weights 65, 25, 7 and 3 sum to 100, so each reads as a percentage chance. Subclasses
        /// can override this method to use other odds.
        /// </summary>
        protected virtual Rarity RollRarity()
        {
            return utility.ChooseWeightedCustom(new Rarity[] { Rarity.Common, Rarity.Rare, Rarity.Epic, Rarity.Legendary }, new int[] { CommonChance, RareChance, EpicChance, LegendaryChance });
        }

        /// <summary>
        /// Picks a book subclass by weight and constructs it. The weights are Biography 2, Recipe
        /// 20, Skill 15, School 20 and Personal 10, which total 67, so a biography is the rarest
        /// outcome. BookMonster is not among the candidates.
        /// </summary>
        public static Book BookFactory(System.Random random)
        {
            List<(BookType, int)> rarityChance = new List<(BookType, int)>(){ (BookType.Biography, 2),
				(BookType.Recipe, 20), //materials that help increase your resistance and damage
				(BookType.Skill, 15), //increases skills
				(BookType.School, 20), //teachs you skill
				(BookType.Personal, 10)
            };//player defined actions
            return BookFactory(utility.ChooseWeightedCustom(random, rarityChance.Select(x => x.Item1).ToArray(), rarityChance.Select(x => x.Item2).ToArray()));
        }

        /// <summary>
        /// Only constructs the book and does not call Init. A type without a case yields a
        /// BookPersonal.
        /// </summary>
        public static Book BookFactory(BookType type)
        {
            switch (type)
            {
                case BookType.Biography:
                    return new BookBiography();
                case BookType.Recipe:
                    return new BookRecipe();
                case BookType.Skill:
                    return new BookSkill();
                case BookType.School:
                    return new BookSchool();
                case BookType.Personal:
                    return new BookPersonal();
            }
            return new BookPersonal();
        }

        protected virtual void FillBookDetailsInternal()
        {

        }

        /// <summary>
        /// Lets a book be passed where an ItemOrService is expected, using its name and current
        /// gold value and carrying the book itself as the payload.
        /// </summary>
        public static implicit operator ItemOrService(Book b)
        {
            return new ItemOrService(b.GetName(), "BUY_MENU", b.GetGoldValue(), 1, 0, true) { payload = b };
        }

        /// <summary>
        /// Produces the " by author in date" line. With style set, it appends a 70% line-height
        /// tag, which the styled line from GetDescriptionBookType resets to 100%.
        /// </summary>
        protected string GetDescriptionNarrator(bool style = false)
        {
            return Tag.Narrator(string.Format(" by {0} in {1}{2}", this.author, this.published, style ? "<line-height=70%>" : ""));
        }

        protected string GetDescriptionBookType(bool style = false)
        {
            if (!style) { return this.TypeAsText(); }
            return string.Format("<size=70%>\n{0} {1}{2}{3}</size><line-height=100%>", Tag.Rarity(this.rarity), Tag.RarityOpen(this.rarity), this.TypeAsText(), Tag.CloseStyle());
        }

        protected string GetDescriptionLanguage()
        {
            return Tag.Field("\nWritten in " + this.language.ToString());
        }

        protected override void RebuildDescription(ItemDescriptionBuilder builder)
        {
            // The study line caps the displayed progress at the total. With studyProgress 130.4
            // and totalStudyTime 120 it reads 120/120, and with 45.6 of 120 the F0 format shows
            // 46/120.
            builder.TitleFormattedRarity(rarity).Newline(1)
                .HelpText()
                .Text(GetDescriptionNarrator(true))
                .Text(GetDescriptionBookType(true))
                .Text(GetTypeDescription())
                .Text(GetDescriptionLanguage())
                .Newline(1)
                .Text(Tag.Field("\nStudy Progress: ") + string.Format("{0:F0}/{1}", Math.Min(this.studyProgress, this.totalStudyTime), this.totalStudyTime))
                .Newline(1)
                .LegacyStats("\n")
                .Newline(1)
                .MonetaryValue()//value of book
                .ValidUsePlaces()
                .Creator()
                .PreNewline(2)
                .FlavorText();
        }

        /// <summary>
        /// Compact variant for menus: book type, language and type description joined by commas,
        /// followed by the unstyled narrator line.
        /// </summary>
        protected override void RebuildMenuDescription(ItemDescriptionBuilder builder)
        {
            builder.HelpText()
                .Text(utility.ElementsToStringOnlyContent(", ", 
                    new string[] { GetDescriptionBookType(), GetDescriptionLanguage(), GetTypeDescription() }))
                .Text(utility.ElementsToStringOnlyContent(", ", 
                    new string[] { GetDescriptionNarrator() }));
        }

        /// <summary>
        /// Progress is not capped here and can pass totalStudyTime; StudyPercent and the
        /// description both clamp it.
        /// </summary>
        public void Study(float amount)
		{
            this.studyProgress += amount;
        }
        /// <summary>
        /// Fraction of study done, clamped to 1 once progress passes the total. For example, 45 of
        /// 120 gives 0.375.
        /// </summary>
        public float StudyPercent
        {
            get
            {
                if (this.studyProgress > this.totalStudyTime)
                    return 1;
                return this.studyProgress / this.totalStudyTime;
            }
        }
        public bool StudyComplete
        {
            get
            {
                if (this.studyProgress >= this.totalStudyTime)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Appends the game's age name for the publication date, or nothing when no date is set.
        /// </summary>
        public override string ToString()
        {
            string age = string.Empty;
            if (this.published != null)
            {
                age = Game.Instance.GetAge(published) + " Age";
            }
            return String.Format("{0} by {1} {2}", GetName(), author, age);
        }

        public List<string> GetStandardTitlePrefixes()
        {
            return new List<string>() { "Dance in", "Hypothetical", "Arguments of", "A Treatise of", "Advances in", "Advice for", "Concerning", "Minor", "Major", "A Brief history of", "Legends in", "Untold", "Essence of", "Essentials of", "Exotic", "Dark", "Disturbing", "Unsafe", "Hazardous", "Experiments in", "Inquiries in", "Effects and Implications of", "In Search of", "Answers to", "Success in", "Failures in", "Limitations of", "Expanding", "Review of", "Investigations in", "Analysis of", "Survey of", "Study of", "In Love with", "An Encounter with", "Discoveries in", "A year of", "Discerning", "Unveiling", "Journal of", "Tome of", "Fear of" };
        }
        /// <summary>
        /// Builds a title from a standard prefix plus "Understanding", with an optional edition or
        /// volume suffix. Subclasses replace this with topic-specific word lists.
        /// </summary>
        public virtual string GenerateTitle()
        {
            List<string> t1 = new List<string>();
            List<string> t2 = new List<string>();
            List<string> t3 = new List<string>();
            t1 = GetStandardTitlePrefixes();
            t2.Add("Understanding");

            // The suffix list is built once and kept in a static field shared by all books, so
            // later calls reuse the same list instance.
            if (volumeStatic == null)
            {
                t3.Add("1st Ed.");
                t3.Add("2nd Ed.");
                t3.Add("Vol I");
                t3.Add("Vol II");
                t3.Add("Vol III");
                t3.Add("Vol IV");
                t3.Add("Vol V");
                t3.Add("Vol X");
                t3.Add("Revised");
                volumeStatic = t3;
            }
            else
            {
                t3 = volumeStatic;
            }
            string volume = "";
            // A suffix is added only when utility.d6() returns 6, giving a title such as "<prefix>
            // Understanding Vol II".
            if (utility.d6() == 6)
            {
                volume = " " + utility.ChooseOne(t3);
            }
            return string.Format("{0} {1}{2}", utility.ChooseOne(t1), utility.ChooseOne(t2), volume);
        }

        public override List<Item> GrindsInto()
        {
            return new List<Item>() { new Paper(), new Paper(), new Paper() };
        }

        /// <summary>
        /// Using a book only shows its help text as a notice; progress comes through Study and
        /// FinishBook instead.
        /// </summary>
        protected override void UseInternal(System.Random random = null)
		{
			Game.Instance.Notice(this.helpText);
		}

        /// <summary>
        /// Subclass hooks for description text and the completion card. The defaults are empty
        /// strings or a placeholder.
        /// </summary>
        public virtual string GetTypeDescription() { return ""; }
        public virtual string GetFeatureDescription() { return ""; }
        public virtual string TypeAsText() => "NOTHING";

        static List<string> firstStatic, volumeStatic;
        /// <summary>
        /// Marks the book read and removes it from the passive reading list. Subclasses that grant
        /// a reward do so before calling this, as BookRecipe does, and once read is set
        /// GetGoldValue returns 0.
        /// </summary>
        public virtual void FinishBook(bool showEventCard = true)
        {
            this.read = true;
            Game.Instance.passiveReadingList.booksBeingRead.Remove(this);
            if (showEventCard)
            {
                ShowEventCard();
            }
        }

        //modify value after reading a book
        public override int GetGoldValue()
        {
            // A book that has been read is worth nothing; otherwise the base item value applies.
            if (this.read) { return 0; }
            return base.GetGoldValue();
        }

        /// <summary>
        /// Plays the item-found sound and queues a completion card showing the book's image and its
        /// feature description followed by "!".
        /// </summary>
        protected void ShowEventCard()
		{
            MasterAudioObjectController.PlaySound("ItemFound");
			EventCardManager.QueueEventCard(new EventCardData("Book Complete!", this.image, string.Format("{0}!", GetFeatureDescription()), EventCardAction.None));
		}
		public virtual string GetInspirationText()
		{
			return "You have gained Inspiration!";
        }
        protected override string GetLegacyStatId() => Legacy.ItemLegacyStatProvider.Id.Book;

        /// <summary>
        /// Resolves the four ids stored in the row into the referenced objects. Each cast uses as,
        /// so a field stays null if the object found has another type.
        /// </summary>
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            Book.BookDataRow data = (Book.BookDataRow)row;
            this.published = GameSaveSystem.GetById(data.published) as WorldDate;
            this.bindingData = GameSaveSystem.GetById(data.bindingData) as BookBindingData;
            this.libraryReturnLocation = GameSaveSystem.GetById(data.libraryReturnLocation) as Location;
            this.libraryReturnDate = GameSaveSystem.GetById(data.libraryReturnDate) as WorldDate;
        }
    }
}
