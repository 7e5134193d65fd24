/*
 * Places each child of this object on the attached spline at evenly stepped spline parameters, the
 * first at the start and the last at the end; ExecuteAlways makes it rearrange in the editor too.
 */
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Splines;

namespace ElleLia.VF.Production.Cooking.Presentation
{

    [RequireComponent(typeof(SplineContainer))]
    [ExecuteAlways]
    public class SplineLayout : MonoBehaviour
    {

        void Update()
        {
            SplineContainer container = GetComponent<SplineContainer>();
            // Example: five children get t = 0, 0.25, 0.5, 0.75 and 1, while a single child sits
            // at t = 0.
            for (int c_i = 0; c_i < transform.childCount; c_i++)
            {
                // Get a normalized time for each one of the elements.
                float t = transform.childCount > 1 ? 1f * c_i / (transform.childCount - 1f) : 0f;

                float3 pos = SplineUtility.EvaluatePosition(container.Spline, t);

                transform.GetChild(c_i).transform.localPosition = pos;
            }
        }
    }
}
