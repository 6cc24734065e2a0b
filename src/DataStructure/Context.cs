/*
 * A node in a tree of scopes that steps run in. Each context holds three stores: a slot per
 * ValueFunction type, user variables and named local variables. A lookup that misses here climbs
 * parentContext until it finds the value or passes the root. Writes go to the context they are
 * called on, so a child shadows its parents; only TryUpdateLocalVariable searches upward for the
 * holder.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
    public class Context
    {
        /// <summary>
        /// Values keyed by the ValueFunction type used as their slot, such as the loop index and
        /// loop item.
        /// </summary>
        private ConcurrentDictionary<Type, object> types = new ConcurrentDictionary<Type, object>();
        private ConcurrentDictionary<UserVariable, object> userVariables = new ConcurrentDictionary<UserVariable, object>();
        private ConcurrentDictionary<string, object> localVariables = new ConcurrentDictionary<string, object>();
        /// <summary>
        /// Null for a root; Dispose also sets it to null.
        /// </summary>
        public Context parentContext;
        private string name;
        public bool isDisposed = false;

        public Context(Context context, string name)
        {
            this.parentContext = context;
            this.name = name;
        }

        public Context CreateChildContext(string name)
        {
            return new Context(this, name);
        }

        /// <summary>
        /// A slot found here with the wrong type throws instead of falling back to a parent. A slot
        /// found nowhere gives default(TAsType), which is 0 for an int and null for a reference
        /// type.
        /// </summary>
        public async Task<TAsType> Get<TStoredLocation, TAsType>()
            where TStoredLocation : ValueFunctionBase
        {
            if (types.TryGetValue(typeof(TStoredLocation), out object value))
            {
                if (value is TAsType t)
                {
                    return t;
                }

                throw new Exception(
                    "Value stored at \"" + typeof(TStoredLocation).FullName + "\" could not be parsed as \"" +
                    typeof(TAsType).FullName + "\"").DLog();
            }

            if (parentContext != null)
            {
                return await parentContext.Get<TStoredLocation, TAsType>();
            }

            return default(TAsType);
        }

        public async Task Set<TStoredLocation>(object objectValue)
            where TStoredLocation : ValueFunctionBase
        {
            types[typeof(TStoredLocation)] = objectValue;
        }
        
        /// <summary>
        /// Removes the slot only here, so a parent's value for it becomes visible again.
        /// </summary>
        public async Task Unset<TStoredLocation>()
        {
            types.TryRemove(typeof(TStoredLocation), out var _);
        }

        /// <summary>
        /// Mirrors Get: true when the slot exists in the chain with the right type, false when it
        /// exists nowhere, and a throw on a type mismatch.
        /// </summary>
        public async Task<bool> Has<TStoredLocation, TAsType>()
            where TStoredLocation : ValueFunctionBase
        {
            if (types.TryGetValue(typeof(TStoredLocation), out object value))
            {
                if (value is TAsType t)
                {
                    return true;
                }

                throw new Exception(
                    "Value stored at \"" + typeof(TStoredLocation).FullName + "\" exists, but could not be parsed as \"" +
                    typeof(TAsType).FullName + "\"").DLog();
            }

            if (parentContext != null)
            {
                return await parentContext.Has<TStoredLocation, TAsType>();
            }

            return false;
        }
        
        // User Variables
        
        public async Task<object> GetUserVariable(UserVariable key)
        {
            if (userVariables.TryGetValue(key, out object value))
            {
                return value;
            }

            if (parentContext != null)
            {
                return await parentContext.GetUserVariable(key);
            }

            // Unlike slot lookups, a variable missing from the whole chain throws instead of
            // returning a default.
            throw new Exception($"UserVariable \"{key}\" not found.").DLog();
        }

        public async Task SetUserVariable(UserVariable key, object objectValue)
        {
            userVariables[key] = objectValue;
        }

        // Local Variables

        public async Task<object> GetLocalVariable(string key)
        {
            if (localVariables.TryGetValue(key, out object value))
            {
                return value;
            }

            if (parentContext != null)
            {
                return await parentContext.GetLocalVariable(key);
            }

            throw new Exception($"LocalVariable \"{key}\" not found.").DLog();
        }

        public async Task SetLocalVariable(string key, object objectValue)
        {
            localVariables[key] = objectValue;
        }

        /// <summary>
        /// Updates the nearest context holding the key. A parent that lacks it recurses and throws
        /// itself, so the method either returns true or throws.
        /// </summary>
        public async Task<bool> TryUpdateLocalVariable(string key, object value)
        {
            bool success = false;
            if (localVariables.ContainsKey(key))
            {
                localVariables[key] = value;
                success = true;
            }
            else if (parentContext != null)
            {
                success = await parentContext.TryUpdateLocalVariable(key, value);
            }
            if (success)
            {
                return true;
            }

            throw new Exception($"LocalVariable \"{key}\" not found to overwrite.").DLog();
        }

        /// <summary>
        /// True when otherContext is this context or any ancestor. For a chain root, loop, inner,
        /// inner.IsChildOf(root) is true, while root.IsChildOf(inner) and any call with null are
        /// false.
        /// </summary>
        public bool IsChildOf(Context otherContext)
        {
            Context context = this;

            while (context != otherContext)
            {
                context = context.parentContext;

                if (context == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The list is ordered from this context up to the root.
        /// </summary>
        public List<Context> GetHierarchy()
        {
            var contexts = new List<Context>();
            var context = this;

            while (context != null)
            {
                contexts.Add(context);
                context = context.parentContext;
            }

            return contexts;
        }

        public Context GetTopmostParent()
        {
            if (parentContext == null)
            {
                return this;
            }

            return parentContext.GetTopmostParent();
        }

        /// <summary>
        /// Grafts the whole chain under the given context by giving its current root that parent.
        /// </summary>
        public void SetTopmostParent(Context context)
        {
            var parent = GetTopmostParent();
            parent.parentContext = context;
        }

        /// <summary>
        /// Copies slots and user variables shallowly into new dictionaries, so stored objects are
        /// shared. Local variables are not copied and start empty, and the clone keeps the same
        /// parent and name.
        /// </summary>
        public Context Clone()
        {
            return new Context(parentContext, name)
            {
                types = new ConcurrentDictionary<Type, object>(types),
                userVariables = new ConcurrentDictionary<UserVariable, object>(userVariables),
            };
        }
        
        public void Dispose()
        {
            // TriggerManager receives the context before its fields are cleared.
            TriggerManager.Dispose(this);
            name = null;
            parentContext = null;
            types.Clear();
            userVariables.Clear();
            localVariables.Clear();
            isDisposed = true;
        }
        
        /// <summary>
        /// Builds a path of names from the root down; for example, a child "loop" under a root
        /// "trigger" prints trigger\loop.
        /// </summary>
        public override string ToString()
        {
            if (parentContext == null)
            {
                return name;
            }

            return $"{parentContext}\\{name}";
        }
    }
}
