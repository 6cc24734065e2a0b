/*
 * Turns a text formula such as "3P + [P]D6" into a tree of Token nodes that can be evaluated many
 * times with different inputs. Parse resets the shared static state. Preprocess strips spaces,
 * upper-cases, and replaces each innermost parenthesised group and each die roll with a fresh
 * one-letter variable bound in the symbol table. Get then splits what remains at operators. Every
 * node keeps the SymbolToken root, so Variable nodes resolve through the table of the formula that
 * built them, and the Mode makes die rolls return fixed faces instead of rolling.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using System;
using System.Linq;
using Defiance.SaveSystem;

namespace Defiance{
    public class FormulaParser
    {
        /// <summary>
        /// Single shared instance: every Parse call reuses and overwrites its fields, so only the
        /// last parse's text, flag and root are held here.
        /// </summary>
        public static FormulaParser parser = new FormulaParser();

        public string text;
        /// <summary>
        /// Set by any failed preprocessing step, including steps inside nested Preprocess calls,
        /// and checked once after Preprocess so that Parse returns null.
        /// </summary>
        public bool isMalformed;
        /// <summary>
        /// Maps each one-letter name to null for an input supplied at evaluation (P, T or the
        /// caller's names), or to the parsed subtree that the name stands for. The static Matches
        /// methods read this table, so it must hold the current formula's names while parsing.
        /// </summary>
        public static Dictionary<string, Token> parserSymbolTable;
        /// <summary>
        /// SymbolToken that owns the table; every node built by Get receives it, so a tree keeps
        /// its own table after the next Parse replaces parserSymbolTable.
        /// </summary>
        public Token root;

        #region Very useful driver functions. I should probably rename them.

        /// <summary>
        /// Returns the root node of the formula tree, or null when preprocessing fails or Get
        /// cannot parse the rest. For "2P + 3" the result is a Plus whose left child is an
        /// ImplicitMultiplication and whose right child is a Number.
        /// </summary>
        public static Token Parse(string _text)
        {
            parser.isMalformed = false;
            // A new dictionary on each call, so earlier trees keep the table they were built with
            // through their root.
            parserSymbolTable = new Dictionary<string, Token>();
            parserSymbolTable.Add("P", null); //P for power
            parserSymbolTable.Add("T", null); //T for tier
            // The root holds this same dictionary object, so variables that Preprocess adds later
            // are visible through it.
            parser.root = new SymbolToken(parserSymbolTable);
            
            parser.text = parser.Preprocess(_text);

            if(parser.isMalformed)
                return null;

            // After Preprocess the text holds only digits, points, operators and single letters,
            // which Get turns into the tree.
            return Get(parser.text, parser.root);
        }

        /// <summary>
        /// Same as Parse(string) but with caller-chosen input names; P and T are declared only if
        /// they are listed.
        /// </summary>
        public static Token Parse(string _text, params string[] tokenNames)
        {
            parser.isMalformed = false;
            parserSymbolTable = new Dictionary<string, Token>();

            // Names are upper-cased to match the upper-cased formula text; two names that are
            // equal after upper-casing make Dictionary.Add throw.
            foreach(var text in tokenNames)
                parserSymbolTable.Add(text.ToUpper(), null); //Keep keys as upper case for simplision

            parser.root = new SymbolToken(parserSymbolTable);

            parser.text = parser.Preprocess(_text);

            if(parser.isMalformed)
                return null;

            return Get(parser.text, parser.root);
        }
        #endregion

        /// <summary>
        /// The order matters: groups are removed before die rolls, so a bracketed die count never
        /// contains a group. Both replacements run on upper-cased text because their patterns look
        /// for an upper-case D and the table keys are upper case.
        /// </summary>
        private string Preprocess(string text)
        {
            text = StripAllWhiteSpace(text);
            text = UpcaseAllLetters(text);
            text = ReplaceExpressionsWithinParentheses(text);
            text = ReplaceDieRolls(text);

            return text;
        }

        /// <summary>
        /// Only the space character is removed; tabs and newlines stay in the text.
        /// </summary>
        private string StripAllWhiteSpace(string text)
        {
            return text.Replace(" ", "");
        }

        private string UpcaseAllLetters(string text)
        {
            return text.ToUpper();
        }

        /// <summary>
        /// Repeatedly replaces the innermost group with a new variable bound to its parsed
        /// contents. For "(2+3*(P+4))/P", "(P+4)" becomes A, then "(2+3*A)" becomes B, leaving
        /// "B/P".
        /// </summary>
        private string ReplaceExpressionsWithinParentheses(string text)
        {
            //I am counting on there being at least one variable that hasn't been declared.
            while(text.Contains("(") && text.Contains(")"))
            {
                // Matches a "(" followed by no other "(" up to the first ")", which is an
                // innermost group. A lone "(" or ")" ends the loop unreplaced, and Get later
                // rejects it.
                var parenthesesPattern = @"\(([^\(]*?)\)";
                var parenthesesMatch = Regex.Match(text, parenthesesPattern);
                if(!parenthesesMatch.Success)
                {
                    isMalformed = true;
                    DLogger.Error(526, "Couldn't parse formula " + text + ": unmatched parentheses", ErrorSeverity.Error, tags: ProcessTag.Defiance);
                    return "";
                }

                // The group's contents are fully preprocessed on their own, so dice inside a group
                // also become variables; an empty "()" yields null here.
                var parenthesisExpression = Get(Preprocess(parenthesesMatch.Groups[1].Value), root);

                if(parenthesisExpression == null)
                {
                    isMalformed = true;
                    DLogger.Error(527, "Couldn't parse formula " + text + ": expression within parenthesis invalid", ErrorSeverity.Error, tags: ProcessTag.Defiance);
                    return "";
                }

                var variableName = GetNextVariable();
                parserSymbolTable.Add(variableName, parenthesisExpression);
                // string.Replace swaps every identical copy of the group, so "(P+1)*(P+1)" becomes
                // "A*A" with one binding. "(P+1)(P-1)" becomes "AB", which Get reads as implicit
                // multiplication.
                text = text.Replace(parenthesesMatch.Value, variableName);
            }

            return text;
        }

        /// <summary>
        /// Replaces each die roll with a variable bound to a DieNode. "[P/2]D8" becomes a DieNode
        /// with count P/2 and max 8, and a bare "D8" gets a count of 1. Any remaining D that fits
        /// neither form makes the whole formula malformed.
        /// </summary>
        private string ReplaceDieRolls(string text)
        {
            while(text.Contains("D"))
            {
                //Start by looking for [p]d3
                var diePattern = @"\[([^\[\]]*)\]D([0-9]+)";
                // Tried before the bare form, which in "[2P]D8" would replace only "D8" and leave
                // "[2P]" behind.
                var dieMatch = Regex.Match(text, diePattern);

                //Set the variables so it works in default mode
                var numberOfDice = dieMatch.Groups[1].Value;
                var diceMax = dieMatch.Groups[2].Value;
                var matchValue = dieMatch.Value;                

                //If that's not found, look by d3
                if(!dieMatch.Success)
                {
                    // Matches the first D followed by digits; a D with no digits after it, as in
                    // "2D", fails both patterns.
                    var pattern2 = @"D([0-9]+)";
                    var match2 = Regex.Match(text, pattern2);

                    //If this is found, set it so it works.
                    if(match2.Success)
                    {
                        numberOfDice = "1";
                        diceMax = match2.Groups[1].Value;
                        matchValue = match2.Value;
                    }
                    else
                    {
                        isMalformed = true;
                        DLogger.Error(528, "Couldn't parse formula " + text + ": couldn't parse die roll", ErrorSeverity.Error, tags: ProcessTag.Defiance);
                        return "";
                    }
                }

                // The count is itself a full formula, so "[P/2]" yields a Divide token that is
                // evaluated at each roll.
                var numberOfDiceToken = Get(Preprocess(numberOfDice), root);
                if(numberOfDiceToken == null)
                {
                    isMalformed = true;
                    DLogger.Error(529, "Couldn't parse formula " + text + ": expression for die count is invalid", ErrorSeverity.Error, tags: ProcessTag.Defiance);
                    return "";
                }

                // The pattern guarantees digits, so this fails only when the number exceeds the
                // int range, as in "D99999999999".
                if(!int.TryParse(diceMax, out var max))
                {
                    isMalformed = true;
                    DLogger.Error(530, "Couldn't parse formula " + text + ": invalid max die number", ErrorSeverity.Error, tags: ProcessTag.Defiance);
                    return "";
                }

                var dieRoll = new DieNode(numberOfDiceToken, max);

                var variableName = GetNextVariable();
                parserSymbolTable.Add(variableName, dieRoll);
                // Every identical roll text maps to the same variable, so "D6+D6" becomes "A+A";
                // each occurrence still evaluates the DieNode separately.
                text = text.Replace(matchValue, variableName);

            }
            return text;
        }

        /// <summary>
        /// Returns the first letter from the list that is not yet a table key, so names go A, B, C
        /// and onward, skipping declared names. D is left out so that a generated name is never
        /// read as a die, and P and T are left out as the default inputs. After all 23 letters are
        /// used, it logs an error and returns an empty name.
        /// </summary>
        private string GetNextVariable()
        {
            //Skip d
            var letters = "abcefghijklmnoqrsuvwxyz".ToUpper();
            for(int i = 0; i < letters.Length; i++)
            {
                if(!parserSymbolTable.ContainsKey(letters[i].ToString()))
                    return letters[i].ToString();
            }

            DLogger.Error(101, "Formula too complicated, ran out of variables", tags: ProcessTag.Defiance);
            return "";
        }

        /// <summary>
        /// Parses a preprocessed string into a tree, or returns null when no rule fits. The
        /// operator Matches methods call this same function on each side, and that is how validity
        /// is checked. Operators are tried from loosest to tightest binding (+, -, *, /, %, ^), so
        /// the first operator that splits the string into two parsable halves becomes the node. For
        /// "3+2*P", Plus splits at "+" and "2*P" becomes its Multiply child. A single known letter
        /// is returned as a Variable before any operator is tried.
        /// </summary>
        public static Token Get(string source, Token token, int depth = 0)
        {
            //Recursion safeguard  
            depth++;
            // Matches calls pass their depth along, so a parse that keeps nesting stops at 101
            // levels and returns null.
            if(depth > 100)
            {
                DLogger.Error(531, "Max recursion reached in formula parser for " + source, ErrorSeverity.Error, tags: ProcessTag.Defiance);
                return null;
            }

            //If there are parentheses here that's really bad.
            if(source.Contains("(") || source.Contains(")"))
            {
                DLogger.Error(102, "Parentheses need to be pre-emptively removed before parsing.", tags: ProcessTag.Defiance);
                return null;
            }

            //Searching for single letter variables
            if(Variable.Matches(source, depth))
                return new Variable(source, token);

            //If there are dice here that's really bad.
            if(source.Contains("D"))
            {
                DLogger.Error(103, "Dice rolls need to be pre-emptively removed before parsing.", tags: ProcessTag.Defiance);
                return null;
            }

            //Base case: no more symbols, can just be happily returned.
            if(source == "")
                return null;

            //Checking for addition
            if(Plus.Matches(source, depth))
                return new Plus(source, token);

            //Checking for subtraction
            if(Minus.Matches(source, depth))
                return new Minus(source, token);

            //Checking for multiplication
            if(Multiply.Matches(source, depth))
                return new Multiply(source, token);

            //Checking for division
            if(Divide.Matches(source, depth))
                return new Divide(source, token);

            //Modulo checking
            if(Modulo.Matches(source, depth))
                return new Modulo(source, token);

            //Checking for power
            if(Power.Matches(source, depth))
                return new Power(source, token);

            //Checking for negative numbers
            if(NegativeSign.Matches(source, depth))
                return new NegativeSign(source, token);

            //If it's a number return it
            if (Number.Matches(source, depth))
                return new Number(source, token);

            //If all the special cases don't apply, try to check for a number
            //implicitly multiplied by a variable (i.e. 2p).
            if(ImplicitMultiplication.Matches(source, depth))
                return new ImplicitMultiplication(source, token);


            //Otherwise there was a parsing error
            return null;
        }

        /// <summary>
        /// Self-check that parses fixed formulas and logs whether each result matches, using P = 2
        /// and T = 10. Plain formulas must equal the expected float exactly. Die formulas are
        /// evaluated 100 times, and each result must fall within a low/high range.
        /// </summary>
        public static void Samples()
        {
            var x = 2f;
            var y = 10f;

            // Expected values are computed in float arithmetic; for example, "3p + 2p" with P = 2
            // expects 3*2 + 2*2 = 10.
            var expectedResults = new List<(string formula, float result)> {
                ("4", 4f),
                ("4.2", 4.2f),
                ("p", x),
                ("4 * p", 4 * x),
                ("4 / p", 4 / x),
                ("2*p + 3", 2 * x + 3),
                ("3+2 * p", 3 + 2 * x),
                ("3-p", 3-x),
                ("3-p*2 + 4", 3 - x * 2 + 4),
                ("3*p + 2 * p", 3 * x + 2 * x),
                ("3p + 2p", 3 * x + 2 * x),
                ("-1.5p",-1.5f * x),
                ("-p", -x),
                ("2p + -p", 2 * x + -x),
                ("3*p + 4/p", 3 * x + 4 / x),
                ("(3*p) + (4/p)", (3 * x) + (4 / x)),
                ("3*(p + 4)/p", 3 * (x + 4)/x),
                ("(2 + 3*(p + 4))/p", (2 + 3 * (x + 4))/x),
                ("(p+1)(p-1)", (x+1) * (x-1)),
                ("(p+1)(p-1)(p+2)", (x+1) * (x-1) * (x+2)),
                ("(p+1)(p-1)(p+2)/1.5", (x+1) * (x-1) * (x+2)/1.5f),
                ("p % 2", x%2),
                ("p % 3", x%3),
                ("7 % 2", 7%2),
                ("(15 % 20) / 3 + 2", (15%20)/3 + 2),
                ("(20 % 20) / 3 + 2", (20%20)/3 + 2),
                ("(35 % 20) / 3 + 2", (35%20)/3 + 2),
                ("2 ^ 2", Mathf.Pow(2,2)),
                ("2 ^ 4", Mathf.Pow(2, 4)),
                ("3 + (3 ^ 2)", 3 + Mathf.Pow(3,2)),
                ("t", y),
                ("3t + p", 3 * y + x),
                ("p + 3t", x + 3 * y),
            };

            // Each range runs from count times 1 to count times the die size; "[p/2]d8" with P = 2
            // rolls one d8, so the range is 1 to 8.
            var dieExpectedResults = new List<(string formula, float low, float high)> {
                ("d8", 1f, 8f),
                ("[1]d8", 1f, 8f),
                ("[p/2]d8", x/2, 8 * x/2),
                ("p*p + [2p]d8", x*x + 2 * x, x*x + 2 * x * 8),
                ("p*p + 3[p]d8", x*x + 3 * x, x*x + 3 * x * 8),
                ("(p+1)(p-1) + 3p[p]d3", (x + 1) * (x - 1) + 3 * x * x, (x + 1) * (x - 1) + 3 * x * x * 3),
                ("(2 + [p]d3) / 2", (2 + x)/2, (2 + 3 * x)/2)
            };

            //Completes all parsing ahead of time
            var parsedExpected = new List<(Token token, string formula, float result)>();
            foreach(var expected in expectedResults)
                parsedExpected.Add((Parse(expected.formula), expected.formula, expected.result));

            // All formulas are parsed before any is evaluated, so each tree must resolve its
            // variables through its own root table, because by then parserSymbolTable holds only
            // the last formula's names.
            foreach(var parsed in parsedExpected)
            {
                var token = parsed.token;
                // A null token means Parse already logged an error; the formula is reported and
                // skipped.
                if(token == null)
                {
                    DLogger.Log(parsed.formula + ": Couldn't be parsed.");
                    continue;
                }
                var result = token.Evaluate(x, y);
                // Exact comparison: any rounding difference from a different order of operations
                // counts as a failure.
                if(result != parsed.result)
                {
                    DLogger.Log(string.Format("{0} failed. Returned {1} instead of {2}.", parsed.formula, result, parsed.result));
                    continue;
                }
                DLogger.Log(string.Format("{0} = {1}. Succeeded.", parsed.formula, parsed.result));

            }

            //Test the die roller

            var trials = 100;
            var parsedActual = new List<(Token token, string formula, float low, float high)>();
            foreach(var expected in dieExpectedResults)
                parsedActual.Add((Parse(expected.formula), expected.formula, expected.low, expected.high));

            foreach(var parsed in parsedActual)
            {
                var token = parsed.token;
                if(token == null)
                {
                    DLogger.Log(parsed.formula + ": Couldn't be parsed.");
                    continue;
                }

                bool success = true;
                for(int i = 0; i < trials; i++)
                {
                    // Regular mode, so every trial rolls again.
                    var result = token.Evaluate(x, y);
                    // The first out-of-range roll stops the trials for that formula.
                    if(!result.Between(parsed.low, parsed.high))
                    {
                        DLogger.Log(string.Format("{0}: failed. Returned {1} which was outside of [{2},{3}].", parsed.formula, result, parsed.low, parsed.high));
                        success = false;
                        break;
                    }
                }
                if(success)
                    DLogger.Log(string.Format("{0} Succeeded {1} trials.", parsed.formula, trials));

            }
        }   

        /// <summary>
        /// Base of every tree node. Each node keeps its source text and the SymbolToken root, and
        /// Variable nodes find their formula's table through that root.
        /// </summary>
        [Serializable]
        [SaveById]
        public abstract class Token
        {
            /// <summary>
            /// The slice of formula text this node was built from; NegativeSign and
            /// ImplicitMultiplication read it again at each evaluation.
            /// </summary>
            protected string source;
            public Token root;

            /// <summary>
            /// values maps upper-case input names to numbers; the mode is passed unchanged to every
            /// child.
            /// </summary>
            public abstract float Evaluate(Mode mode, Dictionary<string, float> values);

            /// <summary>
            /// Fills P with x and T with y. A formula declared with other names finds no value for
            /// them here; pass those names through EvaluateSafely.
            /// </summary>
            public float Evaluate(float x, float y, Mode mode = Mode.Regular)
            {
                var dictionary = new Dictionary<string, float>();
                dictionary.Add("P", x);
                dictionary.Add("T", y);
                return Evaluate(mode, dictionary);
            }

            /// <summary>
            /// Every die counts as its lowest face, and the rest of the formula is computed as
            /// usual, so "10-D6" gives 9 here.
            /// </summary>
            public float EvaluateMin(float x, float y)
            {
                return Evaluate(x, y, Mode.Min);
            }

            /// <summary>
            /// Every die counts as its highest face, so "10-D6" gives 4 here.
            /// </summary>
            public float EvaluateMax(float x, float y)
            {
                return Evaluate(x, y, Mode.Max);
            }

            /// <summary>
            /// Copies values with upper-cased keys, because table keys and formula letters are
            /// upper case; keys that collide after upper-casing make Dictionary.Add throw.
            /// </summary>
            public float EvaluateSafely(Mode mode, Dictionary<string, float> values)
            {
                var upcasedDictionary = new Dictionary<string, float>();
                foreach(var element in values)
                    upcasedDictionary.Add(element.Key.ToUpper(), element.Value);
                
                return Evaluate(mode, upcasedDictionary);
            }

            /// <summary>
            /// Takes P and then T from the array; a missing value is 0, and extra values are
            /// ignored.
            /// </summary>
            public float Evaluate(Mode mode, params float[] values)
            {
                var x = values.Length > 0 ? values[0] : 0f;
                var y = values.Length > 1 ? values[1] : 0f;
                return Evaluate(x, y, mode);
            }

            /// <summary>
            /// Resolved through the root chain; a node built with a null root, as during Matches
            /// checks, sees an empty table.
            /// </summary>
            public virtual Dictionary<string, Token> symbolTable => root?.symbolTable ?? new Dictionary<string, Token>();

            public Token(){}
            public Token(string source, Token root)
            {
                this.source = source;
                this.root = root;
            }
        }

        /// <summary>
        /// Tree root that only carries the formula's symbol table; every other node reaches the
        /// table through it.
        /// </summary>
        public class SymbolToken : Token
        {
            public Dictionary<string, Token> rootSymbolTable;

            public SymbolToken(Dictionary<string, Token> rootSymbolTable)
            {
                this.rootSymbolTable = rootSymbolTable;
            }

            /// <summary>
            /// Ends the root chain by returning the stored table.
            /// </summary>
            public override Dictionary<string, Token> symbolTable => rootSymbolTable;

            /// <summary>
            /// Never a real operand, so evaluating it logs an error and yields 0.
            /// </summary>
            public override float Evaluate(Mode mode, Dictionary<string, float> values)
            {
                DLogger.Error(532, "Evaluation of the SymbolToken is undefined. It's goal is simply to store the symbol table for all the tokens in it's chain.", ErrorSeverity.Error, tags: ProcessTag.Defiance);
                return 0f;
            }
        }

        public class Number : Token
        {
            /// <summary>
            /// Digits with an optional point and more digits: "4", "4.2" and "4." match, while ".5"
            /// and "-4" do not; a leading minus is handled by NegativeSign.
            /// </summary>
            private static readonly string pattern = "^[0-9]+[.]?[0-9]*$";

            public Number(string source, Token root) : base(source, root)
            {}

            public static bool Matches(string source, int depth)
            {
                return Regex.Match(source, pattern).Success;
            }

            public override float Evaluate(Mode mode, Dictionary<string, float> values)
            {
                // The text is parsed again on every evaluation rather than stored as a float.
                if(!utility.TryParseFloatSafely(source, out var result))
                {
                    DLogger.Error(533, "Couldn't parse number " + source + ": invalid float", tags: ProcessTag.Defiance);
                    return 1f; //Return 1 as a safe possible value
                }

                return result;
            }
        }

        public class Variable : Token
        {
            public Variable(string source, Token root) : base(source, root)
            {}

            public static bool Matches(string source, int depth)
            {
                // Matches only a single character that is a key of the current parse's table; an
                // unknown letter such as X, when only P and T are declared, makes Get return null.
                return source.Length == 1 && parserSymbolTable.ContainsKey(source);
            }

            public override float Evaluate(Mode mode, Dictionary<string, float> values)
            {
                // A null entry is an input read from values. Otherwise the entry is a replaced
                // group or die roll and is evaluated in turn: for "(P+1)(P-1)" with P = 2, A gives
                // 3 and B gives 1.
                if(symbolTable[source] == null)
                    return values[source];
                else
                    return symbolTable[source].Evaluate(mode, values);
            }
        }

        /// <summary>
        /// A number followed by declared letters, read as their product, such as "3P", "1.5P" or
        /// "AB".
        /// </summary>
        public class ImplicitMultiplication : Token
        {
            public ImplicitMultiplication(string source, Token root) : base(source, root){}

            public static string GetPattern(Dictionary<string, Token> table)
            {
                var variables = string.Join("", table.Keys.ToList());
                // Both parts are optional, and the characters of every table key go into one
                // character class; with keys P, T and A the pattern is
                // ^([0-9]+[.]?[0-9]*)?([PTA]*)$.
                return @"^([0-9]+[.]?[0-9]*)?([" + variables + @"]*)$";
            }

            public static bool Matches(string source, int depth)
            {
                return Regex.Match(source, GetPattern(parserSymbolTable)).Success;
            }

            public override float Evaluate(Mode mode, Dictionary<string, float> values)
            {
                // Uses the tree's own table rather than parserSymbolTable, so it still matches
                // after later parses. "3P" with P = 2 splits into 3 and P and returns 6.
                var match = Regex.Match(source, GetPattern(symbolTable));
                var numberPortion = match.Groups[1].Value;
                var variablePortion = match.Groups[2].Value;

                //Assume value of 1 unless otherwise stated
                var number = 1f;
                // An empty number part leaves the factor at 1, so "PT" is just P times T.
                if(numberPortion != "")
                    number = new Number(numberPortion, root).Evaluate(mode, values);

                //Assume value of 1 unless otherwise stated
                var variables = 1f;
                // A letter run that is itself a key of values is looked up whole; otherwise each
                // letter is a separate Variable, and the results are multiplied.
                if(values.ContainsKey(variablePortion))
                    variables *= new Variable(variablePortion, root).Evaluate(mode, values);
                else
                    foreach(var c in variablePortion)
                        variables *= new Variable(c.ToString(), root).Evaluate(mode, values);

                return number * variables;
            }
        }

        /// <summary>
        /// A leading minus applied to the rest of the text, as in "-P" or "-1.5P". It is tried
        /// after every binary operator, so "2-P" is a Minus, and only a minus with nothing valid to
        /// its left lands here.
        /// </summary>
        public class NegativeSign : Token
        {
            public NegativeSign(string source, Token root) : base(source, root)
            {}

            public static bool Matches(string source, int depth)
            {
                // source is never empty here, because Get returns null for "" before this check.
                if(source.First() != '-')
                    return false;

                // The check parses the remainder without a root, so the resulting tree only tests
                // validity.
                return Get(source.Substring(1), null, depth) != null;
            }

            public override float Evaluate(Mode mode, Dictionary<string, float> values)
            {
                // The operand is not stored at construction; it is parsed again from source at
                // every evaluation.
                var moreSource = source.Substring(1);
                var previousTable = parserSymbolTable;
                // The static Matches methods read parserSymbolTable, so it is swapped to this
                // tree's table for the re-parse and then restored. Without the swap, letters bound
                // by this formula could be unknown or bound to another formula's subtree.
                parserSymbolTable = symbolTable;
                var operand = Get(moreSource, root);
                parserSymbolTable = previousTable;
                // "-1.5P" with P = 2 gives -1 * 3 = -3.
                return -1 * operand.Evaluate(mode, values);
            }
        }

        /// <summary>
        /// A roll of numOfDice dice with faces 1 to diceMax; the count is a subtree evaluated each
        /// time, so it can depend on P or T.
        /// </summary>
        public class DieNode : Token
        {
            public Token numOfDice;
            public int diceMax;

            public DieNode(Token numOfDice, int diceMax)
            {
                this.numOfDice = numOfDice;
                this.diceMax = diceMax;
            }

            public override float Evaluate(Mode mode, Dictionary<string, float> values)
            {
                // The count is evaluated in the same mode; for example, [P/2] with P = 2 gives 1
                // die.
                var num = numOfDice.Evaluate(mode, values);
                //If negative or zero dice are rolled, just return 0
                if(num < 1f)
                    return 0f;

                //Special modes, if defined, always return the lowest or highest.
                if(mode == Mode.Min)
                    return num * 1f;
                
                // The maximum is count times diceMax; for example, [2P]D8 with P = 2 gives 4 * 8 =
                // 32.
                if(mode == Mode.Max)
                    return num * diceMax;
                    

                // Regular mode passes the count, which may be fractional, and the face range to
                // utility.RollBunchOfDice.
                return utility.RollBunchOfDice(num, 1f, diceMax);
            }
        }

        /// <summary>
        /// Binary node whose text is split at one occurrence of its symbol into left and right
        /// subtrees; subclasses supply only the symbol and the arithmetic.
        /// </summary>
        public abstract class OperatorNode : Token
        {
            protected Token left;
            protected Token right;

            public OperatorNode(string source, Token root, char symbol) : base(source, root)
            {
                // The split is chosen here the same way Matches chose it, and the children are
                // built with this formula's root.
                var index = SplitIndex(source, symbol, 0);
                left = Get(source.Substring(0, index), root);
                right = Get(source.Substring(index + 1), root);
            }

            /// <summary>
            /// For "^" the split is at the first occurrence, making powers right-associative:
            /// "2^3^2" is 2^9. For the other symbols it is the rightmost occurrence with two
            /// parsable sides, making them left-associative: "5-3-2" is (5-3)-2 = 0. The fallback
            /// to the first occurrence is always one that already failed, so MatchesOperator
            /// rejects it.
            /// </summary>
            private static int SplitIndex(string text, char symbol, int depth)
            {
                if(symbol == '^')
                    return text.IndexOf(symbol);

                // Walks the occurrences from right to left; the i > 0 test ends the walk at the
                // first character instead of calling LastIndexOf with -1.
                for(int i = text.LastIndexOf(symbol); i >= 0; i = i > 0 ? text.LastIndexOf(symbol, i - 1) : -1)
                {
                    // Skipping splits whose sides do not parse lets a minus act as a sign. In
                    // "3--2", the last "-" leaves "3-" on the left, so the split moves to index 1,
                    // giving 3 - (-2) = 5.
                    if(Get(text.Substring(0, i), null, depth) != null && Get(text.Substring(i + 1), null, depth) != null)
                        return i;
                }
                return text.IndexOf(symbol);
            }

            /// <summary>
            /// True only when the symbol occurs and both sides of the chosen split parse, so "-P"
            /// is not a Minus, because its left side is empty.
            /// </summary>
            public static bool MatchesOperator(string text, char symbol, int depth)
            {
                if(text.Contains(symbol))
                {
                    var index = SplitIndex(text, symbol, depth);
                    var left = Get(text.Substring(0, index), null, depth);
                    var right = Get(text.Substring(index + 1), null, depth);
                    return left != null && right != null;
                }
                return false;
            }

            public abstract float EvaluateInternal(Mode mode, Dictionary<string, float> values);

            public override float Evaluate(Mode mode, Dictionary<string, float> values)
            {
                return EvaluateInternal(mode, values);
            }
        }

        public class Minus : OperatorNode
        {
            private const char symbol = '-';

            public Minus(string source, Token root) : base(source, root, symbol)
            {}

            public static bool Matches(string text, int depth)
            {
                return MatchesOperator(text, '-', depth);
            }

            public override float EvaluateInternal(Mode mode, Dictionary<string, float> values)
            {
                return left.Evaluate(mode, values) - right.Evaluate(mode, values);
            }
        }

        /// <summary>
        /// Tried before Minus in Get, so "5-3+2" becomes (5-3) + 2 and "5+3-2" becomes 5 + (3-2);
        /// both equal the left-to-right result.
        /// </summary>
        public class Plus : OperatorNode
        {
            private const char symbol = '+';
            public Plus(string source, Token root) : base(source, root, symbol)
            {}

            public static bool Matches(string text, int depth)
            {
                return MatchesOperator(text, '+', depth);
            }

            public override float EvaluateInternal(Mode mode, Dictionary<string, float> values)
            {
                return left.Evaluate(mode, values) + right.Evaluate(mode, values);
            }
        }

        /// <summary>
        /// Tried before Divide in Get, so "8/2*2" splits at "*" into (8/2) * 2 = 8.
        /// </summary>
        public class Multiply : OperatorNode
        {
            private const char symbol = '*';

            public Multiply(string source, Token root) : base(source, root, symbol)
            {}

            public static bool Matches(string text, int depth)
            {
                return MatchesOperator(text, '*', depth);
            }

            public override float EvaluateInternal(Mode mode, Dictionary<string, float> values)
            {
                return left.Evaluate(mode, values) * right.Evaluate(mode, values);
            }
        }

        public class Divide : OperatorNode
        {
            const char symbol = '/';

            public Divide(string source, Token root) : base(source, root, symbol)
            {}

            public static bool Matches(string text, int depth)
            {
                return MatchesOperator(text, '/', depth);
            }

            public override float EvaluateInternal(Mode mode, Dictionary<string, float> values)
            {
                // Float division, so dividing by zero gives infinity or NaN rather than an
                // exception.
                return left.Evaluate(mode, values) / right.Evaluate(mode, values);
            }
        }

        public class Power : OperatorNode
        {
            private const char symbol = '^';

            public Power(string source, Token root) : base(source, root, symbol)
            {}

            public static bool Matches(string text, int depth)
            {
                return MatchesOperator(text, '^', depth);
            }

            public override float EvaluateInternal(Mode mode, Dictionary<string, float> values)
            {
                return Mathf.Pow(left.Evaluate(mode, values), right.Evaluate(mode, values));
            }
        }

        public class Modulo : OperatorNode
        {
            private const char symbol = '%';

            public Modulo(string source, Token root) : base(source, root, symbol)
            {}

            public static bool Matches(string text, int depth)
            {
                return MatchesOperator(text, '%', depth);
            }

            public override float EvaluateInternal(Mode mode, Dictionary<string, float> values)
            {
                // The float remainder takes the sign of the left operand: -7 % 2 is -1, and "35 %
                // 20" gives 15.
                return left.Evaluate(mode, values) % right.Evaluate(mode, values);
            }
        }

        /// <summary>
        /// Regular rolls the dice; Min and Max change only what DieNode returns, and every other
        /// node passes the mode on unchanged.
        /// </summary>
        public enum Mode{Regular, Min, Max}
    }
}
