/*
 * On Start, looks for a BannerRF on the object's RoomFeatureWrapper. If one is found, it swaps
 * every child renderer's materials for the banner's material and then stacks top, middle and end
 * pieces to the needed height. Without a wrapper or a BannerRF, foundData stays false and nothing
 * changes.
 */
using Defiance;
using UnityEngine;

namespace Archmage
{
    public class BannerScript : MonoBehaviour
    {
        BannerRF banner;
        int roomHeight;

        bool foundData;

        Transform bannerTop;
        Transform bannerMiddle;
        Transform bannerBottom;

        void Start()
        {
            CollectDataFromComponent();
            if(foundData)
            {
                ReplaceBannerMaterial();
                StretchBannerToFit();
            }
        }
        void CollectDataFromComponent()
        {
            var wrapper = GetComponent<RoomFeatureWrapper>();
            if (wrapper == null) return;
            if (!(wrapper.roomFeature is BannerRF)) return;
            banner = wrapper.roomFeature as BannerRF;
            roomHeight = wrapper.roomHeight;
            foundData = true;
        }
        void ReplaceBannerMaterial()
        {
            var material = Resources.Load<UnityEngine.Material>(banner.material);
            var materials = new UnityEngine.Material[] { material };
            // Each renderer is given a one-element material array, so a renderer with several
            // material slots ends up with one.
            foreach (MeshRenderer meshRenderer in transform.GetComponentsInChildren<MeshRenderer>())
            {
                meshRenderer.materials = materials;
            }
        }
        void StretchBannerToFit()
        {
            var willFillSpace = banner.length == int.MaxValue;
            // The top and end pieces take one unit each, so the middle count is height minus 2: a
            // length-3 banner gets 1 middle piece, and a full-length banner in a height-6 room
            // gets 4.
            var stretchHeight = willFillSpace ? roomHeight - 2 : banner.length - 2;

            bannerTop = transform.Find("Banner_Top");
            bannerMiddle = transform.Find("Banner_Mid");
            bannerBottom = transform.Find("Banner_End");

            // The object is dropped to y 0 so the local offsets set below are measured from the
            // floor.
            var position = transform.position;
            position.y = 0;
            transform.position = position;

            var mouldingFind = GameObject.Find("Room/Moulding");
            // When the scene holds a Room/Moulding object with children, a full-length banner
            // loses one middle piece and the whole banner moves down by 0.37.
            if (mouldingFind != null && mouldingFind.transform.childCount > 0)
            {
                if (willFillSpace) stretchHeight--;
                transform.Translate(0, -0.37f, 0);
            }

            // Example with roomHeight 6 and stretch 4: top at 6, the original middle at 5, copies
            // at 4, 3 and 2, and the end at 1.
            bannerTop.transform.localPosition = Vector3.up * roomHeight;
            bannerMiddle.transform.localPosition = Vector3.up * (roomHeight - 1);
            bannerBottom.transform.localPosition = Vector3.up * (roomHeight - stretchHeight - 1);

            for (var i = 1; i < stretchHeight; i++)
            {
                Instantiate(bannerMiddle, transform).localPosition = Vector3.up * (roomHeight - i - 1);
            }
            // The original middle piece always sits at roomHeight - 1, so with no stretch it is
            // hidden instead of moved.
            if(stretchHeight==0)
            {
                bannerMiddle.gameObject.SetActive(false);
            }
        }
    }
}
