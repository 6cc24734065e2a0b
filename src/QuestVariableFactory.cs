/*
 * Factories that make the object bound to a named quest variable. Create rebuilds the modification
 * constraints from their text templates, asks the subclass's CreateInternal for an object, and
 * then applies every modification the object does not already satisfy. The subclasses differ only
 * in where the object comes from: a delegate, a chosen sub-factory, a runtime type, a type list,
 * or the current player. Clone(name) gives a copy under a new variable name that shares the
 * template and modification lists.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public abstract class QuestVariableFactory
    {
        public string variableName;
        public List<Constraint> modifications = new List<Constraint>();

        public List<string> modificationTemplates = new List<string>();
        /// <summary>
        /// Returns an empty list when the templates are null, so parsing loops never need a null
        /// check.
        /// </summary>
        public List<string> ModificationTemplates
        {
            get => modificationTemplates ?? new List<string>();
        }

        public object Create(Quest quest)
        {
            ConvertBardStringTemplates();
            // A null result is logged and returned as null without applying modifications.
            object item = CreateInternal(quest);

            if (item == null)
            {
                DLogger.Error(620, "Unable to create '" + variableName + "' for quest.", processTags: ProcessTag.Quests);
                return null;
            }

            QuestContext context = new QuestContext(quest, item);

            foreach (Constraint mod in modifications)
            {
                if (!mod.IsAcceptable(context))
                {
                    // A modification is applied only to an object that fails it; the full list is
                    // passed along with the context.
                    mod.Apply(context, modifications);
                }
            }

            return item;
        }

        protected virtual void ConvertBardStringTemplates()
        {
            // This throws away any modifications added directly to the list; only parsed templates
            // survive each Create.
            modifications = new List<Constraint>();

            foreach (string template in ModificationTemplates)
            {
                Constraint parsedConstraint = ConstraintParser.Parse(template);
                modifications.Add(parsedConstraint);
            }
        }

        public QuestVariableFactory Clone(string name)
        {
            QuestVariableFactory factory = Clone();
            // The copy shares these list instances rather than copying them. The first Create on
            // either factory replaces its own modifications list, but edits to the templates list
            // show up in both.
            factory.modifications = modifications;
            factory.modificationTemplates = modificationTemplates;
            factory.variableName = name;

            return factory;
        }

        protected abstract QuestVariableFactory Clone();

        public abstract object CreateInternal(Quest quest);
    }

    public class QuestVariableFactoryLambda<T> : QuestVariableFactory
    {
        public Func<T> generateMethod;

        public override object CreateInternal(Quest quest)
        {
            if (generateMethod != null)
            {
                return generateMethod();
            }

            // For a value type T this returns a boxed default such as 0, which is not null, so
            // Create does not log it as a failure.
            return default;
        }

        protected override QuestVariableFactory Clone()
        {
            return new QuestVariableFactoryLambda<T>
            {
                generateMethod = generateMethod
            };
        }
    }

    public class QuestVariableFactoryAggregate : QuestVariableFactory
    {
        public List<QuestVariableFactory> factories;

        public override object CreateInternal(Quest quest)
        {
            // The sub-factory chosen here runs its own full Create, including its templates and
            // modifications. This factory's modifications are then applied on top by the outer
            // Create.
            return factories.ChooseOne().Create(quest);
        }

        protected override QuestVariableFactory Clone()
        {
            return new QuestVariableFactoryAggregate
            {
                factories = factories
            };
        }
    }

    public class QuestVariableFactoryGeneric : QuestVariableFactory
    {
        [DesignUnsupported]
        public Type type;

        public override object CreateInternal(Quest quest)
        {
            // Needs a public parameterless constructor on type; otherwise Activator throws.
            return Activator.CreateInstance(type);
        }

        protected override QuestVariableFactory Clone()
        {
            return new QuestVariableFactoryGeneric
            {
                type = type
            };
        }
    }

    public class QuestVariableFactoryGenericListLimited : QuestVariableFactory
    {
        [DesignUnsupported]
        public List<Type> types = new List<Type>();

        public override object CreateInternal(Quest quest)
        {
            // The type used is whatever Take returns from the list.
            Type selectedType = types.Take();

            Debug.Log($"Type created: {selectedType}");

            return Activator.CreateInstance(selectedType);
        }

        protected override QuestVariableFactory Clone()
        {
            return new QuestVariableFactoryGenericListLimited
            {
                types = types
            };
        }
    }

    public class QuestVariableFactoryPlayer : QuestVariableFactory
    {
        public QuestVariableFactoryPlayer()
        {
            variableName = "Player";
        }

        public override object CreateInternal(Quest quest)
        {
            return Game.Instance.player;
        }

        protected override QuestVariableFactory Clone()
        {
            return new QuestVariableFactoryPlayer();
        }
    }
}
