using UnityEngine;

namespace Archmage {

    /// <summary>
    /// More readible version of Enum.UnityEngine.KeyCode
    /// </summary>
    public static class Keys {

        // **** Menu ****
        /// <summary>
        /// Escape key!
        /// </summary>
        public static KeyCode GameMenu = KeyCode.Escape;

        /// <summary>
        /// When pressed, game time is sped up.
        /// </summary>
        public static KeyCode SpeedUp = KeyCode.Space;

        /// <summary>
        /// Outputs an important list of all tagged characters to the player's log
        /// </summary>
        public static KeyCode TaggedCharacterDump = KeyCode.F2;

        /// <summary>
        /// Opens the bug report window
        /// </summary>
        public static KeyCode OpenBugReportWindow = KeyCode.F9;

        /// <summary>
        /// Turns on development mode
        /// </summary>
        public static KeyCode TurnOnDevMode = KeyCode.F11;

        /// <summary>
        /// Keys are static fields, not constants, so bindings can be changed at run time.
        /// </summary>
        public static KeyCode Save = KeyCode.F5;

        /// <summary>
        /// Takes a screenshot
        /// </summary>
        public static KeyCode Screenshot = KeyCode.F12;

        // ***** Journal *****
        public static KeyCode CharacterSheet = KeyCode.C;
        public static KeyCode Inventory = KeyCode.I;
        public static KeyCode InventoryToggleAll = KeyCode.B;
        public static KeyCode QuestLog = KeyCode.J;
        public static KeyCode MapToggle = KeyCode.M;
        public static KeyCode DieRoll = KeyCode.V;
        
        /// <summary>
        /// Tab is bound to both LeaveMenu and RecastSpell; which one fires depends on where the key
        /// is read.
        /// </summary>
        public static KeyCode LeaveMenu = KeyCode.Tab;
        public static KeyCode RecastSpell = KeyCode.Tab;
        /// <summary>
        /// Space is shared with SpeedUp.
        /// </summary>
        public static KeyCode CenterMap = KeyCode.Space;

        // ***** Movement *****
        public static KeyCode MoveNorthWest = KeyCode.Q;
        public static KeyCode MoveSouthWest = KeyCode.Z;
        public static KeyCode MoveNorthEast = KeyCode.E;
        public static KeyCode MoveSouthEast = KeyCode.X;
        public static KeyCode MoveWest = KeyCode.A;
        public static KeyCode MoveEast = KeyCode.D;
        public static KeyCode MoveUp = KeyCode.W;
        public static KeyCode MoveDown = KeyCode.S;

        public static KeyCode MoveNorthWestAlternate = KeyCode.Keypad7;
        public static KeyCode MoveSouthWestAlternate = KeyCode.Keypad1;
        public static KeyCode MoveNorthEastAlternate = KeyCode.Keypad9;
        public static KeyCode MoveSouthEastAlternate = KeyCode.Keypad3;
        public static KeyCode MoveWestAlternate = KeyCode.Keypad4;
        public static KeyCode MoveEastAlternate = KeyCode.Keypad6;
        /// <summary>
        /// Arrow keys are named plainly rather than as directions; read them where they are used.
        /// </summary>
        public static KeyCode Up = KeyCode.UpArrow;
        public static KeyCode Down = KeyCode.DownArrow;
        public static KeyCode Left = KeyCode.LeftArrow;
        public static KeyCode Right = KeyCode.RightArrow;

        /// <summary>
        /// Direct letter aliases, duplicating the MoveWest, MoveEast, MoveUp and MoveDown keys.
        /// </summary>
        public static KeyCode W = KeyCode.W;
        public static KeyCode A = KeyCode.A;
        public static KeyCode S = KeyCode.S;
        public static KeyCode D = KeyCode.D;

        /// <summary>
        /// Shows the mods transfer amount button, while its being held.
        /// </summary>
        public static KeyCode ShowTransferAmount = KeyCode.LeftShift;

        // ***** OTHER ******
        public static KeyCode Debug = KeyCode.BackQuote;
        public static KeyCode RotateLeft = KeyCode.Comma;
        public static KeyCode RotateRight = KeyCode.Period;

        /// <summary>
        /// Alpha9 is also KillFollowers, so quick bar slot 9 and that command share a key.
        /// </summary>
        public static KeyCode quickBar1 = KeyCode.Alpha1;
        public static KeyCode quickBar2 = KeyCode.Alpha2;
        public static KeyCode quickBar3 = KeyCode.Alpha3;
        public static KeyCode quickBar4 = KeyCode.Alpha4;
        public static KeyCode quickBar5 = KeyCode.Alpha5;
        public static KeyCode quickBar6 = KeyCode.Alpha6;
        public static KeyCode quickBar7 = KeyCode.Alpha7;
        public static KeyCode quickBar8 = KeyCode.Alpha8;
        public static KeyCode quickBar9 = KeyCode.Alpha9;
        
        /// <summary>
        /// Dumps the game's current state to log.
        /// </summary>
        public static KeyCode GameStateDump = KeyCode.F1;
        
        /// <summary>
        /// Passes time.
        /// </summary>
        public static KeyCode PassTimeHour = KeyCode.Equals;
        /// <summary>
        /// Minus passes time in reverse.
        /// </summary>
        public static KeyCode PassTimeBackwards = KeyCode.Minus;
        public static KeyCode PassTimeLots = KeyCode.KeypadMultiply;

        /// <summary>
        /// Spawn random battle.
        /// </summary>
        public static KeyCode SpawnBattle = KeyCode.E;

        public static KeyCode AddPrisoner = KeyCode.O;

        /// <summary>
        /// Enables/Disables the Lair.
        /// </summary>
        public static KeyCode LairToggle = KeyCode.P;

        /// <summary>
        /// Adds wellbeing to you.
        /// </summary>
        public static KeyCode Wellbeing = KeyCode.Alpha0;

        /// <summary>
        /// Kills all your followers.
        /// </summary>
        public static KeyCode KillFollowers = KeyCode.Alpha9;

        /// <summary>While this is depressed, all selectable items will give an
        /// outline highlight.</summary>
        public static KeyCode ShowAllSelectables = KeyCode.LeftAlt;
        /// <summary>
        /// Both Alt keys are also the mouse look keys, so holding either one triggers both.
        /// </summary>
        public static KeyCode ShowAllSelectablesAlternative = KeyCode.RightAlt;

        /// <summary>
        /// While this is pressed, the mouse is enabled.
        /// </summary>
        public static KeyCode EnableMouseLook = KeyCode.LeftAlt;
        public static KeyCode EnableMouseLookAlternative = KeyCode.RightAlt;
    }
}
