/*
 * Describes one English verb for generated text: a base form, functions that build each inflection
 * from it, and optional prepositions, adverbs and requirement predicates. The default inflections
 * are regular and append "ed", "s" or "ing" to whatever text is passed in. Each static factory
 * returns a list of synonyms for one action and overrides only the forms the default rule would
 * get wrong. GetAll gathers some factories as delegates, so a caller can choose an action group
 * first and then a synonym from it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


namespace Defiance.TextGen {
    public class Verb {

        /// <summary>
        /// The base form, which may be a phrase such as "run away". "verb" is only the initial
        /// value, and every factory replaces it.
        /// </summary>
        public string foundation = "verb";
        /// <summary>
        /// Regular past tense: "attack" becomes "attacked". Factories swap in fixed strings for
        /// irregular forms such as "struck".
        /// </summary>
        public Func<string, string> past = verb => $"{verb}ed";
        /// <summary>
        /// Third-person present: "attack" becomes "attacks".
        /// </summary>
        public Func<string, string> present = verb => $"{verb}s";
        /// <summary>
        /// Returns the base form unchanged; no auxiliary word is added.
        /// </summary>
        public Func<string, string> future = verb => $"{verb}";
        /// <summary>
        /// Returns its argument as-is, and no factory here overrides it.
        /// </summary>
        public Func<string, string> perfect = verb => verb;
        /// <summary>
        /// Gerund form: "attack" becomes "attacking". Verbs ending in e get fixed overrides such as
        /// "escaping".
        /// </summary>
        public Func<string, string> continuous = verb => $"{verb}ing";
        public List<string> prepositions = new List<string>();
        public List<string> adverbs = new List<string>();
        /// <summary>
        /// Predicates over two object lists; every factory here leaves this list empty.
        /// </summary>
        public List<Func<List<object>, List<object>, bool>> requirements = new List<Func<List<object>, List<object>, bool>>();

        public enum Tense {
            Past,
            Present,
            Future
        }

        public enum Type {
            Perfect,
            Present,
            Future
        }

        /// <summary>
        /// "attack" keeps all the regular forms: attacked, attacks, attacking.
        /// </summary>
        public static List<Verb> Attack() {
            var list = new List<Verb>();

            var attack = new Verb();
            attack.foundation = "attack";
            attack.adverbs = new List<string>(){
                "brutally"
            };

            var strike = new Verb();
            strike.foundation = "strike";
            // The default rule would give "striked", so the past tense is fixed.
            strike.past = verb => "struck";
            strike.continuous = verb => "striking";
            strike.adverbs = new List<string>(){
                "brazenly",
                "brutishly"
            };

            // The past tense stays "hit", while the present falls back to the regular "hits".
            var hit = new Verb();
            hit.foundation = "hit";
            hit.past = verb => "hit";
            hit.continuous = verb => "hitting";
            hit.adverbs = new List<string>(){
                "brazenly",
                "quickly",
                "harshly",
                "brutally"
            };

            list.Add(attack);
            list.Add(strike);
            list.Add(hit);

            return list;
        }

        /// <summary>
        /// Synonyms for escaping. The first two override forms the default rule would misspell or
        /// misplace in a phrase.
        /// </summary>
        public static List<Verb> Escape() {
            var list = new List<Verb>();

            var escape = new Verb();
            escape.foundation = "escape";
            // The default rule would append "ed" to "escape", so the past and gerund are fixed
            // strings.
            escape.past = verb => "escaped";

            escape.continuous = verb => "escaping";

            escape.adverbs = new List<string>(){
                "quickly"
            };

            // Base form is the phrase "run away"; its objects attach with "from".
            var flee = new Verb();
            flee.foundation = "run away";
            flee.past = verb => "ran away";
            flee.present = verb => "runs away";
            flee.prepositions = new List<string>(){
                "from"
            };
            flee.adverbs = new List<string>(){
                "quickly",
                "speedily"
            };

            // Base form is "flee". The past is fixed as "fled", and the present and gerund stay
            // regular: "flees" and "fleeing".
            var runaway = new Verb();
            runaway.foundation = "flee";
            runaway.past = verb => "fled";
            runaway.adverbs = new List<string>(){
                "quickly",
                "speedily",
                "hastily"
            };

            list.Add(escape);
            list.Add(flee);
            list.Add(runaway);

            return list;
        }

        /// <summary>
        /// Synonyms for flattering, all with the adverb "shamelessly".
        /// </summary>
        public static List<Verb> Flatter() {
            var list = new List<Verb>();

            var flatter = new Verb();
            flatter.foundation = "flatter";
            flatter.adverbs = new List<string>(){
                "shamelessly"
            };

            // Both the present and the gerund return "putting the acid on". Objects attach with
            // "with".
            var putAcid = new Verb();
            putAcid.foundation = "put the acid on";
            putAcid.present = verb => "putting the acid on";
            putAcid.prepositions = new List<string>(){
                "with"
            };

            putAcid.continuous = verb => "putting the acid on";
            putAcid.adverbs = new List<string>(){
                "shamelessly"
            };

            // All forms are regular: "sweet-talked", "sweet-talks", "sweet-talking".
            var sweetTalk = new Verb();
            sweetTalk.foundation = "sweet-talk";
            sweetTalk.adverbs = new List<string>(){
                "shamelessly"
            };
            
            list.Add(flatter);
            list.Add(putAcid);
            list.Add(sweetTalk);

            return list;
        }

        /// <summary>
        /// Synonyms for flirting; the base verb takes "with" and the phrase takes "at".
        /// </summary>
        public static List<Verb> Flirt() {
            var list = new List<Verb>();

            var flirt = new Verb();
            flirt.foundation = "flirt";
            flirt.prepositions = new List<string>(){
                "with"
            };
            flirt.adverbs = new List<string>(){
                "shamelessly"
            };

            var makeEyes = new Verb();
            // Phrase verb: the inflection lands on "make", so every form but the base is a fixed
            // string.
            makeEyes.foundation = "make eyes";
            makeEyes.past = verb => "made eyes";
            makeEyes.present = verb => "makes eyes";
            makeEyes.prepositions = new List<string>(){
                "at"
            };
            makeEyes.continuous = verb => "making eyes";
            makeEyes.adverbs = new List<string>(){
                "shamelessly"
            };

            list.Add(flirt);
            list.Add(makeEyes);

            return list;
        }

        /// <summary>
        /// A single synonym whose regular forms are all correct: greeted, greets, greeting.
        /// </summary>
        public static List<Verb> Greet() {
            var list = new List<Verb>();

            var greet = new Verb();
            greet.foundation = "greet";
            greet.adverbs = new List<string>(){
                "kindly",
                "cheerily"
            };
            list.Add(greet);

            return list;
        }

        /// <summary>
        /// All three synonyms take the preposition "to" before the listener.
        /// </summary>
        public static List<Verb> Lie() {
            var list = new List<Verb>();

            var lie = new Verb();
            lie.foundation = "lie";
            lie.prepositions = new List<string>(){
                "to"
            };
            lie.past = verb => "lied";
            lie.continuous = verb => "lying";
            lie.adverbs = new List<string>(){
                "shamelessly"
            };

            var fib = new Verb();
            fib.foundation = "fib";
            fib.prepositions = new List<string>(){
                "to"
            };
            // The consonant is doubled by hand ("fibbed", "fibbing"), which the append rule cannot
            // do.
            fib.past = verb => "fibbed";
            fib.continuous = verb => "fibbing";
            fib.adverbs = new List<string>(){
                "shamelessly"
            };
            
            var color = new Verb();
            // Phrase verb: every form but the base is a fixed string, so the inflection stays on
            // "color".
            color.foundation = "color the truth";
            color.prepositions = new List<string>(){
                "to"
            };
            color.past = verb => "colored the truth";
            color.present = verb => "colors the truth";
            color.continuous = verb => "coloring the truth";
            color.adverbs = new List<string>(){
                "shamelessly"
            };

            list.Add(lie);
            list.Add(fib);
            list.Add(color);

            return list;
        }

        /// <summary>
        /// Synonyms for persuading, all with the adverbs "calmly" and "smoothly".
        /// </summary>
        public static List<Verb> Persuade() {
            var list = new List<Verb>();

            var persuade = new Verb();
            persuade.foundation = "persuade";
            persuade.past = verb => "persuaded";
            persuade.continuous = verb => "persuading";
            persuade.adverbs = new List<string>(){
                "calmly",
                "smoothly"
            };

            var speakReason = new Verb();
            // Phrase verb that takes "to"; the irregular past "spoke" is fixed.
            speakReason.foundation = "speak reason";
            speakReason.past = verb => "spoke reason";
            speakReason.present = verb => "speaks reason";
            speakReason.continuous = verb => "speaking reason";
            speakReason.prepositions = new List<string>(){
                "to"
            };
            speakReason.adverbs = new List<string>(){
                "calmly",
                "smoothly"
            };

            list.Add(persuade);
            list.Add(speakReason);

            return list;
        }

        /// <summary>
        /// Synonyms for realizing; the first has fixed forms to avoid a doubled e.
        /// </summary>
        public static List<Verb> Realize() {
            var list = new List<Verb>();

            var realize = new Verb();
            realize.foundation = "realize";
            realize.past = verb => "realized";
            realize.continuous = verb => "realizing";
            realize.adverbs = new List<string>(){
                "finally"
            };

            var understand = new Verb();
            understand.foundation = "understand";
            // Only the irregular past is fixed; the gerund stays the regular "understanding".
            understand.past = verb => "understood";
            understand.adverbs = new List<string>(){
                "finally",
                "clearly"
            };
            
            list.Add(realize);
            list.Add(understand);

            return list;
        }

        /// <summary>
        /// Synonyms for seeing, with no adverbs or prepositions.
        /// </summary>
        public static List<Verb> See() {
            var list = new List<Verb>();

            var see = new Verb();
            see.foundation = "see";
            see.past = verb => "saw";
            see.continuous = verb => "seeing";

            var notice = new Verb();
            notice.foundation = "notice";
            notice.past = verb => "noticed";
            notice.continuous = verb => "noticing";
            
            list.Add(see);
            list.Add(notice);

            return list;
        }

        /// <summary>
        /// A single synonym with its past and gerund fixed because the base ends in e.
        /// </summary>
        public static List<Verb> Serve() {
            var list = new List<Verb>();

            var serve = new Verb();
            serve.foundation = "serve";
            serve.past = verb => "served";
            serve.continuous = verb => "serving";

            list.Add(serve);

            return list;
        }

        /// <summary>
        /// All three synonyms take "with" before the partner.
        /// </summary>
        public static List<Verb> Sex() {
            var list = new List<Verb>();

            var sex = new Verb();
            sex.foundation = "have sex";
            sex.past = verb => "had sex";
            sex.present = verb => "has sex";
            sex.continuous = verb => "having sex";
            sex.prepositions = new List<string>(){
                "with"
            };

            var sleep = new Verb();
            sleep.foundation = "sleep";
            sleep.past = verb => "slept";
            sleep.prepositions = new List<string>(){
                "with"
            };

            var bed = new Verb();
            bed.foundation = "go to bed";
            bed.past = verb => "went to bed";
            bed.present = verb => "goes to bed";
            bed.continuous = verb => "going to bed";
            bed.prepositions = new List<string>(){
                "with"
            };
            
            list.Add(sex);
            list.Add(sleep);
            list.Add(bed);

            return list;
        }

        /// <summary>
        /// Two synonyms with no prepositions or adverbs.
        /// </summary>
        public static List<Verb> Sleep() {
            var list = new List<Verb>();

            var sleep = new Verb();
            sleep.foundation = "sleep";
            sleep.past = verb => "slept{0}";

            var bed = new Verb();
            bed.foundation = "go to bed";
            bed.past = verb => "went to bed";
            bed.continuous = verb => "going to bed";
            // The present returns the base phrase unchanged, "go to bed".
            bed.present = verb => verb;
            
            list.Add(sleep);
            list.Add(bed);

            return list;
        }

        /// <summary>
        /// A single synonym; only the irregular past "told" is fixed.
        /// </summary>
        public static List<Verb> Tell() {
            var list = new List<Verb>();

            var tell = new Verb();
            tell.foundation = "tell";
            tell.past = verb => "told";
            tell.adverbs = new List<string>(){
                "clearly"
            };
            
            list.Add(tell);

            return list;
        }

        /// <summary>
        /// Holds method-group delegates, not lists. Each call to an entry builds new Verb objects,
        /// so callers may change them freely. Nine groups are listed in this order: Attack, Escape,
        /// Flirt, Lie, Persuade, Realize, Sex, See, Tell.
        /// </summary>
        public static List<Func<List<Verb>>> GetAll() {
            var list = new List<Func<List<Verb>>>();

            list.Add(Attack);
            list.Add(Escape);
            list.Add(Flirt);

            list.Add(Lie);
            list.Add(Persuade);
            list.Add(Realize);
            list.Add(Sex);
            list.Add(See);
            list.Add(Tell);
            
            return list;
        }

    }

}
