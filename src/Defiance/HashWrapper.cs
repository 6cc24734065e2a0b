/*
 * Wraps a value so that dictionaries and sets hash and compare it through its CustomGetHashCode
 * and CustomEquals instead of its own Equals and GetHashCode.
 */
namespace Defiance {
    public class HashWrapper<T> where T : IHashWrappable<T>
    {
        T node;

        public HashWrapper(T node)
        {
            this.node = node;
        }

        public static implicit operator HashWrapper<T>(T node)
        {
            // A null value logs an error and converts to a null wrapper rather than to a wrapper
            // around null.
            if(node == null)
            {
                DLogger.Error(104, "Node is null.");
                return null;
            }

            return new HashWrapper<T>(node);
        }

        public static implicit operator T(HashWrapper<T> wrapper)
        {
            if(wrapper == null)
            {
                DLogger.Error(105, "Wrapper is null.");
                return default(T);
            }

            return wrapper.node;
        }
        
        public override int GetHashCode()
        {
            return node.CustomGetHashCode();
        }

        public override bool Equals(object obj)
        {
            HashWrapper<T> other = obj as HashWrapper<T>;
            // Only another HashWrapper of the same T can be equal.
            return other != null && node.CustomEquals(other.node);
        }

    }
}
