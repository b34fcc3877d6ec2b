using UnityEngine;

/// <summary>
/// The loop of waypoints that every racer follows.
/// </summary>
public class WayPointsManager : MonoBehaviour
{
    public Transform[] points;

    /// <summary>
    /// Index of the point nearest to position.
    /// </summary>
    public int GetCloseIndexViewPoint(Vector3 position)
    {
        int index = 0;
        for (int i = 1; i < points.Length; i++)
        {
            if (Vector3.Distance(points[i].position, position) < Vector3.Distance(points[index].position, position))
                index = i;
        }
        return index;
    }
}
