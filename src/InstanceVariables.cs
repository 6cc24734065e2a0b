/*
 * Base for objects with named values that can be read or set asynchronously; subclasses override
 * the methods to support their own keys.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Threading.Tasks;

namespace Archmage
{
  /// <summary>
  /// An abstract class for any object that contains Instance Variables.
  /// </summary>
  public abstract class InstanceVariables
  {
    /// <summary>
    /// Because the method is async, the exception is stored in the returned task and raised when
    /// that task is awaited.
    /// </summary>
    public virtual async Task<object> GetInstanceVariable(string key)
    {
      throw new System.Collections.Generic.KeyNotFoundException("No gettable Instance Variable named \"" + key + "\" found on " + this.ToString() + ".");
    }

    public virtual async Task SetInstanceVariable(string key, object value)
    {
      throw new System.Collections.Generic.KeyNotFoundException("No settable Instance Variable named \"" + key + "\" found on " + this.ToString() + ".");
    }
  }
}
