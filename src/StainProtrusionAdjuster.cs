/*
 * Slides a stain quad sideways until every tested point of it lies over a stain projection
 * surface. Start checks that projection targets exist, that the object has a mesh, and that a
 * parent RoomFeatureWrapper gives a positive room width and length. It then records the parent's
 * position and runs MakeAdjustments only when the stain faces along world z. Each pass casts short
 * rays from the mesh vertices, and then from a row of points across the middle. It moves the
 * parent to alternating offsets from the recorded position until nothing protrudes or the parent
 * leaves the room's width.
 */
using System.Linq;
using UnityEngine;

namespace Archmage
{
public class StainProtrusionAdjuster : MonoBehaviour
{

    [Tooltip("How far should a ray from the stain vertex be casted. Keep it as small as possible.")]
    [Range(0.01f, 0.3f)]
    public float rayCastDistance = 0.15f;
    [Tooltip("For now we only support horizontal adjustment. This field determines the magnitude of a horizontal increment per adjustment iteration.")]
    public float increment = 0.1f;
    [Tooltip("The number of points to divide the quad along the middle into; used for handling the case where the quad protrudes off of a surface and onto another surface even while all of its vertices are colliding with a surface.")]
    [Range(3, 15)]
    public int numberOfPointsForMiddlePass = 8;    

    private Mesh mesh;

    private RoomFeatureWrapper roomFeature;
    private float roomWidth;
    private float roomLength;

    private Vector3 originalPosition;

    /// <summary>
    /// This flag is static, so the missing-target message is logged once for all instances, not
    /// once per stain.
    /// </summary>
    private static bool s_hasLogged = false;

    // Use this for initialization
    void Start()
    {
        var targets = FindObjectsOfType<StainProjectionTarget>();
        if (targets.Count() == 0)
        {
            if (!s_hasLogged)
            {
                Debug.Log("No stain projection targets were found in this room. No protrusion adjustment will be performed.");    
                s_hasLogged = true;
            }

            return;
        }

        if (GetComponent<MeshFilter>() == null)
        {
            Debug.LogError("[StainProtrusionAdjuster] - No MeshFilter component exists on " + this.transform.name + " but we need mesh vertex data to do our job");
            return;
        }

        mesh = GetComponent<MeshFilter>().mesh;

        roomFeature = GetComponentInParent<RoomFeatureWrapper>();
        if (roomFeature == null)
        {
            Debug.LogError("[StainProtrusionAdjuster] - Couldn't find RoomFeatureWrapper on " + this.transform.name);
            return;
        }

        roomWidth = roomFeature.roomWidth;
        if (roomWidth <= 0)
        {
            Debug.LogError("[StainProtrusionAdjuster] - Room feature has no width defined. " + transform.parent.name);
            return;
        }
        roomLength = roomFeature.roomLength;
        if (roomLength <= 0)
        {
            Debug.LogError("[StainProtrusionAdjuster] - Room feature has no length (depth) defined. " + transform.parent.name);
            return;
        }

        originalPosition = transform.parent.position;
        // An absolute dot product of 1 means forward points along +z or -z. A stain facing along x
        // gives 0 and is left where it is, since the shifts below move only along x.
        if (Mathf.Approximately(Mathf.Abs(Vector3.Dot(transform.forward, Vector3.forward)), 1))
        {   
            MakeAdjustments();
        }
    }

    /// <summary>
    /// Only x is checked, and the room is treated as centered on x = 0: with a width of 10,
    /// anything beyond 5 or -5 is out.
    /// </summary>
    private bool IsOutOfRoomBounds(Vector3 point)
    {
        float roomWidth = this.roomWidth;
        float x = point.x;
        float halfWidth = roomWidth / 2;
        if (Mathf.Abs(x) > halfWidth)
        {
            return true;
        }

        return false;
    }

    private bool IsCollidingWithSurface(Vector3 point)
    {
        // Bail early because we don't need to cast a ray
        if (IsOutOfRoomBounds(point))
        {
            // An out-of-bounds point therefore counts as a protrusion.
            return false;
        }

        // Rays go along the stain's forward for rayCastDistance, and only hits on objects carrying
        // a StainProjectionTarget count.
        var hits = Physics.RaycastAll(point, transform.forward, rayCastDistance)
            .Where(hit => hit.transform.GetComponent<StainProjectionTarget>() != null)
            .ToArray();

        return hits.Length > 0;
    }

    private int ComputeNumberOfProtrusions(Vector3[] points)
    {
        // The points are in the mesh's local space and are moved into world space before testing.
        // The count is the number of points with no surface behind them.
        return points
            .Select(v => transform.TransformPoint(v))
            .Where(v => !IsCollidingWithSurface(v)).Count();
    }

    private void MakeAdjustments()
    {
        int i = 0;
        int j = 1;
        // The loop ends when both passes find no protrusion, or when the parent's x leaves the
        // room, in which case the parent keeps its last offset.
        while (!IsOutOfRoomBounds(transform.parent.position))
        {
            // Vertices alone can all hit surfaces while the quad bridges two of them, so a clean
            // vertex test is followed by the middle pass.
            int num = ComputeNumberOfProtrusions(this.mesh.vertices);
            if (num == 0)
            {
                var vertexList = new System.Collections.Generic.List<Vector3>();
                var center = new Vector3(0.5f, 0, 0);
                // With 8 points the interval is 1/7, so x runs 0.5, about 0.357, and so on down to
                // about -0.357. Then -0.5 is added, giving 8 points along the local x axis.
                var interval = 1f / (numberOfPointsForMiddlePass - 1);

                for (int k = 0; k < numberOfPointsForMiddlePass - 1; ++k)
                {
                    vertexList.Add(new Vector3(center.x - (interval * k), 0, 0));
                }
                vertexList.Add(new Vector3(-0.5f, 0, 0));

                num = ComputeNumberOfProtrusions(vertexList.ToArray());
                if (num == 0)
                {
                    break;
                }
            }

            float horizOffset;
            // Offsets alternate around the original position: +0.1, -0.1, +0.2, -0.2 and so on
            // with the default increment, because j grows after each negative step.
            if (i % 2 == 0)
            {
                horizOffset = (float)j * increment;
            }
            else
            {
                horizOffset = -(float)j * increment;
                j++;
            }
            float vertOffset = 0;
            float depthOffset = 0;
            transform.parent.position = originalPosition + new Vector3(horizOffset, vertOffset, depthOffset);

            i++;
        }
    }
}
}
