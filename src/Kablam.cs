/*
 * When Explode runs, spawns MyBang at this position and rotation, removes that copy after 3 s and
 * destroys this object after 1 s.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
    public class Kablam : MonoBehaviour
    {
        public GameObject MyBang;

        private void Start()
        {
            if (MyBang == null)
            {
                DLogger.Error(401, "MyBang object was not configured.", ProcessTag.Misc);
            }
        }

        private void Explode()
        {
            if (MyBang != null)
            {
                GameObject go = Instantiate(MyBang, transform.position, transform.rotation);
                go.transform.SetAsLastSibling();
                Destroy(go, 3f);
            }

            // This object is removed even when MyBang is unset.
            Destroy(this.gameObject, 1f);
        }
    }
}
