/*
 * Runs a small semicolon-separated script against a fixed registry of named objects, namely the
 * game and its player as they stand when the static constructor runs. Each statement is parsed as
 * an assignment if it contains '=' and as a method call if it contains '('. The two checks are
 * independent, so one statement can trigger both. Assignments and calls reach their target through
 * reflection on the registered type, and an assignment to background that matches no registered
 * name sets the HUD background instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage;

public static class ScriptEngine
{
    /// <summary>
    /// Each entry pairs the prefix a script statement must contain with the type to reflect on and
    /// the instance to act on.
    /// </summary>
    public static List<ScriptableObject> objects;

    /// <summary>
    /// Runs once, on first use of the class, so the stored instances are whatever Game.Instance and
    /// its player held at that moment.
    /// </summary>
    static ScriptEngine()
    {
        objects = new List<ScriptableObject>();
        objects.Add(new ScriptableObject("Game.Instance", typeof(Game), Game.Instance));
        objects.Add(new ScriptableObject("Player", typeof(Player), Game.Instance.player));
    }

    public static void ProcessScript(String script)
    {
        if (script == null || script == String.Empty)
        {
            return;
        }

        // A trailing semicolon leaves an empty last token, which contains neither '=' nor '(' and
        // does nothing; "a = 1;b += 2" gives the tokens "a = 1" and "b += 2".
        string[] allScriptTokens = script.Split(';');
        foreach (var eachToken in allScriptTokens)
        {
            ProcessScriptToken(eachToken);
        }
    }

    public static void ProcessScriptToken(string token)
    {
        //Handle Variables
        if (token.Contains("="))
        {
            // The operator defaults to '=' and is replaced when '+=' or '-=' appears; '-=' is
            // checked last, so it wins if both appear.
            string op = "=";
            if (token.Contains("+="))
            {
                op = "+=";
            }

            if (token.Contains("-="))
            {
                op = "-=";
            }

            // The split is made at the first occurrence of the operator: "Game.Instance.fame +=
            // 5000" gives the name "Game.Instance.fame" and the value "5000".
            var token1pos = token.IndexOf(op);
            var parameterName = token.Substring(0, token1pos).Trim();
            var parameterVal = token.Substring(token1pos + op.Length).Trim();
            LoggerEx.Log("Parsing '{0}' '{1}' '{2}'", parameterName, op, parameterVal);

            Assignment(parameterName, op, parameterVal);
        }

        //Handle Methods
        if (token.Contains("("))
        {
            // Only the first '(' and the first ')' are used; "Game.Instance.TestMethod2(robin, 5)"
            // gives the command "Game.Instance.TestMethod2" and the arguments "robin" and "5".
            var token1pos = token.IndexOf("(");
            var token2pos = token.IndexOf(")");
            var command = token.Substring(0, token1pos).Trim();
            var parmsEx = token.Substring(token1pos + 1, token2pos - token1pos - 1);
            var parms = parmsEx.Split(',');
            for (var i = 0; i < parms.Length; i++)
            {
                parms[i] = parms[i].Trim();
            }

            // Empty parentheses still give one empty-string argument from Split, so the array is
            // replaced by null to mean no arguments, and parameterless methods never index it.
            if (parmsEx == string.Empty)
            {
                parms = null;
            }

            ExecuteMethod(command, parms);
        }
    }

    /// <summary>
    /// Finds registered objects whose name the command contains, keeps the text after the last dot
    /// as the method name and invokes it on that object's instance. Because command is shortened to
    /// the bare method name after a match, later entries are compared against that shorter text.
    /// </summary>
    static void ExecuteMethod(string command, string[] parms)
    {
        foreach (var eachObject in objects)
        {
            if (command.Contains(eachObject.name))
            {
                command = command.Substring(command.LastIndexOf(".") + 1);

                var method = eachObject.type.GetMethod(command);
                var parmit = 0;
                List<object> parameters = new List<object>();

                foreach (var eachParamter in method.GetParameters())
                {
                    // Arguments are taken left to right and converted to each declared parameter
                    // type, so "5" becomes the int 5 for an int parameter.
                    parameters.Add(Convert.ChangeType(parms[parmit], eachParamter.ParameterType));
                    parmit++;
                }

                method.Invoke(eachObject.instance, parameters.ToArray());
            }
        }
    }

    /// <summary>
    /// Returns after the first registered object whose name the parameter contains, so the
    /// background fallback below runs only when no registered name matches.
    /// </summary>
    public static void Assignment(string parameter, string op, string value)
    {
        foreach (var eachObject in objects)
        {
            if (parameter.Contains(eachObject.name))
            {
                parameter = parameter.Substring(parameter.LastIndexOf(".") + 1);
                // Both a property and a field with the bare member name are looked up, public or
                // not: "Game.Instance.fame" looks up "fame".
                var property = eachObject.type.GetProperty(parameter,
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.Instance);
                var field =
                    eachObject.type.GetField(parameter,
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public |
                        System.Reflection.BindingFlags.Instance);
                if (property == null && field == null)
                {
                    LoggerEx.Log("Scripted parameter NULL: {0}. Aborting.", parameter);
                    return;
                }

                object oldVal = null;

                if (property != null)
                {
                    oldVal = property.GetValue(eachObject.instance, null);
                }

                if (field != null)
                {
                    oldVal = field.GetValue(eachObject.instance);
                }

                LoggerEx.Log("{0} old Value: {1}", parameter, oldVal);
                // newVal starts as a boxed int 0 and is replaced only by the float, string and int
                // branches below.
                object newVal = 0;

                if (oldVal is float || oldVal is Single)
                {
                    if (op == "=")
                    {
                        newVal = Convert.ToSingle(value);
                    }

                    if (op == "+=")
                    {
                        newVal = Convert.ToSingle(oldVal) + Convert.ToSingle(value);
                    }

                    if (op == "-=")
                    {
                        newVal = Convert.ToSingle(oldVal) - Convert.ToSingle(value);
                    }
                }

                if (oldVal is String)
                {
                    if (op == "=")
                    {
                        newVal = value;
                    }

                    // Appending adds the trimmed value with no separator, so a name of "Bob" with
                    // "+= i'm so cool" becomes "Bobi'm so cool".
                    if (op == "+=")
                    {
                        newVal = oldVal.ToString() + value;
                    }
                }

                // Example: an int GOLD of 20 with "-= 5" becomes 20 - 5 = 15.
                if (oldVal is int || oldVal is Int32)
                {
                    if (op == "=")
                    {
                        newVal = Convert.ToInt32(value);
                    }

                    if (op == "+=")
                    {
                        newVal = Convert.ToInt32(oldVal) + Convert.ToInt32(value);
                    }

                    if (op == "-=")
                    {
                        newVal = Convert.ToInt32(oldVal) - Convert.ToInt32(value);
                    }
                }

                // Each member is read back after it is written, so the log shows the value it
                // actually holds.
                if (field != null)
                {
                    field.SetValue(eachObject.instance, newVal);
                    oldVal = field.GetValue(eachObject.instance);
                }

                if (property != null)
                {
                    property.SetValue(eachObject.instance, newVal, null);
                    oldVal = property.GetValue(eachObject.instance, null);
                }

                LoggerEx.Log("{0} new Value: {1}", parameter, oldVal);

                return;
            }
        }

        if (parameter.ToLower() == "background")
        {
            HUDController.Instance.SetBackground(value);
        }
    }

    /// <summary>
    /// Runs each statement form in turn against the live game and player: compound assignments, a
    /// string append, and calls with zero and with two arguments.
    /// </summary>
    public static void UnitTestParser()
    {
        ProcessScript("Game.Instance.fame += 5000;");
        ProcessScript("Game.Instance.GOLD -= 5;");
        ProcessScript("Player.name += i'm so cool;");
        ProcessScript("Game.Instance.TestMethod1();");
        ProcessScript("Game.Instance.TestMethod2(robin, 5);");
    }
}
