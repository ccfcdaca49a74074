/*
 * Holds a line segment's start and end points and an identifier, all assigned in the constructor.
 */
using UnityEngine;

namespace AreaSegmentationEditor
{
    public class Line
    {
        private GameObject obj;

        public Line(Vector3 startPoint, Vector3 endPoint, Transform parent)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;

            // The private setters let only this class change these values later.
            ID = GUIDUtility.GUID;
        }

        public string ID { get; private set; }

        public Vector3 StartPoint { get; private set; }

        public Vector3 EndPoint { get; private set; }

        ~Line()
        {
        }
    }
}
